using AgriCloudMaui.Adapter;
using AgriCloudMaui.Device;
using AgriCloudMaui.Models;
using AgriCloudMaui.Models.Device;
using AgriCloudMaui.Util;
using AgriIotMaui.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
	
}
