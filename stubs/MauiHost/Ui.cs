// Stand-in for the phone platform: what a finger and a keyboard do to a page (tap, type, pick), and what the eye reads.
using System.Collections;
using System.Reflection;

namespace AgriIotMaui.Host
{
    public static class Ui
    {
        /// <summary>Every element under root, the page's title view included.</summary>
        public static IEnumerable<Element> Walk(Element root) => Walk(root, new HashSet<Element>());

        static IEnumerable<Element> Walk(Element root, HashSet<Element> seen)
        {
            if (root == null || !seen.Add(root)) yield break;
            yield return root;
            if (root is Page page)
            {
                foreach (var tv in new[] { NavigationPage.GetTitleView(page), Shell.GetTitleView(page) })
                    foreach (var e in Walk(tv, seen)) yield return e;
            }
            if (root is IVisualTreeElement vte)
                foreach (var child in vte.GetVisualChildren().OfType<Element>().ToList())
                    foreach (var e in Walk(child, seen)) yield return e;
        }

        public static IEnumerable<T> All<T>(Element root) => Walk(root).OfType<T>();

        static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Taps a button, or the nearest element (itself or an ancestor) with a tap gesture.</summary>
        public static void Tap(Element element)
        {
            switch (element)
            {
                case Button b: b.SendClicked(); return;
                case ImageButton ib: ib.SendClicked(); return;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; goto default;
                case MenuItem m: ((IMenuItemController)m).Activate(); return;
                case InputView i: Focus(i); return;
                // A finger lands on what lies over the switch: a later child of its layout that takes taps.
                case Switch s when s.Parent is Layout l && l.Children.SkipWhile(c => c != s).OfType<View>().Skip(1).FirstOrDefault(v => v.GestureRecognizers.Count > 0) is View cover: Tap(cover); return;
                case Switch s when s.IsEnabled && s.GestureRecognizers.Count == 0: s.IsToggled = !s.IsToggled; return;
                default:
                    for (var e = element; e != null; e = e.Parent)
                    {
                        if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                        {
                            SendTapped.Invoke(tap, new object[] { v, null });
                            return;
                        }
                        if (e is Page) break;
                    }
                    if (element is not CheckBox) throw new InvalidOperationException($"{element.GetType().Name} can't be tapped");
                    return;
            }
        }


        /// <summary>Gives a view the focus, as a finger on it would (its Focused event fires).</summary>
        public static void Focus(VisualElement view)
        {
            var key = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            view.SetValue(key, false);
            view.SetValue(key, true);
        }

        /// <summary>Types into a field, or sets a date picker (yyyy-MM-dd).</summary>
        public static void Type(Element field, string text)
        {
            if (field is DatePicker date) { date.Date = DateTime.Parse(text); return; }
            var input = (InputView)field;
            input.Text = text;
            if (input is Entry entry) entry.SendCompleted();
        }

        /// <summary>Builds the view an items view shows for one item, with the item as its binding context.</summary>
        public static View Realize(ItemsView view, object item) => Realize(view.ItemTemplate, item, view);
        public static View Realize(ListView view, object item) => Realize(view.ItemTemplate, item, view) is View v ? v : null;

