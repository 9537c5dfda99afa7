/*
 * Lists the server's rotation programs as one button each. Tapping a button offers editing, which
 * passes the model itself, or details, which pass only its Id.
 */
using AgriIotMaui.Pages.System.RoundPlans;

namespace AgriIotMaui.Pages.System.RotateProgram;

/// <summary>
/// 云端轮灌: 服务器上的轮灌程序，点一个程序选择编辑或详情。
/// </summary>
public class RotateProgramListPage : ContentPage
{
    private readonly VerticalStackLayout list = new() { Spacing = 12, Padding = new Thickness(20) };

    public RotateProgramListPage()
    {
        Title = "云端轮灌";
        Content = new ScrollView { Content = list };
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The programs are fetched every time the page appears, so edits and deletes made
        // elsewhere show up on return. The old buttons stay on screen until the response arrives.
        var response = await App.ApiClient.GetRotateProgramsAsync<RotateProgramModel>();
        list.Children.Clear();
        if (response.Status != 0)
        {
            // When the request fails, only the server message is shown in place of the list.
            list.Children.Add(new Label { Text = response.Msg });
            return;
        }
        foreach (var program in response.Result)
        {
            var button = new Button { Text = program.Name, BackgroundColor = Colors.White, TextColor = Colors.Black };
            // Each handler captures its own program, so a button always opens the program it was
            // built for.
            button.Clicked += async (s, e) =>
            {
                var res = await DisplayActionSheet(program.Name, "取消", null, "编辑", "详情");
                if (res == "编辑")
                    await Navigation.PushAsync(new RotateInfoEditPage(program));
                else if (res == "详情")
                    await Navigation.PushAsync(new RoundInfoPage(program.Id));
            };
            list.Children.Add(button);
        }
    }
}
