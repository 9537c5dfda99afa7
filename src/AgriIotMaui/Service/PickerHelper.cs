using System.Collections;
using System.Dynamic;

namespace AgriIotMaui.Service
{
    /// <summary>A drop-down list that a page opens with Focus(): it offers its items' names and hands the chosen item on.</summary>
    public class DynamicPicker
    {
        public string Title { get; set; }
        public object ItemSource { get; set; }
        public double Height { get; set; }
        internal Page Page { get; set; }
        internal Action<dynamic> OnPick { get; set; }
        List<object> items = new List<object>();

        public DynamicPicker(string title = null) => Title = title;

        /// <summary>Takes ItemSource as the list: a dictionary gives items {value = key, name = value}.</summary>
        public void SetItemsSource()
        {
            items = ItemSource is IDictionary dictionary
                ? dictionary.Keys.Cast<object>().Select(k => (object)Item(("value", k), ("name", dictionary[k]))).ToList()
                : (ItemSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
        }

        public static ExpandoObject Item(params (string key, object value)[] members)
        {
            var item = new ExpandoObject();
            foreach (var (key, value) in members) ((IDictionary<string, object>)item)[key] = value;
            return item;
        }

        static string Text(object item)
        {
            foreach (var key in new[] { "name", "pointName", "Name" })
            {
                if (item is IDictionary<string, object> d && d.TryGetValue(key, out var v)) return v?.ToString();
                var p = item.GetType().GetProperty(key);
                if (p != null) return p.GetValue(item)?.ToString();
            }
            return item.ToString();
        }

        public async void Focus()
        {
            if (Page == null || items.Count == 0) return;
            var texts = items.Select(Text).ToArray();
            var chosen = await Page.DisplayActionSheet(Title ?? "请选择", "取消", null, texts);
            var index = Array.IndexOf(texts, chosen);
            if (index >= 0) OnPick?.Invoke(items[index]);
        }
    }

    public static class PickerHelper
    {
        /// <summary>Ties a picker to the page that shows it and to what happens with the chosen item.</summary>
        public static void CreateDynamicPicker(DynamicPicker picker, Page page, double height, Action<dynamic> onPick)
        {
            picker.Page = page;
            picker.Height = height;
            picker.OnPick = onPick;
        }
    }
}
