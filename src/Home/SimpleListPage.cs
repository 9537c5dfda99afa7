namespace AgriIotMaui.Pages.Home
{
    /// <summary>A popup's plain list: its binding context's items, one text a row; ItemSelected tells which was tapped.</summary>
    public class SimpleListPage : ContentView
    {
        public event EventHandler<object> ItemSelected;

        public SimpleListPage()
        {
            var list = new ListView { RowHeight = 44 };
            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, ".");
            list.ItemTemplate = new DataTemplate(() =>
            {
                var label = new Label { TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(10, 0) };
                label.SetBinding(Label.TextProperty, ".");
                return new ViewCell { View = label };
            });
            list.ItemTapped += (s, e) => ItemSelected?.Invoke(this, e.Item);
            Content = list;
        }
    }
}
