using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
	
}
