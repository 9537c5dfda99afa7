using System.Windows.Input;
using AgriIotMaui.Model.MonitorData;

namespace AgriIotMaui.Pages.Device;

/// <summary>A machine's equipment menu (opened from its info card): who it is, and a close button.</summary>
public class NewEquipmentMenu : ContentPage
{
    public ICommand CloseModalCommand { get; set; }

    public NewEquipmentMenu(DataMonitorDevices device)
    {
        var close = new Button { Text = "关闭", BackgroundColor = Colors.DodgerBlue, TextColor = Colors.White };
        close.Clicked += (s, e) => CloseModalCommand?.Execute(null);
        Content = new VerticalStackLayout
        {
            Padding = 20, Spacing = 10,
            Children = { new Label { Text = device.DevName, FontSize = 16 }, new Label { Text = $"设备编码：{device.DevCode}" }, new Label { Text = $"设备ID：{device.Id}" }, close }
        };
    }
}
