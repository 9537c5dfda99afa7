/*
 * Models the machine's pump-room points and, for BengFangSetingPage, loads them grouped, builds
 * their cells and writes an edited value. ApplyQueryAttributes takes the device from the
 * navigation query and starts LoadPointsAsync. That method asks SettingService for the device's
 * points and groups them by GroupName for lvwPoints. ShowInput opens the input popup only for
 * writable points (RwMode 1) and remembers the point in _editing. SavePointAsync writes the box's
 * text to that point's Id and reloads on success.
 */
using AgriIotMaui.Model.MonitorData;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

/// <summary>One pump-room point: digital (SignalType 0) or analog, read-only (RwMode 0) or writable (1).</summary>
public class BengFangSetingModel
{
    public long Id { get; set; }
    public string GroupName { get; set; }
    public string Name { get; set; }
    public int SignalType { get; set; }
    public int RwMode { get; set; }
    public string Value { get; set; }
    public string Unit { get; set; }
    /// <summary>
    /// Value and unit are joined with no space, e.g. Value 12.5 with Unit kPa shows 12.5kPa.
    /// </summary>
    public string FullValue => Value + Unit;
    /// <summary>
    /// Only the exact string "1" reads as 开; "0", empty or null all show 关.
    /// </summary>
    public string State => Value == "1" ? "开" : "关";
}

/// <summary>The points of one group, under the group's name.</summary>
public class BengFangSetingGroup : List<BengFangSetingModel>
{
    public string Name { get; }
    public BengFangSetingGroup(string name, IEnumerable<BengFangSetingModel> points) : base(points) => Name = name;
}

/// <summary>Loading the machine's pump-room points, their cells, and writing a value from the input box.</summary>
public partial class BengFangSetingPage : IQueryAttributable
{
    DataMonitorDevices _device;
    BengFangSetingModel _editing;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A missing device, or one of another type, leaves _device null, and the points are then
        // requested with a null code.
        _device = query.TryGetValue(nameof(DataMonitorDevices), out var device) ? device as DataMonitorDevices : null;
        // Not awaited: the query is applied without waiting for the points.
        _ = LoadPointsAsync();
    }

    async Task LoadPointsAsync()
    {
        indicator.IsRunning = indicator.IsVisible = true;
        var result = await DeviceStaticConfig.SettingService.GetPumpPointsAsync(_device?.DevCode);
        // The spinner is hidden before the result is checked, so it goes away on both error and
        // success.
        indicator.IsRunning = indicator.IsVisible = false;
        if (result.Iserror) { await DisplayAlert("提示", result.Msg, "确定"); return; }
        // Groups appear in the order their first point arrives and keep point order inside. For
        // example, points A(泵), B(阀), C(泵) give group 泵 [A, C], then group 阀 [B].
        lvwPoints.ItemsSource = (result.Data as List<BengFangSetingModel>).GroupBy(p => p.GroupName).Select(g => new BengFangSetingGroup(g.Key, g)).ToList();
    }

    /// <summary>A writable point opens the input box with its value.</summary>
    void ShowInput(BengFangSetingModel point)
    {
        if (point == null) return;
        // The selection is cleared before the RwMode check, so tapping a read-only point also
        // deselects it.
        lvwPoints.SelectedItem = null;
        if (point.RwMode != 1) return;
        _editing = point;
        Entry_Number.Placeholder = point.Name;
        Entry_Number.Text = point.Value;
        groupView.IsVisible = bgStack.IsVisible = pop_view.IsVisible = true;
    }

    async Task SavePointAsync()
    {
        // Writes to the point last opened by ShowInput; the text is sent as typed, not trimmed.
        var result = await DeviceStaticConfig.SettingService.SetPumpPointAsync(_editing.Id, Entry_Number.Text);
        await DisplayAlert("提示", result.Iserror ? result.Msg : "设置成功", "确定");
        // Reloading replaces the whole list so the new value shown comes from the server.
        if (!result.Iserror) await LoadPointsAsync();
    }

    static View Cell(string valuePath, Color valueColor)
    {
        var value = new Label { FontAttributes = FontAttributes.Bold, TextColor = valueColor, HorizontalTextAlignment = TextAlignment.Center };
        value.SetBinding(Label.TextProperty, valuePath);
        var name = new Label { FontSize = 13, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Center };
        name.SetBinding(Label.TextProperty, nameof(BengFangSetingModel.Name));
        return new VerticalStackLayout { Padding = 5, Children = { value, name } };
    }

    static View Lamp(Color color)
    {
        var cell = Cell(nameof(BengFangSetingModel.State), color);
        ((VerticalStackLayout)cell).Insert(0, new BoxView { Color = color, WidthRequest = 16, HeightRequest = 16, CornerRadius = 8 });
        return cell;
    }

    /// <summary>
    /// Read-only cells are black (digital) or green (analog); writable ones are blue.
    /// </summary>
    object LoadDigitalReadTemplate() => Cell(nameof(BengFangSetingModel.State), Colors.Black);
    object LoadDigitalWriteTemplate() => Cell(nameof(BengFangSetingModel.State), Color.FromArgb("#3897F0"));
    object LoadAnalogReadTemplate() => Cell(nameof(BengFangSetingModel.FullValue), Color.FromArgb("#32AC38"));
    object LoadAnalogWriteTemplate() => Cell(nameof(BengFangSetingModel.FullValue), Color.FromArgb("#3897F0"));
    object LoadGrayImgTemplate() => Lamp(Colors.Gray);
    object LoadGreenImgTemplate() => Lamp(Color.FromArgb("#32AC38"));
    object LoadNoStoreTemplate() => new Label { Text = "暂无数据", TextColor = Colors.Gray, HorizontalTextAlignment = TextAlignment.Center };

    object LoadGroupHeaderTemplate()
    {
        var header = new Label { FontAttributes = FontAttributes.Bold, TextColor = Colors.Black, Margin = new Thickness(0, 10, 0, 5) };
        header.SetBinding(Label.TextProperty, nameof(BengFangSetingGroup.Name));
        return header;
    }
}
