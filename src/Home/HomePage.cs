/*
 * Builds the home menu in code, with the back button hidden for both NavigationPage and Shell.
 * Each Add button calls its factory on every tap, so a new page is pushed each time. The gateway
 * button first lists the server's gateways in an action sheet, then opens the chosen gateway's
 * sub-devices. The buttons appear in the order they are added, gateway first.
 */
using AgriIotMaui.Api.Models;
using AgriIotMaui.Models;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Gateway;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>首页: the menu that opens each area of the app.</summary>
    public class HomePage : ContentPage
    {
        public HomePage()
        {
            Title = "首页";
            NavigationPage.SetHasBackButton(this, false);
            Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false });
            var menu = new VerticalStackLayout { Spacing = 12, Padding = new Thickness(20) };
            // open is a factory, so no page is built until its button is tapped.
            void Add(string text, Func<Page> open)
            {
                var button = new Button { Text = text, BackgroundColor = Color.FromArgb("#16A085"), TextColor = Colors.White };
                button.Clicked += async (s, e) => await Navigation.PushAsync(open());
                menu.Children.Add(button);
            }

            var gatewayButton = new Button { Text = "网关子设备", BackgroundColor = Color.FromArgb("#16A085"), TextColor = Colors.White };
            gatewayButton.Clicked += async (s, e) =>
            {
                // Pick one of the server's gateways, then open its sub-devices.
                var gateways = (await App.ApiClient.GetGatewaysAsync("")).Result ?? new List<IotGateway>();
                var names = gateways.Select(g => g.Name).ToArray();
                // The chosen name is mapped back to its gateway by position. Cancel yields a name
                // not in the array, so the index is -1 and nothing opens. With duplicate names the
                // first gateway is taken.
                var index = Array.IndexOf(names, await DisplayActionSheet("选择网关", "取消", null, names));
                // If orgId is not an integer, TryParse leaves companyId at 0.
                int.TryParse(MauiProgram.userInfos.orgId, out var companyId);
                if (index >= 0) await Navigation.PushAsync(new GatewaySubDevicesPage(gateways[index].Id.ToString(), new UserData { Company_id = companyId }));
            };
            menu.Children.Add(gatewayButton);
            Add("地块", () => new AgriIotMaui.Pages.Map.LandPage());
            Add("云端轮灌", () => new AgriIotMaui.Pages.System.RotateProgram.RotateProgramListPage());
            Add("定时程序", () => new global::AgriIotMaui.Pages.System.Timing.TimingSetPage());
            Add("设备", () => new DeviceManagePage());
            Add("历史报警", () => new AgriIotMaui.Pages.Alarm.AlarmHistoryPage());
            Add("水肥设备", () => new AgriIotMaui.Pages.Device.WaterFertilizerTZ.DeviceControlPage());
            Add("预警设置", () => new AgriIotMaui.Pages.System.Trigger.TriggerListPage());
            Add("联动控制", () => new AgriIotMaui.Pages.System.Linkage.LinkageListPage());

            Content = new ScrollView { Content = menu };
        }
    }
}
