/*
 * Supplies DeviceControlPage's device cards and its land and device loading. Each Load...Template
 * method builds one kind of card. Several do so through template classes that are given this page
 * as root, so their switches can call back into it. LoadLands fills the land chips and selects the
 * first. The selection handler stores that land's Id in _landId and loads its devices, and
 * DataCollectionLooper reloads them every 5 s. Tapping or selecting a card opens the device page.
 * Each switch handler goes through Toggle with the names of the card's state and spinner
 * properties.
 */
using AgriIotMaui.Helpers.Extensions;
using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;
using AgriIotMaui.Model.Devices;
using AgriIotMaui.Model.MonitorData;
using AgriIotMaui.Utils;
using Microsoft.Maui.Controls.Shapes;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

/// <summary>The device list's card loaders, the lands and their devices from the server, and the card switches.</summary>
public partial class DeviceControlPage
{
    private sealed partial class DiancifaItemTemplate { internal DeviceControlPage root; }
    private sealed partial class ShuangLuFanKuiItemTemplate { internal DeviceControlPage root; }
    private sealed partial class YaliFankuiDDFItemTemplate { internal DeviceControlPage root; }

    /// <summary>
    /// Stays 0 until a land is selected; the looper reloads only when it is above 0.
    /// </summary>
    int _landId;
    /// <summary>
    /// Set once the page has had a parent, so the timer can tell "not yet shown" from "removed".
    /// </summary>
    bool _shown;

    object LoadDiancifaTemplate() => new DiancifaItemTemplate { root = this }.LoadDataTemplate();
    /// <summary>
    /// ShuangkongDDF and ShuangkongDCF cards use the same view.
    /// </summary>
    object LoadShuangkongDDFTemplate() => new ShuangkongDCFItemView { root = this };
    object LoadShuangkongDCFTemplate() => new ShuangkongDCFItemView { root = this };
    object LoadWuxianDDFTemplate() => CreateWuXianDDFThreeTemplate().CreateContent();
    object LoadShuibiaoCGQTemplate() => new DeviceItemTemplate().LoadDataTemplate();
    object LoadNormalDeviceTemplate() => LoadDeviceItemTemplate();
    object LoadCjTypeCGLTemplate() => CreateCjTypeCGLTemplate().CreateContent();
    object LoadRainFallTemplate() => new DeviceItemTemplate().LoadDataTemplate();
    object LoadDampyaliFankuiTemplate() => LoadDataTemplate().CreateContent();
    object LoadSoilNPKTempDampSoilTemplate() => CreateDeviceItemTemplate().CreateContent();
    object LoadFourTempDampTemplate() => new FourTempDampItemTemplate().LoadDataTemplate();
    object LoadShuanglufankuiTemplate() => new ShuangLuFanKuiItemTemplate { root = this }.LoadDataTemplate();
    object LoadStatefankuiTemplate() => CreateStateFanKuiTemplate().CreateContent();
    object LoadYalifankuiDDFTemplate() => new YaliFankuiDDFItemTemplate { root = this }.LoadDataTemplate();

