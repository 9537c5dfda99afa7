/*
 * Sets up navigation. The constructor adds shell items for the sign-in, home and timing pages,
 * then registers the routes that pages push by name. With the flyout disabled, the user gets no
 * side menu for switching between these items.
 */
using AgriIotMaui.Pages.Alarm;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Login;

namespace AgriIotMaui
{
    /// <summary>The app's shell: the sign-in page first, then HomePage, the menu that opens each area.</summary>
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            FlyoutBehavior = FlyoutBehavior.Disabled;
            // Added first, so the sign-in page is the item Shell shows at start.
            Items.Add(new ShellContent { Route = nameof(LoginPage), Title = "登录", Content = new LoginPage() });
            // HomePage is built here at shell construction, before any sign-in.
            Items.Add(new ShellContent { Route = nameof(HomePage), Title = "首页", Content = new HomePage() });

            // Routes that pages open by name.
            Items.Add(new ShellContent { Route = "TimingSetPage", Title = "定时程序", Content = new global::AgriIotMaui.Pages.System.Timing.TimingSetPage() });
            // A registered route creates a new page each time it is navigated to, unlike the shell
            // items above, which are built once.
            Routing.RegisterRoute(nameof(MainScanerPage), typeof(MainScanerPage));
            Routing.RegisterRoute(nameof(ControlActionPage), typeof(ControlActionPage));
            Routing.RegisterRoute(nameof(AlarmCategorySelectionPage), typeof(AlarmCategorySelectionPage));
            Routing.RegisterRoute(nameof(AlarmLevelSelectionPage), typeof(AlarmLevelSelectionPage));
            Routing.RegisterRoute(nameof(HomeDetailPage), typeof(HomeDetailPage));
            Routing.RegisterRoute(nameof(Pages.Device.NumericalPage), typeof(Pages.Device.NumericalPage));
            Routing.RegisterRoute(nameof(Pages.Device.StateNewSetting), typeof(Pages.Device.StateNewSetting));
            Routing.RegisterRoute(nameof(Pages.Device.RunningState_WaterPressureController), typeof(Pages.Device.RunningState_WaterPressureController));
            Routing.RegisterRoute(nameof(Pages.Device.DataCollection), typeof(Pages.Device.DataCollection));
            Routing.RegisterRoute(nameof(Pages.Device.RunningState_DripCent), typeof(Pages.Device.RunningState_DripCent));
            Routing.RegisterRoute(nameof(Pages.Device.ProSetPage), typeof(Pages.Device.ProSetPage));
            // Here the route name and the page type differ: State2Setting opens ProgramSetingPage,
            // and DataReports below opens WaterFertilizerDataStatisticPage. nameof only supplies
            // the string, but the named types must still exist.
            Routing.RegisterRoute(nameof(Pages.Device.State2Setting), typeof(Pages.Device.WaterFertilizerTZ.Program.ProgramSetingPage));
            Routing.RegisterRoute(nameof(Pages.Device.DataReports), typeof(Pages.Device.WaterFertilizerTZ.Statistic.WaterFertilizerDataStatisticPage));
            Routing.RegisterRoute(nameof(Pages.System.Linkage.OneMoreInfoEditPage), typeof(Pages.System.Linkage.OneMoreInfoEditPage));
        }
    }
}
