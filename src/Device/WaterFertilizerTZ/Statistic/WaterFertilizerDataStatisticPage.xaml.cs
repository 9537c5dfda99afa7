namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Statistic;
using AgriIotMaui.Pages.Device.Model;
using AgriIotMaui.Services;
using System.Collections.ObjectModel;

public partial class WaterFertilizerDataStatisticPage : ContentPage
{
    /// <summary>
    /// 灌溉区域数据集
    /// </summary>
    private ObservableCollection<WaterFertilizerRunStatisticModel> _collectStatisticAll { get; set; } = new ObservableCollection<WaterFertilizerRunStatisticModel>();
}
