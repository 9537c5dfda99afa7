using System.Collections.ObjectModel;
using AgriIotMaui.Bean;
using AgriIotMaui.Modles;
using AgriIotMaui.Services;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Device.DeviceInfo;

/// <summary>The slide valve page's data: the device (its BindingContext), its points from the server and the point being set.</summary>
public partial class SlideValveInfoPage
{
    readonly PointSetService setCom = new();
    readonly List<string> stringDatas = new();
    string values;
    PointModel selecks;

    public bool IsBack { get; set; }

    BaseDevice DeviceOf => BindingContext as BaseDevice;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        lblTitle.Text = DeviceOf?.name;
        if (!IsBack) GetData();
    }

    /// <summary>Loads the device's points into the list; a writable point can be controlled (PointControl 1).</summary>
    private async void GetData()
    {
        var res = await App.ApiClient.GetPointAsync(DeviceOf?.name);
        indicator.IsRunning = false;
        if (res.Status != 0)
        {
            ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
            return;
        }
        lvwPoints.ItemsSource = new ObservableCollection<PointModel>(res.Result.Where(p => p.DeviceId == DeviceOf.id).Select(p => new PointModel
        {
            Id = p.Id,
            PointName = p.Name,
            PropertyValue = p.Value,
            PropertyTime = p.Time,
            ControlStatus = p.ControlStatus,
            PointControl = p.RwMode == 1 ? 1 : 0,
            IsBool = p.PointType == 1,
            PointType = p.PointType,
            Min = p.Min,
            Max = p.Max,
        }));
        lvwPoints.IsVisible = true;
    }

    /// <summary>Reloads the points as the server's database holds them now.</summary>
    private void SynPointData()
    {
        GetData();
        ToastUtil.Message("同步成功");
    }
}
