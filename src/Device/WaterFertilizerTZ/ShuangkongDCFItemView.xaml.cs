namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

/// <summary>The card of a dual-control solenoid valve (双控电磁): two switches, whose taps the list page handles.</summary>
public partial class ShuangkongDCFItemView : ContentView
{
    internal DeviceControlPage root;

    public ShuangkongDCFItemView()
    {
        InitializeComponent();
    }

    void ShuangkongDCFSwitch_Toggled(object sender, TappedEventArgs e) => root.ShuangkongDCFSwitch_Toggled(sender, e);
    void ShuangkongDCFSwitchTwo_Toggled(object sender, TappedEventArgs e) => root.ShuangkongDCFSwitchTwo_Toggled(sender, e);
}
