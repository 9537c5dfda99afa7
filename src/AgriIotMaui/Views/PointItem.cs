/*
 * Shows one list row of two labels, a point's number and its name, filled by property-change
 * callbacks rather than by bindings.
 */
namespace AgriIotMaui.Views
{
    /// <summary>A row of a device's point list: the point's number and name.</summary>
    public class PointItem : ViewCell
    {
        /// <summary>
        /// The default 0L is a long to match the declared type. The callback runs only on a change,
        /// so the number label stays empty until pointId is set to something other than 0.
        /// </summary>
        public static readonly BindableProperty pointIdProperty = BindableProperty.Create("pointId", typeof(long), typeof(PointItem), 0L,
            propertyChanged: (cell, _, value) => ((PointItem)cell).id.Text = value.ToString());
        public static readonly BindableProperty pointProperty = BindableProperty.Create("point", typeof(string), typeof(PointItem), "",
            propertyChanged: (cell, _, value) => ((PointItem)cell).name.Text = (string)value);

        readonly Label id = new Label { TextColor = Colors.Gray, FontSize = 12, WidthRequest = 50 };
        readonly Label name = new Label { TextColor = Colors.Black, FontSize = 14 };

        public PointItem()
        {
            View = new HorizontalStackLayout { Padding = new Thickness(10, 5), Spacing = 10, Children = { id, name } };
        }
    }
}
