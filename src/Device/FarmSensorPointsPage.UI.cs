/*
 * Builds the farm sensor points page in code and drives its farm choice and per-device switch.
 * InitializeComponent lays out a four-row grid: the farm picker with the online counts, the
 * 切换/全开/全关 row, the hidden bars and spinner, then the multi-select device list bound to _devices.
 * It then starts LoadFarms, which fills the picker and preselects the farm GlobalValues holds as
 * current. Picking a farm selects it through GlobalValues and refills _devices from
 * GlobalValues.FarmDevices.
 */
using AgriIotMaui.ParamsModel;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Device;

/// <summary>The farm sensor points page's code-built UI: the farm picker and online counts, 切换/全开/全关, the busy spinner and the device list.</summary>
public partial class FarmSensorPointsPage
{
    private BoxView close, close1, check, check1;
    private CollectionView ctvDevice;
    private OnlineCountView tosLabel;
    private ActivityIndicator busyIndicator;
    private Picker farmPicker;

    private void InitializeComponent()
    {
        Title = "传感测点";
        farmPicker = new Picker { Title = "请选择农场", HorizontalOptions = LayoutOptions.Fill };
        farmPicker.SelectedIndexChanged += FarmPicker_SelectedIndexChanged;
        tosLabel = new OnlineCountView();
        close = new BoxView { Color = Color.FromArgb("#32AC38"), HeightRequest = 3, IsVisible = false };
        close1 = new BoxView { Color = Colors.Red, HeightRequest = 3, IsVisible = false };
        check = new BoxView { Color = Colors.Gray, WidthRequest = 12, HeightRequest = 12, CornerRadius = 6 };
        check1 = new BoxView { Color = Colors.Gray, WidthRequest = 12, HeightRequest = 12, CornerRadius = 6 };
        busyIndicator = new ActivityIndicator { IsVisible = false, Color = Color.FromArgb("#32AC38") };
        ctvDevice = new CollectionView { SelectionMode = SelectionMode.Multiple, ItemTemplate = new DataTemplate(CreateDeviceItemGrid) };

        View MarkedOption(string text, BoxView mark, EventHandler<TappedEventArgs> tapped)
        {
            var view = new HorizontalStackLayout { Spacing = 5, Padding = 10, Children = { mark, new Label { Text = text, FontSize = 15, TextColor = Colors.Black } } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            view.GestureRecognizers.Add(tap);
            return view;
        }

        var change = new Label { Text = "切换", FontSize = 15, TextColor = Color.FromArgb("#3897F0"), Padding = 10 };
        var changeTap = new TapGestureRecognizer();
        changeTap.Tapped += Change_Tapped;
        change.GestureRecognizers.Add(changeTap);

        var grid = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) } };
        grid.Add(new HorizontalStackLayout { Padding = new Thickness(10, 0), Spacing = 10, Children = { farmPicker, tosLabel } }, 0, 0);
        grid.Add(new HorizontalStackLayout { Children = { change, MarkedOption("全开", check, OpenSensorPointAll_Tapped), MarkedOption("全关", check1, CloseSensorPointAll_Tapped) } }, 0, 1);
        grid.Add(new VerticalStackLayout { Children = { close, close1, busyIndicator } }, 0, 2);
        grid.Add(ctvDevice, 0, 3);
        Content = grid;
        ctvDevice.ItemsSource = _devices = new();
        LoadFarms();
    }

    private async void LoadFarms()
    {
        // If no farm has the current farm's code, or there is no current farm, SelectedItem is set
        // to null and no devices load until one is picked.
        _farms = new(await GlobalValues.GetFarmsAsync());
        farmPicker.ItemsSource = _farms;
        farmPicker.SelectedItem = _farms.FirstOrDefault(f => f.Code == GlobalValues.GetCurrentFarm()?.Code);
    }

    /// <summary>A picked farm becomes the chosen one; its devices and counts show.</summary>
    private async void FarmPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Returns when nothing is picked or the pick is the farm already shown, so re-picking that
        // farm does not reload the devices.
        if (farmPicker.SelectedItem is not FarmsModel farm || farm.Code == _currentFarm?.Code) return;
        await GlobalValues.SelectFarmAsync(farm);
        _currentFarm = GlobalValues.GetCurrentFarm();
        _devices.ReplaceRange(GlobalValues.FarmDevices);
        UpdatePageState();
    }

    /// <summary>The switch of one device's row: turns that device on or off.</summary>
    private async void Switch_Toggled(object sender, TappedEventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is not DeviceModel device || _currentFarm == null) return;
        // Only warns when offline; the command is still sent.
        await IsConnectedToTheInternet();
        device.Switching1 = true;
        // Sends the opposite of the row's BooleanValue: "00" when the device is on, "01" when it
        // is off. The row's own state is not changed here.
        var result = await NetWork.SensorPointUploadAck(_currentFarm.Code, "01", device.BooleanValue ? "00" : "01", new List<string> { device.Code });
        device.Switching1 = false;
        AutoUtils.ShowMessage(result != null && result.Code == 200 ? "控制成功" : "控制失败");
    }

    private async Task IsConnectedToTheInternet()
    {
        try
        {
            // Where the platform throws NotImplementedException for Connectivity, the check simply
            // does nothing.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet) AutoUtils.ShowMessage("网络未连接");
        }
        catch (NotImplementedException) { }
        await Task.CompletedTask;
    }
}

/// <summary>How many of the farm's devices are online and how many are not.</summary>
public class OnlineCountView : Label
{
    int online, unConn;
    /// <summary>
    /// Setting either count rewrites the text, e.g. 3 online and 2 offline shows 在线 3  离线 2.
    /// </summary>
    public int NumberOnline { get => online; set { online = value; Show(); } }
    public int NumberUnConn { get => unConn; set { unConn = value; Show(); } }

    public OnlineCountView() { FontSize = 13; TextColor = Colors.Black; VerticalOptions = LayoutOptions.Center; Show(); }

    void Show() => Text = $"在线 {online}  离线 {unConn}";
}
