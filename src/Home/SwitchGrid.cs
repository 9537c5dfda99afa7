/*
 * Shows an organisation tree as a modal picker. InitData flattens the FlyoutPageItem tree into an
 * indented, scrollable list of labels, puts this view inside a new ContentPage and pushes that
 * page. Tapping a label highlights it, remembers its BaseMenu in selected and forwards the tap to
 * the caller's handler. 确定 closes the page and passes the remembered node to okAction, and 取消 just
 * closes it. Each InitData call builds and pushes a fresh page.
 */
using AgriIotMaui.Bean;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// The organisation picker of the device page: the organisation tree, shown over the page once its data is given.
    /// A tap on a node reports it (the tap's BindingContext is the node as a BaseMenu); 确定 hands the chosen node to okAction.
    /// </summary>
    public class SwitchGrid : ContentView
    {
        public Action<object> okAction;
        /// <summary>
        /// Stays null until a label is tapped, and the 确定 handler checks it before closing.
        /// </summary>
        BaseMenu selected;
        Label selectedLabel;

        public void InitData(List<FlyoutPageItem> items, string root, EventHandler<TappedEventArgs> tapped)
        {
            var rows = new VerticalStackLayout { Spacing = 6, Padding = new Thickness(20) };
            // Walks the tree depth first, so each node is followed by its children, and indents
            // each level by 20: a node at depth 2 gets a left margin of 40. A null list is treated
            // as empty, which ends the recursion at leaves.
            void AddItems(List<FlyoutPageItem> level, int depth)
            {
                foreach (var item in level ?? new List<FlyoutPageItem>())
                {
                    var label = new Label { Text = item.text, FontSize = 16, TextColor = Colors.Black, Margin = new Thickness(depth * 20, 4, 0, 4) };
                    // Nodes with a null parent are given root as their parent, so the top-level
                    // nodes point at the supplied root id.
                    label.BindingContext = new BaseMenu { id = item.id, name = item.text, parent = item.parent ?? root, title = item.title, enable = item.enable };
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                    {
                        // Resets the previous choice to black, so at most one label is green at a
                        // time.
                        if (selectedLabel != null) selectedLabel.TextColor = Colors.Black;
                        selectedLabel = label;
                        label.TextColor = Color.FromArgb("#32AC38");
                        selected = (BaseMenu)label.BindingContext;
                        tapped?.Invoke(tap, e);
                    };
                    label.GestureRecognizers.Add(tap);
                    rows.Children.Add(label);
                    AddItems(item.items, depth + 1);
                }
            }
            AddItems(items, 0);
            var ok = new Button { Text = "确定", BackgroundColor = Color.FromArgb("#32AC38"), TextColor = Colors.White };
            var cancel = new Button { Text = "取消", BackgroundColor = Color.FromArgb("#3897F0"), TextColor = Colors.White };
            // Wrapping this view as the page's content lets the buttons reach the page's
            // Navigation; Content is filled in further down.
            var page = new ContentPage { Title = "选择组织", BackgroundColor = Colors.White, Content = this };
            ok.Clicked += async (s, e) =>
            {
                // 确定 does nothing until a node has been tapped.
                if (selected == null) return;
                // The modal is popped before okAction runs, so the callback acts on the page
                // underneath.
                await page.Navigation.PopModalAsync(false);
                okAction?.Invoke(selected);
            };
            cancel.Clicked += async (s, e) => await page.Navigation.PopModalAsync(false);
            rows.Children.Add(new HorizontalStackLayout { Spacing = 20, HorizontalOptions = LayoutOptions.Center, Children = { ok, cancel } });
            Content = new ScrollView { Content = rows };
            Shell.Current.Navigation.PushModalAsync(page, false);
        }
    }
}
