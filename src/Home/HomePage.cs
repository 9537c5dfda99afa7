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
            void Add(string text, Func<Page> open)
            {
                var button = new Button { Text = text, BackgroundColor = Color.FromArgb("#16A085"), TextColor = Colors.White };
                button.Clicked += async (s, e) => await Navigation.PushAsync(open());
                menu.Children.Add(button);
            }

            // Each area adds its entry here.
            Add("预警设置", () => new AgriIotMaui.Pages.System.Trigger.TriggerListPage());
            Add("联动控制", () => new AgriIotMaui.Pages.System.Linkage.LinkageListPage());

            Content = new ScrollView { Content = menu };
        }
    }
}
