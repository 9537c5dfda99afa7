/*
 * Lists a machine's control points from the server for the group in GroupNo. Tapping a point sends
 * a command that adds it to that group's rotation program, and the page closes once the server
 * answers 200. The list is fetched again each time the page appears.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>控制点: the machine's control points; tapping one adds it to the rotation program being made.</summary>
public class FunctionP2020GroupPoolsPage : ContentPage
{
    readonly string _deviceNo, _secretId, _secretOpenId, _token;
    readonly CollectionView _points = new CollectionView { SelectionMode = SelectionMode.Single };

    /// <summary>
    /// The opener must set GroupNo before the page appears. Both the list request and the add
    /// command read it.
    /// </summary>
    public int GroupNo { get; set; }

    public FunctionP2020GroupPoolsPage(string deviceNo, string secretId, string secretOpenId, string token)
    {
        (_deviceNo, _secretId, _secretOpenId, _token) = (deviceNo, secretId, secretOpenId, token);
        Title = "选择控制点";
        _points.ItemTemplate = new DataTemplate(() =>
        {
            var name = new Label { FontSize = 15, Padding = new Thickness(15, 12) };
            name.SetBinding(Label.TextProperty, nameof(RoundProgramDPointCustomModel.Name));
            return name;
        });
        _points.SelectionChanged += Point_SelectionChanged;
        Content = _points;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The fetch is repeated every time the page appears, so points added elsewhere show up on
        // return.
        var response = await NetworkUtils.SendMsmqAysnc<RoundPointRequestModel, List<RoundProgramDPointCustomModel>>("Dalrirel/GetCtrlpointPoolCmd",
            new RoundPointRequestModel(_deviceNo) { GroupNo = GroupNo }, _secretId, _secretOpenId, _token);
        // A null response or any status other than 200 shows an alert and leaves the list as it
        // was.
        if (response?.StatusCode != 200)
        {
            await DisplayAlert("提示", "请求失败", "确定");
            return;
        }
        _points.ItemsSource = response.Data;
    }

    async void Point_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Selection changes with no selected point, such as a cleared selection, are ignored.
        if (e.CurrentSelection.FirstOrDefault() is not RoundProgramDPointCustomModel point) return;
        // The add command carries the device, the group and the tapped point's mark.
        var response = await NetworkUtils.SendMsmqAsync("Dalrirel/AddRoundProgramCtrlpointCmd",
            new RoundPointRequestModel(_deviceNo) { GroupNo = GroupNo, PointMark = point.PointMark }, _secretOpenId, _token);
        if (response?.StatusCode != 200)
        {
            // The server's message is shown when there is one. Otherwise a generic failure text is
            // shown.
            await DisplayAlert("提示", response?.Message ?? "请求失败", "确定");
            return;
        }
        await Navigation.PopAsync();
    }
}
