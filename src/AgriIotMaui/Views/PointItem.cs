namespace AgriIotMaui.Views
{
    /// <summary>A row of a device's point list: the point's number and name.</summary>
    public class PointItem : ViewCell
    {
        public static readonly BindableProperty pointIdProperty = BindableProperty.Create("pointId", typeof(long), typeof(PointItem), 0L);
        public static readonly BindableProperty pointProperty = BindableProperty.Create("point", typeof(string), typeof(PointItem), "");

        public PointItem()
        {
            var id = new Label { TextColor = Colors.Gray, FontSize = 12, WidthRequest = 50 };
            id.SetBinding(Label.TextProperty, new Binding("pointId", source: this));
            var name = new Label { TextColor = Colors.Black, FontSize = 14 };
            name.SetBinding(Label.TextProperty, new Binding("point", source: this));
            View = new HorizontalStackLayout { Padding = new Thickness(10, 5), Spacing = 10, Children = { id, name } };
        }
    }
}
