/*
 * Lists the lands and sends each to editing or details. The constructor builds an 添加 button and a
 * single-select list whose rows show a colour swatch, name, area in 亩 and organisation. The list
 * is fetched again every time the page appears, so it reflects changes made on the add or edit
 * page after returning. Selecting a row opens an action sheet that pushes EditLandsInfoPage or
 * LandDetailPage for that land.
 */
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Net;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Land;
using CommunityToolkit.Maui.Alerts;

namespace AgriIotMaui.Pages.Map
{
    /// <summary>地块: the land list from the server; 添加 adds a land, a row opens it to edit or to see its details.</summary>
    public class LandPage : ContentPage
    {
        readonly AgriIotApiClient agriIotApiClient = new AgriIotApiClient();
        readonly CollectionView lvw_lands;

        public LandPage()
        {
            Title = "地块";
            var add = new Button { Text = "添加", HorizontalOptions = LayoutOptions.End, Margin = new Thickness(10, 5) };
            add.Clicked += async (s, e) => await Navigation.PushAsync(new AddLandsInfoPage());
            lvw_lands = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                EmptyView = "暂无地块",
                ItemTemplate = new DataTemplate(() =>
                {
                    // The grid has a 12-wide swatch column, a name column and an area column. The
                    // organisation name sits under the name, in the second row.
                    var row = new Grid
                    {
                        Padding = new Thickness(15, 8),
                        ColumnDefinitions = { new ColumnDefinition(new GridLength(12)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
                        RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
                    };
                    var color = new BoxView { WidthRequest = 8, HeightRequest = 8 };
                    color.SetBinding(BoxView.ColorProperty, nameof(LandInfo.LandColor), converter: new LandColorConverter());
                    row.Add(color, 0, 0);
                    var name = new Label { FontSize = 16, TextColor = Colors.Black };
                    name.SetBinding(Label.TextProperty, nameof(LandInfo.Name));
                    row.Add(name, 1, 0);
                    var area = new Label { TextColor = Colors.Gray };
                    area.SetBinding(Label.TextProperty, nameof(LandInfo.Area), stringFormat: "{0} 亩");
                    row.Add(area, 2, 0);
                    var group = new Label { TextColor = Colors.Gray, FontSize = 12 };
                    group.SetBinding(Label.TextProperty, nameof(LandInfo.PartName));
                    row.Add(group, 1, 1);
                    return row;
                })
            };
            lvw_lands.SelectionChanged += Land_SelectionChanged;
            var layout = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) } };
            layout.Add(add, 0, 0);
            layout.Add(lvw_lands, 0, 1);
            Content = layout;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var lands = await agriIotApiClient.GetLands();
            // On failure the user gets a toast and the list is set to empty, so the EmptyView text
            // 暂无地块 shows.
            if (lands == null) await Toast.Make("获取地块列表失败").Show();
            lvw_lands.ItemsSource = lands ?? new List<LandInfo>();
        }

        async void Land_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.FirstOrDefault() is not LandInfo land) return;
            // Clearing the selection lets the same row be chosen again. The SelectionChanged it
            // raises has no current item and is ignored by the check above.
            lvw_lands.SelectedItem = null;
            // Cancelling gives 取消, and dismissing the sheet gives null; neither opens a page.
            var choice = await DisplayActionSheet(land.Name, "取消", null, "编辑", "详情");
            if (choice == "编辑") await Navigation.PushAsync(new EditLandsInfoPage(land));
            else if (choice == "详情") await Navigation.PushAsync(new LandDetailPage(land));
        }

        /// <summary>
        /// Turns a hex colour string such as #228B22 into the swatch colour; a null or unparsable
        /// value gives Transparent. It works one way only.
        /// </summary>
        class LandColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
                => Color.TryParse(value as string, out var color) ? color : Colors.Transparent;
            public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
