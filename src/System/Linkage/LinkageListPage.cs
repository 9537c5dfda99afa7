/*
 * Lists the linkage programs and opens them for editing. Each time the page appears it awaits
 * GlobalData.LoadAsync, then fetches linkageList. Tapping a row collects the writable points into
 * a DevicePointPopupData, stores it as JSON under the Preferences key the editor reads, and only
 * then goes to OneMoreInfoEditPage with the program as sItem. 添加 pushes AddOneMorePage.
 */
using AgriIotMaui.Models;
using AgriIotMaui.Service;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System.Linkage
{
    /// <summary>联动控制: the server's linkage programs; 添加 opens AddOneMorePage, a row opens OneMoreInfoEditPage.</summary>
    public class LinkageListPage : ContentPage
    {
        readonly ListView list = new ListView { RowHeight = 50 };

        public LinkageListPage()
        {
            Title = "联动控制";
            list.ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label { FontSize = 15, TextColor = Colors.Black };
                name.SetBinding(Label.TextProperty, nameof(SeriaLinkageCmdView.Name));
                var point = new Label { FontSize = 12, TextColor = Colors.Gray };
                point.SetBinding(Label.TextProperty, nameof(SeriaLinkageCmdView.PointName));
                return new ViewCell { View = new VerticalStackLayout { Padding = new Thickness(10, 4), Children = { name, point } } };
            });
            list.ItemTapped += async (s, e) => await Open((SeriaLinkageCmdView)e.Item);
            var add = new Button { Text = "添加", BackgroundColor = Color.FromArgb("#32AC38"), TextColor = Colors.White, Margin = new Thickness(10) };
            add.Clicked += async (s, e) => await Navigation.PushAsync(new AddOneMorePage());
            // The button goes into row 0 as the grid's default, and the list is placed in row 1.
            var grid = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, Children = { add } };
            grid.Add(list, 0, 1);
            Content = grid;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await GlobalData.LoadAsync();
            list.ItemsSource = await Util.GetData<List<SeriaLinkageCmdView>>(Constants.objCommands.linkageList);
        }

        /// <summary>Leaves the points the editor offers where it reads them (Preferences "UpDataDevicePointData"), then opens it.</summary>
        async Task Open(SeriaLinkageCmdView program)
        {
            // Only MeasureType 2 becomes "2"; any other value, including 0, becomes "1". Each item
            // parses it back to an int.
            var data = new DevicePointPopupData { MeasuringType = program.MeasureType == 2 ? "2" : "1" };
            // Keeps only points with RwMode 1, the same writable test AddOneMorePage uses for
            // controlled points.
            var points = (await Util.GetData_Jarray(Constants.objCommands.pointList)).Where(p => p.GetProperty("RwMode").GetInt32() == 1);
            // Index is each point's 0-based position in the filtered list, not its point id.
            data.SettiinRuleList.MetroItem = points.Select((p, i) => new EditPageConditionMetroItem
            {
                Id = p.GetProperty("point_id").GetInt32(), Index = i, DeviceName = p.GetProperty("DeviceName").GetString(),
                DeviceCode = p.GetProperty("DeviceCode").GetString(), PointName = p.GetProperty("PointName").GetString(),
                PointType = p.GetProperty("PointType").GetInt32(), MeasureType = program.MeasureType,
                MeasuringType = int.Parse(data.MeasuringType), DeviceValueStr = p.GetProperty("Value").GetString()
            }).ToList();
            Preferences.Set("UpDataDevicePointData", JsonConvert.SerializeObject(data));
            await Shell.Current.GoToAsync(nameof(OneMoreInfoEditPage), new Dictionary<string, object> { ["sItem"] = program });
        }
    }
}
