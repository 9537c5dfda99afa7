using AgriIotMaui.Model.Menus;
using AgriIotMaui.Model.MonitorData;

namespace AgriIotMaui.Pages.Device;

/// <summary>
/// The pages the operation page's menu opens by route name, with the machine and the menu item as parameters.
/// Where no page of the app does that work yet, they show which machine and menu they were opened for.
/// </summary>
public class DeviceMenuPage : ContentPage, IQueryAttributable
{
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        var device = query.TryGetValue(nameof(DataMonitorDevices), out var d) ? d as DataMonitorDevices : null;
        var menu = query.TryGetValue(nameof(MenuDeviceChildrenNewProject), out var m) ? m as MenuDeviceChildrenNewProject : null;
        Title = menu?.ButtonName;
        Content = new VerticalStackLayout { Padding = 20, Spacing = 10, Children = { new Label { Text = device?.DevName, FontSize = 16 }, new Label { Text = $"设备编码：{device?.DevCode}" } } };
    }
}

public class NumericalPage : DeviceMenuPage { }
public class StateNewSetting : DeviceMenuPage { }
public class RunningState_WaterPressureController : DeviceMenuPage { }
public class DataCollection : DeviceMenuPage { }
public class RunningState_DripCent : DeviceMenuPage { }
public class DataReports : DeviceMenuPage { }
public class State2Setting : DeviceMenuPage { }
/// <summary>配置: the pump settings of the machine.</summary>
public class ProSetPage : WaterFertilizerTZ.BengFangSetingPage { }
