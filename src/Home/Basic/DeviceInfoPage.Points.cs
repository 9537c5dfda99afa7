/*
 * Shows one device's points as a single group headed by the device's name, and writes new values
 * to writable points. Points are reloaded each time the page appears, after a successful write,
 * and on the more menu's refresh. Selecting a point with RwMode 1 stores it in selected and opens
 * the enum popup (PointType 2) or the number popup. Both the number popup's confirm button and
 * each enum button then call SetValue, which writes to selected. HidePopups closes the background
 * and both popups together. The cells are built in code by PointCell and differ only in the colour
 * of the value.
 */
using AgriIotMaui.Api.Models;
using AgriIotMaui.Bean;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Home.Basic;

/// <summary>A device's points grouped under the device's name, with the header's text.</summary>
public class PointGroup : List<IotDevicePoint>
{
    /// <summary>
    /// The header text, bound by the cell from LoadDeviceGroupHeaderTemplate.
    /// </summary>
    public string Name { get; set; }
    public PointGroup(string name, IEnumerable<IotDevicePoint> points) : base(points) => Name = name;
}

/// <summary>A device's page: its points and their values; a writable point takes a number or one of its enum members.</summary>
public partial class DeviceInfoPage
{
    readonly BaseDevice device;
    /// <summary>
    /// The point the open popup writes to. It is set only when a writable point is selected, and
    /// SetValue reads it.
    /// </summary>
    IotDevicePoint selected;

    public DeviceInfoPage(BaseDevice device)
    {
        this.device = device;
        InitializeComponent();
        lbl_title.Text = device.name;
        Title = device.name;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Loading here rather than in the constructor refreshes the values whenever the page comes
        // back into view.
        LoadPoints();
    }

    private async void LoadPoints()
    {
        indicator.IsRunning = true;
        var res = await App.ApiClient.GetPointAsync(device.name);
        indicator.IsRunning = false;
        // After the first response, success or failure, the indicator stays hidden.
        indicator.IsVisible = false;
        if (res.Status != 0)
        {
            // A non-zero Status is a failure; an empty Msg falls back to the default text, and the
            // list keeps its old content.
            ToastUtil.Current.Error(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
            return;
        }
        // The request is made by name, and only points whose DeviceId equals this device's id are
        // kept.
        lvw_devices.ItemsSource = new List<PointGroup> { new PointGroup(device.name, res.Result.Where(p => p.DeviceId == device.id)) };
    }

    private void HidePopups()
    {
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
        pop_view.IsVisible = false;
        popenum_view.IsVisible = false;
    }

    private async void IbtnBack_Click(object sender, EventArgs e) => await Navigation.PopAsync();

    private async void IbtnMore_Click(object sender, EventArgs e)
    {
        // Any open popup is closed before the alert is shown.
        HidePopups();
        // DisplayAlert returns true only for the accept button "刷新数据"; "返 回" does nothing.
        if (await DisplayAlert("节点操作", "请选择你要进行的操作:", "刷新数据", "返 回")) LoadPoints();
    }

    private void SlBackground_Tapped(object sender, TappedEventArgs e) => HidePopups();

    private async void Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not IotDevicePoint point) return;
        lvw_devices.SelectedItem = null;
        // Read-only points open nothing.
        if (point.RwMode != 1) return;
        selected = point;
        bgStack.IsVisible = true;
        groupView.IsVisible = true;
        // PointType 2 is an enum point. Its members are fetched by the point's id and shown as
        // buttons from LoadEnumItemTemplate.
        if (point.PointType == 2)
        {
            lbl_num_title.Text = point.Name;
            var res = await App.ApiClient.GetEnumMemberAsync(point.Id);
            lvw_enums.ItemsSource = res.Result;
            popenum_view.IsVisible = true;
        }
        else
        {
            Entry_Number.Text = "";
            // This shows the range and unit, e.g. Min 0, Max 100, Unit "℃" gives "0~100℃".
            Entry_Number.Placeholder = $"{point.Min}~{point.Max}{point.Unit}";
            pop_view.IsVisible = true;
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // Any button other than Entry_Confirm acts as cancel.
        if (sender != Entry_Confirm)
        {
            HidePopups();
            return;
        }
        // Only emptiness is checked here; the text is sent as typed.
        if (string.IsNullOrEmpty(Entry_Number.Text))
        {
            await DisplayAlert("温馨提示", "请确认当前所选择数值无误再进行操作", "确定");
            return;
        }
        await SetValue(Entry_Number.Text);
    }

