using AgriIotMaui.Services;
using Microsoft.Maui.Controls;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramSetingPage : ContentPage, IDataUpdatable
{
}