        public static View Realize(DataTemplate template, object item, Element parent)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, parent);
            var content = template?.CreateContent() ?? new Label { Text = item?.ToString() };
            // A list binds its cell to the item, as the platform does; the cell passes it to its view.
            if (content is Cell boundCell) boundCell.BindingContext = item;
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = parent;
            return view;
        }

        /// <summary>The rows of an items view (a grouped one's rows, group after group).</summary>
        public static IList Items(Element view) => view switch
        {
            GroupableItemsView { IsGrouped: true } gv => (gv.ItemsSource as IEnumerable)?.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()).ToList(),
            ItemsView iv => (iv.ItemsSource as IEnumerable)?.Cast<object>().ToList(),
            ListView lv => (lv.ItemsSource as IEnumerable)?.Cast<object>().ToList(),
            Picker p => p.Items.Cast<object>().ToList(),
            _ => null
        } ?? new List<object>();

        /// <summary>Selects item i of an items view, as a tap on its row would.</summary>
        public static void Select(Element view, int index)
        {
            var item = Items(view)[index];
            switch (view)
            {
                case CollectionView cv when cv.SelectionMode == SelectionMode.Multiple: cv.SelectedItems.Add(item); break;
                case SelectableItemsView sv: sv.SelectedItem = item; break;
                case ListView lv:
                    lv.NotifyRowTapped(index, null);
                    if (!Equals(lv.SelectedItem, item)) lv.SelectedItem = item;
                    break;
                case Picker p: p.SelectedIndex = index; break;
            }
        }

        /// <summary>The texts a person reads on an element and everything under it, item rows included.</summary>
        public static IEnumerable<string> Texts(Element root)
        {
            foreach (var e in Walk(root))
            {
                switch (e)
                {
                    case Label l when l.IsVisible && Read(l) is string text: yield return text; break;
                    case Button b when !string.IsNullOrEmpty(b.Text): yield return b.Text; break;
                    case InputView i when !string.IsNullOrEmpty(i.Text): yield return i.Text; break;
                }
                if (e is ItemsView || e is ListView)
                    foreach (var item in Items(e))
                    {
                        var row = e is ItemsView iv ? Realize(iv, item) : Realize((ListView)e, item);
                        if (row != null) foreach (var t in Texts(row)) yield return t;
                    }
            }
        }

        /// <summary>The text a label shows: its Text, else its spans' text.</summary>
        static string Read(Label l) => !string.IsNullOrEmpty(l.Text) ? l.Text
            : string.Concat(l.FormattedText?.Spans.Select(s => s.Text) ?? []) is { Length: > 0 } spans ? spans : null;

        static bool Shown(Element e)
        {
            for (; e != null; e = e.Parent) if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        /// <summary>A numbered outline of what a person can read and touch on the page, its toolbar and list rows included.</summary>
        public static List<(Element element, string text)> Outline(Page page)
        {
            var list = page.ToolbarItems.Select(t => ((Element)t, $"按钮 {t.Text}")).ToList();
            Outline(page, "", list);
            return list;
        }

        static void Outline(Element root, string indent, List<(Element, string)> list)
        {
            foreach (var e in Walk(root))
            {
                if (!Shown(e)) continue;
                string text = e switch
                {
                    Entry x => $"输入框 [{x.Text}] ({x.Placeholder})",
                    Editor x => $"多行输入 [{x.Text}] ({x.Placeholder})",
                    Button x => $"按钮 {x.Text}",
                    ImageButton x => $"图片按钮 {(x.Source as FileImageSource)?.File}",
                    Switch x => $"开关 {(x.IsToggled ? "开" : "关")}",
                    CheckBox x => $"勾选 {(x.IsChecked ? "是" : "否")}",
                    Picker x => $"选择 [{x.SelectedItem}]",
                    DatePicker x => $"日期 [{x.Date:yyyy-MM-dd}]",
                    ItemsView or ListView => $"列表 {Items(e).Count} 项",
                    Label x when Read(x) is string t && x.GestureRecognizers.Count > 0 => $"可点 {t}",
                    Label x when Read(x) is string t => t,
                    Image x when x.GestureRecognizers.Count > 0 => $"可点 图片 {(x.Source as FileImageSource)?.File}",
                    View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() => $"可点 {v.GetType().Name}",
                    _ => null
                };
                if (text != null) list.Add((e, indent + text));
                if (e is not (ItemsView or ListView)) continue;
                // Inside a list: its header, each row (numbered as `select` takes it), its footer.
                if (((e as StructuredItemsView)?.Header ?? (e as ListView)?.Header) is Element header) Outline(header, indent + "  ", list);
                var items = Items(e);
                for (int i = 0; i < items.Count; i++)
                    if ((e is ItemsView iv ? Realize(iv, items[i]) : Realize((ListView)e, items[i])) is View row) Outline(row, indent + $"  [{i}] ", list);
                if (((e as StructuredItemsView)?.Footer ?? (e as ListView)?.Footer) is Element footer) Outline(footer, indent + "  ", list);
            }
        }
    }
}