    /// <summary>六参 card: name and code, then six readings over their point names.</summary>
    object LoadSixTempDampTemplate()
    {
        var grid = new Grid { Margin = new Thickness(0, 10, 0, 0), Padding = new Thickness(10, 0), RowDefinitions = { new RowDefinition(30), new RowDefinition(25), new RowDefinition(50) } };
        grid.Add(new Label { FontSize = 14, TextColor = Colors.Black }.Bind(Label.TextProperty, nameof(Equipment.Name)));
        grid.Add(new Label { FontSize = 14, TextColor = Colors.Black }.Bind(Label.TextProperty, nameof(Equipment.ComCode)).Row(1));
        var readings = new Grid().Row(2);
        // Paths bound by the six value labels. The name under each uses PointName, PointName2 …
        // PointName6, e.g. i = 2 binds FullValueThree over PointName3.
        string[] values = { "FullValue", "FullValue2", "FullValueThree", "FullValueFour", "FullValueFive", "FullValueSix" };
        for (int i = 0; i < values.Length; i++)
        {
            // One equal-width column per reading, so the six share the row's width.
            readings.ColumnDefinitions.Add(new ColumnDefinition());
            readings.Add(new VerticalStackLayout
            {
                new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.FromRgb(50, 172, 56), HorizontalTextAlignment = TextAlignment.Center }.Bind(Label.TextProperty, values[i]),
                new Label { FontSize = 12, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Center }.Bind(Label.TextProperty, "PointName" + (i == 0 ? "" : (i + 1).ToString()))
            }.Column(i));
        }
        grid.Add(readings);
        return grid;
    }

    /// <summary>A land chip.</summary>
    object LoadDeviceTypeItemTemplate()
    {
        var name = new Label { TextColor = Colors.White, Padding = new Thickness(15, 0), VerticalTextAlignment = TextAlignment.Center }.Bind(Label.TextProperty, nameof(DeviceLand.Name));
        return new Border { BackgroundColor = Color.FromArgb("#32AC38"), StrokeShape = new RoundRectangle { CornerRadius = 15 }, Content = name };
    }

    async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    /// <summary>Loads the land chips and picks the first, which lists its devices.</summary>
    async Task LoadLands()
    {
        var result = await DeviceStaticConfig.SettingService.GetLandsAsync();
        if (result.Iserror) { await DisplayAlert("提示", result.Msg, "确定"); return; }
        var lands = result.Data as List<DeviceLand>;
        type_lands.ItemsSource = lands;
        // Selecting the first land raises the selection handler, which loads its devices; an empty
        // list leaves nothing selected.
        type_lands.SelectedItem = lands.FirstOrDefault();
    }

    void Device_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not DeviceLand land) return;
        _landId = land.Id;
        _ = LoadDevicesAsync();
    }

    async Task LoadDevicesAsync()
    {
        var result = await DeviceStaticConfig.SettingService.GetLandDevicesAsync(_landId);
        // On an error the previous list stays and no alert is shown, so a failed 5 s reload passes
        // quietly.
        if (!result.Iserror) lvw_devices.ItemsSource = result.Data as List<Equipment>;
    }

    /// <summary>Reloads the chosen land's devices every 5 s while the page is on the stack.</summary>
    void DataCollectionLooper() => Dispatcher.StartTimer(TimeSpan.FromSeconds(5), () =>
    {
        // The timer keeps running while the page has a parent, and also before it first gets one.
        // Started before the push: Parent null, _shown false, so the timer keeps going. Pushed:
        // _shown becomes true and the devices reload. Popped: Parent null with _shown true returns
        // false, which stops the timer.
        if (Parent != null) _shown = true;
        if (Parent != null && _landId > 0) _ = LoadDevicesAsync();
        return Parent != null || !_shown;
    });

    /// <summary>Selecting a device opens its operation page.</summary>
    async void LvwPoints_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not Equipment item) return;
        // Clearing the selection lets the same device be opened again.
        lvw_devices.SelectedItem = null;
        await OpenDevice(item);
    }

    async void Swichground_Tapped(object sender, TappedEventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is Equipment item) await OpenDevice(item);
    }

    /// <summary>
    /// Opens the DeviceControlPage of the outer Device namespace, not this class. It passes the
    /// card's id, code, name and online colour as hex.
    /// </summary>
    Task OpenDevice(Equipment item) => Navigation.PushAsync(new global::AgriIotMaui.Pages.Device.DeviceControlPage(new DataMonitorDevices
    {
        Id = item.Id, DevCode = item.ComCode, DevName = item.Name, IsOnlieColor = item.IsOnlineColor?.ToArgbHex()
    }));

    /// <summary>A card's switch tap: spinner on, send the opposite state to the server, show the new state (or why not).</summary>
    async void Toggle(object sender, string state, string spinner)
    {
        // Ignores taps while that card's spinner is on, so repeated taps send one request.
        if ((sender as BindableObject)?.BindingContext is not Equipment item || item[spinner] is true) return;
        item[spinner] = true;
        // A null or non-bool state counts as off, so the tap then sends on.
        var on = item[state] is not true;
        var result = await DeviceStaticConfig.SettingService.SwitchValveAsync(item.Id, state, on);
        // The state changes only when the server accepts. On error the alert shows the server's
        // message and the state stays.
        if (result.Iserror) await DisplayAlert("提示", result.Msg, "确定");
        else item[state] = on;
        // The spinner is cleared after both success and error.
        item[spinner] = false;
    }

    /// <summary>
    /// Each switch names its state and spinner properties, e.g. ShuangLuFanKui's second switch
    /// toggles BooleanValue3 with spinner Switching2.
    /// </summary>
    void DCFSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    internal void ShuangkongDCFSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    internal void ShuangkongDCFSwitchTwo_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValueTwo", "Switching2");
    void WuXianDDFSwitchThree_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValueThree", "Switching3");
    void DampyaliFankuiSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    void ShuangLuFanKuiSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    void ShuangLuFanKuiSwitchTwo_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue3", "Switching2");
    void State_Switch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    void YaliFankuiDDFSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    void ShuangKongYaliFankuiDDFSwitch_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue", "Switching1");
    void ShuangKongYaliFankuiDDFSwitchTwo_Toggled(object sender, TappedEventArgs e) => Toggle(sender, "BooleanValue3", "Switching3");
}
