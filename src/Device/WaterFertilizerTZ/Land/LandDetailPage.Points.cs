/*
 * Loads a land's measuring points into lvwPoint and builds the rows that show them. OnAppearing
 * asks AgriIotApiClient for the points of land.Id each time the page appears, and shows a toast
 * when none come back. Each row is a two-row grid from PointCell. It shows the point's name across
 * the top, then device, control point, value cell and time. LoadNormalTemplate and
 * LoadDigitalTemplate differ only in the value cell. LandDetailDataTemplateSelector picks between
 * them by PointType.
 */
using AgriIotMaui.Model.Response.Business.WaterFertilizerTZ;
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Net;
using CommunityToolkit.Maui.Alerts;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Land
{
    public partial class LandDetailPage
    {
        readonly AgriIotApiClient agriIotApiClient = new AgriIotApiClient();
        readonly LandInfo land;

        /// <summary>Loads the land's measuring points with their latest values.</summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            landDrips = await agriIotApiClient.GetLandPoints(land.Id);
            // A null result still reaches ItemsSource, so the list is emptied after the toast.
            if (landDrips == null) await Toast.Make("获取测点数据失败").Show();
            lvwPoint.ItemsSource = landDrips;
        }

        /// <summary>A point row: its name, then device, control point, value and time; the value cell comes from valueCell.</summary>
        static ViewCell PointCell(Func<View> valueCell)
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 15, 0),
                RowDefinitions = { new RowDefinition(new GridLength(40)), new RowDefinition(new GridLength(40)) },
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
            };
            grid.Add(BoundLabel(nameof(LandDrip.Name), TextAlignment.Start), 0, 0);
            // The name label just added is the last child; spanning four columns gives it the
            // whole first row.
            Grid.SetColumnSpan(grid.Children.Last() as View, 4);
            grid.Add(BoundLabel(nameof(LandDrip.DeviceName), TextAlignment.Start), 0, 1);
            grid.Add(BoundLabel(nameof(LandDrip.PointName), TextAlignment.Start), 1, 1);
            grid.Add(valueCell(), 2, 1);
            // Time is set smaller, 11 against the default 14.
            grid.Add(BoundLabel(nameof(LandDrip.Time), TextAlignment.Center, 11), 3, 1);
            return new ViewCell { View = grid };
        }

        static Label BoundLabel(string path, TextAlignment alignment, double fontSize = 14)
        {
            var label = new Label { FontSize = fontSize, TextColor = Colors.Black, HorizontalTextAlignment = alignment, VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>A measured point: its value and unit.</summary>
        object LoadNormalTemplate() => PointCell(() =>
        {
            var value = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromArgb("#32AC38") };
            // Value and unit are joined with no separator, e.g. 25 and ℃ show 25℃.
            value.SetBinding(Label.TextProperty, new MultiBinding { StringFormat = "{0}{1}", Bindings = { new Binding(nameof(LandDrip.Value)), new Binding(nameof(LandDrip.Unit)) } });
            return value;
        });

        /// <summary>A digital point: 开 or 关.</summary>
        object LoadDigitalTemplate() => PointCell(() =>
        {
            var state = BoundLabel(nameof(LandDrip.StateText), TextAlignment.Center);
            state.TextColor = Color.FromArgb("#2196F3");
            return state;
        });
    }

    /// <summary>Digital (on/off) points get the digital row, the others the normal one.</summary>
    public class LandDetailDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate DigitalTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => (item as LandDrip)?.PointType == 1 ? DigitalTemplate : NormalTemplate;
    }
}
