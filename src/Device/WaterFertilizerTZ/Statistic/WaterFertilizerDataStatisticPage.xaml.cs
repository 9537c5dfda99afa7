using AgriIotMaui.Common;
using AgriIotMaui.Pages.Device.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Statistic;

public partial class WaterFertilizerDataStatisticPage : ContentPage
{
    /// <summary>
    /// 灌溉区域数据集
    /// </summary>
    private ObservableCollection<WaterFertilizerRunStatisticModel> _collectStatisticAll { get; set; } = new ObservableCollection<WaterFertilizerRunStatisticModel>();

    /// <summary>
    /// 统计类型, 下标即类型值
    /// </summary>
    private static readonly string[] StatisticTypes = { "阀门统计", "程序统计" };

    public WaterFertilizerDataStatisticPage()
    {
        InitializeComponent();
        lv_statistic.ItemsSource = _collectStatisticAll;
    }

    /// <summary>
    /// 返回
    /// </summary>
    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Navigation.PopAsync();
    }

    /// <summary>
    /// 选择统计类型
    /// </summary>
    private async void drapdownCondition_openPickerEvent(object sender, TappedEventArgs e)
    {
        var choice = await DisplayActionSheet("统计类型", "取消", null, StatisticTypes);
        if (StatisticTypes.Contains(choice))
        {
            lbl_Condition.Text = choice;
        }
    }

    /// <summary>
    /// 查询: 按统计类型和时间范围获取运行统计, 并合计总灌溉量
    /// </summary>
    private async void BtnSave_Clicked(object sender, EventArgs e)
    {
        var statType = Array.IndexOf(StatisticTypes, lbl_Condition.Text);
        if (statType < 0)
        {
            await DisplayAlert("提示", "请选择统计类型", "确定");
            return;
        }
        await WebClient.Instance.PostRequest($"http://{WebApi.EmqServer}/api/waterFertilizer/runStatistic",
            new Dictionary<string, string>() {
                { "statType", statType.ToString() },
                { "startDate", start_day.Date?.ToString("yyyy-MM-dd") },
                { "endDate", end_day.Date?.ToString("yyyy-MM-dd") },
            },
            new Action<string>(async result =>
            {
                var responseBody = JsonConvert.DeserializeObject<WaterFertilizerRunStatisticResult>(result);
                if (responseBody?.success != true)
                {
                    await DisplayAlert("提示", "获取统计数据失败", "确定");
                    return;
                }
                _collectStatisticAll.Clear();
                foreach (var item in responseBody.data ?? new List<WaterFertilizerRunStatisticModel>())
                {
                    _collectStatisticAll.Add(item);
                }
                lbl_Sum.Text = _collectStatisticAll.Sum(x => x.total_dosage).ToString("0.##");
            }),
            new Action<string>(result =>
            {
                DisplayAlert("提示", "获取统计数据失败", "确定");
            })
        );
    }

    /// <summary>
    /// 选中行后取消选中
    /// </summary>
    private void lv_statistic_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        if (lv_statistic.SelectedItem != null)
        {
            lv_statistic.SelectedItem = null;
        }
    }
}
