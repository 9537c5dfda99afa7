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

            void AddAction(string text, Func<Page, Task> act)
            {
                var button = new Button { Text = text, BackgroundColor = Color.FromArgb("#16A085"), TextColor = Colors.White };
                button.Clicked += async (s, e) => await act(this);
                menu.Children.Add(button);
            }

            // Each area adds its entry here.
            AddAction("程序管理", global::AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program.ProgramSetingPage.OpenForMachineAsync);

            Content = new ScrollView { Content = menu };
        }
    }
}
