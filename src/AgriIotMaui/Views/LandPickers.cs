using AgriIotMaui.Models;
using AgriIotMaui.Models.Dtos;

namespace AgriIotMaui.Views
{
    /// <summary>A modal page that shows a "loading" spinner while a request runs.</summary>
    public class LoadingView : ContentPage
    {
        public LoadingView()
        {
            BackgroundColor = Color.FromArgb("#80000000");
            Content = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new ActivityIndicator { IsRunning = true, Color = Colors.White },
                    new Label { Text = "加载中...", TextColor = Colors.White }
                }
            };
        }
    }

    public static class PageExtensions
    {
        /// <summary>Closes the loading dialog if it is the top modal page.</summary>
        public static async Task PopdialogAync()
        {
            var navigation = Windows.RootWindow.Page.Navigation;
            if (navigation.ModalStack.LastOrDefault() is LoadingView) await navigation.PopModalAsync();
        }
    }

    /// <summary>A modal popup that shows a picker under the view it opened from; a tap beside it closes it.</summary>
    public class Vogadateform : ContentPage
    {
        readonly View content;
        public View AnchorView { get; set; }

        public Vogadateform(View content)
        {
            this.content = content;
            BackgroundColor = Color.FromArgb("#40000000");
            var frame = new Frame { Content = content, Padding = 0, BackgroundColor = Colors.White, VerticalOptions = LayoutOptions.Start };
            var outside = new TapGestureRecognizer();
            outside.Tapped += (s, e) => Close();
            var layout = new Grid();
            layout.GestureRecognizers.Add(outside);
            layout.Add(frame);
            Content = layout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Under the anchor: its place on its own page, plus its height.
            double x = 0, y = AnchorView?.Height ?? 0;
            for (var e = AnchorView as VisualElement; e != null; e = e.Parent as VisualElement) { x += e.X; y += e.Y; }
            ((View)content.Parent).Margin = new Thickness(Math.Max(x, 0), Math.Max(y, 0), 10, 10);
        }

        public Task Close() => Navigation.ModalStack.Contains(this) ? Navigation.PopModalAsync() : Task.CompletedTask;

        /// <summary>A list of tappable rows; a tap calls back with the item and its text and closes the popup when the callback says so.</summary>
        internal static View Rows<T>(IEnumerable<T> items, Func<T, string> text, Func<T, string> detail, Func<T, string, bool> chosen)
        {
            var list = new VerticalStackLayout { Padding = new Thickness(10, 0) };
            foreach (var item in items ?? Enumerable.Empty<T>())
            {
                var row = new Grid { HeightRequest = 44, ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
                row.Add(new Label { Text = text?.Invoke(item), TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center }, 0, 0);
                if (detail != null) row.Add(new Label { Text = detail(item), TextColor = Colors.Gray, VerticalTextAlignment = TextAlignment.Center }, 1, 0);
                var tap = new TapGestureRecognizer();
                tap.Tapped += async (s, e) =>
                {
                    if (chosen?.Invoke(item, text?.Invoke(item)) != false)
                        for (Element p = row; p != null; p = p.Parent) if (p is Vogadateform form) { await form.Close(); break; }
                };
                row.GestureRecognizers.Add(tap);
                list.Add(row);
            }
            return new ScrollView { Content = list, MaximumHeightRequest = 400 };
        }
    }

    /// <summary>Chooses one organisation: each row shows its name and its responsible person.</summary>
    public class GroupChooseControl : ContentView
    {
        public List<GroupDto> DataSource { get; set; }
        public Func<GroupDto, string> GetText { get; set; }
        public Func<GroupDto, string> GetGuid { get; set; }
        public Func<GroupDto, string> GetName { get; set; }
        public Func<GroupDto, string> HasBeGuid { get; set; }
        public Func<GroupDto, string> HasById { get; set; }
        public Func<GroupDto, string, bool> CloseCallBack { get; set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Content ??= Vogadateform.Rows(DataSource, GetText, GetName, CloseCallBack);
        }
    }

    /// <summary>Chooses one item of a short list.</summary>
    public class DropdownControl : ContentView
    {
        public IEnumerable<MyDatas> DataSource { get; set; }
        public Func<MyDatas, string> GetText { get; set; }
        public Func<MyDatas, string, bool> CloseCallBack { get; set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Content ??= Vogadateform.Rows(DataSource, GetText, null, CloseCallBack);
        }
    }
}