    private async Task SetValue(string value)
    {
        var res = await App.ApiClient.SetPointValueAsync(selected.Id, value);
        if (res.Status != 0)
        {
            // Status -2 shows the login-timeout text, and any other failure shows "设置失败". The
            // popups stay open so the user can retry.
            ToastUtil.Current.Error(res.Status == -2 ? "登录超时，请重新登录" : "设置失败");
            return;
        }
        ToastUtil.Message("设置成功");
        // On success the popups close and the points reload, so the new value shows.
        HidePopups();
        LoadPoints();
    }

    /// <summary>
    /// Each Load*Template returns a new cell from PointCell. Only the value colour differs between
    /// them.
    /// </summary>
    private object LoadDigitalReadTemplate() => PointCell("#333333");
    private object LoadDigitalWriteTemplate() => PointCell("#3897F0");
    private object LoadAnalogReadTemplate() => PointCell("#32AC38");
    private object LoadAnalogWriteTemplate() => PointCell("#3897F0");
    private object LoadPlcReadTemplate() => PointCell("#32AC38");
    private object LoadWeatherReadTemplate() => PointCell("#32AC38");
    private object LoadHumidityReadTemplate() => PointCell("#32AC38");
    private object LoadNoStoreTemplate() => PointCell("#BABABA");
    private object LoadEnumDataTemplate() => PointCell("#3897F0");
    private object LoadBoolReadTemplate() => PointCell("#333333");

    /// <summary>A point's cell: its name, its value and unit in the given colour, and the time of the value.</summary>
    private static View PointCell(string valueColor)
    {
        var name = new Label { TextColor = Colors.Black, FontSize = 12, LineBreakMode = LineBreakMode.TailTruncation };
        name.SetBinding(Label.TextProperty, nameof(IotDevicePoint.Name));
        var value = new Label { TextColor = ColorUtil.HexColor(valueColor), FontSize = 12 };
        value.SetBinding(Label.TextProperty, nameof(IotDevicePoint.Value));
        var unit = new Label { TextColor = ColorUtil.HexColor(valueColor), FontSize = 10 };
        unit.SetBinding(Label.TextProperty, nameof(IotDevicePoint.Unit));
        var time = new Label { TextColor = Colors.Black, FontSize = 10, LineBreakMode = LineBreakMode.TailTruncation };
        time.SetBinding(Label.TextProperty, nameof(IotDevicePoint.Time));
        // The name is on top, value and unit side by side below it, and the time last.
        return new VerticalStackLayout { Padding = new Thickness(5, 10), Children = { name, new HorizontalStackLayout { Spacing = 2, Children = { value, unit } }, time } };
    }

    private object LoadDeviceGroupHeaderTemplate()
    {
        var label = new Label { TextColor = Colors.Black, FontAttributes = FontAttributes.Bold, Padding = new Thickness(0, 8) };
        label.SetBinding(Label.TextProperty, nameof(PointGroup.Name));
        return label;
    }

    /// <summary>An enum member as a button; tapping it writes its value to the chosen point.</summary>
    private object LoadEnumItemTemplate()
    {
        var button = new Button { BackgroundColor = Color.FromArgb("#3897F0"), TextColor = Colors.White, Margin = new Thickness(0, 5) };
        button.SetBinding(Button.TextProperty, nameof(EnumMemberBasis.Name));
        // At click time the button's BindingContext is its cell's enum member, and that member's
        // Value is written to selected.
        button.Clicked += async (s, e) => await SetValue(((EnumMemberBasis)button.BindingContext).Value);
        return button;
    }
}
