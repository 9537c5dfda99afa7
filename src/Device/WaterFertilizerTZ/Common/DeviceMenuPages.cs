using AgriIotMaui.Extensions;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;

/// <summary>手动开阀: the device menu page for opening valves by hand.</summary>
public class TerminalControlPage : ContentPage
{
    public TerminalControlPage()
    {
        Title = "手动开阀";
        Content = new Label { Text = "手动开阀", Padding = 15 };
    }
}

/// <summary>查看设备流量: the device menu page for a device's flow.</summary>
public class FlashListPage : ContentPage
{
    public FlashListPage(CommonExtension.FlashList parameter)
    {
        Title = "查看设备流量";
        Content = new Label { Text = $"{parameter.DeviceName}  {parameter.Sn}", Padding = 15 };
    }
}
