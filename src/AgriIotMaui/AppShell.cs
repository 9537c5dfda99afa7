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
            Items.Add(new ShellContent { Route = nameof(LoginPage), Title = "登录", Content = new LoginPage() });
            Items.Add(new ShellContent { Route = nameof(HomePage), Title = "首页", Content = new HomePage() });

            // Routes that pages open by name.
            Routing.RegisterRoute(nameof(Pages.System.Linkage.OneMoreInfoEditPage), typeof(Pages.System.Linkage.OneMoreInfoEditPage));
        }
    }
}
