/*
 * Lists a machine's recipe names from the server. The chosen name is handed to the callback
 * registered with SetData, and then the page closes. The opener registers the callback before
 * pushing the page. The list is fetched again each time the page appears.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>配方: the recipes the machine knows; tapping one hands its name back to the form.</summary>
public class FunctionWater20ProgramPlanCheckRelationPage : ContentPage
{
    readonly string _deviceNo, _writePlanId, _secretId, _secretOpenId, _token;
    readonly CollectionView _plans = new CollectionView { SelectionMode = SelectionMode.Single };
    /// <summary>
    /// Stays null until SetData is called. A choice made without a callback is dropped, and the
    /// page still closes.
    /// </summary>
    Action<string> _setData;

    public FunctionWater20ProgramPlanCheckRelationPage(string deviceNo, string writePlanId, string secretId, string secretOpenId, string token)
    {
        (_deviceNo, _writePlanId, _secretId, _secretOpenId, _token) = (deviceNo, writePlanId, secretId, secretOpenId, token);
        Title = "选择配方";
        _plans.ItemTemplate = new DataTemplate(() =>
        {
            var name = new Label { FontSize = 15, Padding = new Thickness(15, 12) };
            // The items are plain strings, so "." binds each label to the string itself.
            name.SetBinding(Label.TextProperty, ".");
            return name;
        });
        _plans.SelectionChanged += Plan_SelectionChanged;
        Content = _plans;
    }

    /// <summary>What to do with the chosen recipe's name.</summary>
    public void SetData(Action<string> setData) => _setData = setData;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The request identifies the device and the plan id the opener passed.
        var response = await NetworkUtils.SendMsmqAysnc<ConfigPlanRelationModel, List<string>>("Dalrirel/GetWaterPlanCmd",
            new ConfigPlanRelationModel { DeviceNo = _deviceNo, WritePlanParaId = _writePlanId }, _secretId, _secretOpenId, _token);
        // A null response or any non-200 status shows an alert and leaves the list unchanged.
        if (response?.StatusCode != 200)
        {
            await DisplayAlert("提示", "请求失败", "确定");
            return;
        }
        _plans.ItemsSource = response.Data;
    }

    async void Plan_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Anything that is not a string, including an empty selection, is ignored.
        if (e.CurrentSelection.FirstOrDefault() is not string plan) return;
        _setData?.Invoke(plan);
        await Navigation.PopAsync();
    }
}
