using AgriIotMaui.Api.Models;
using AgriIotMaui.Bean;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Service.Http;
using AgriIotMaui.Models.Service.Websocket.Types;
using AgriIotMaui.Pages.Home.Basic;
using AgriIotMaui.Utils;
using AgriIotMaui.Views;

namespace AgriIotMaui.Pages.Device.DeviceInfo;

/// <summary>
/// An insecticidal lamp: its points (a writable one takes a value through the popup), its readings, the commands
/// 开启/关闭/停止 sent with the time window of its pickers, and that window as the server holds it.
/// </summary>
public partial class KillLampInfoPage
{
    Label lblTitle;
    StackLayout Stack_Layout;
    ListView lvwPoints;
    CollectionView CvwPoints;
    StackLayout bgStack;
    BoxView groupView;
    StackLayout pop_view;
    CustomEntry Entry_Number;
    Button Entry_Confirm;
    Button Entry_Cancel;

    readonly BaseDevice device;
    IotDevicePoint selected;

    public KillLampInfoPage(BaseDevice device)
    {
        this.device = device;
        InitializeComponent();
        lblTitle.Text = device.name;
        Title = device.name;
        Load();
    }

    /// <summary>The device's points and readings, the command tile, and the time window from its data tree.</summary>
    private async void Load()
    {
        var res = await App.ApiClient.GetPointAsync(device.name);
        var tree = await new HttpService().GetDataTreeAsync(device.sn);
        if (res.Status != 0 || tree == null)
        {
            ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
            return;
        }
        var points = res.Result.Where(p => p.DeviceId == device.id).ToList();
        lvwPoints.ItemsSource = points;
        var tiles = points.Select(p => new KillLampModel { Id = p.Id, Name = p.Name, FullValue = p.Value + p.Unit }).ToList();
        tiles.Add(new KillLampModel { Name = "命令", DataType = 1 });
        string Window(string name) => tree.Props.FirstOrDefault(p => p.Name == name)?.Attributes.GetValueOrDefault("Value") ?? "00:00";
        var start = Window("开始时间").Split(':');
        var stop = Window("停止时间").Split(':');
        tiles.Add(new KillLampModel { Name = "时间", DataType = 2, StartHH = start[0], StartMM = start[1], StopHH = stop[0], StopMM = stop[1] });
        CvwPoints.ItemsSource = tiles;
    }

    private async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    private void IbtnMore_Click(object sender, TappedEventArgs e)
        => new NormalFunction().ShowMenu(this, "节点操作", "请选择你要进行的操作:", "刷新数据", "返 回", ok => { if (ok) Load(); });

    /// <summary>A writable point opens the value popup; the others only show.</summary>
    private void LvwPoints_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is not IotDevicePoint point) return;
        lvwPoints.SelectedItem = null;
        if (point.RwMode != 1) return;
        selected = point;
        Entry_Number.Text = "";
        Entry_Number.Placeholder = $"{point.Min}~{point.Max}{point.Unit}";
        bgStack.IsVisible = groupView.IsVisible = pop_view.IsVisible = true;
    }

    /// <summary>开启/关闭/停止: the command goes with the time window of the pickers; the page then shows the lamp as the server holds it.</summary>
    private async void BButton_Click(object sender, EventArgs e)
    {
        var window = ((IEnumerable<KillLampModel>)CvwPoints.ItemsSource).First(t => t.DataType == 2);
        var res = await App.ApiClient.SendDeviceCommandAsync(CommandType.KillLampControl, new
        {
            DeviceCode = device.sn,
            Command = ((Button)sender).Text,
            StartTime = $"{window.StartHH}:{window.StartMM}",
            StopTime = $"{window.StopHH}:{window.StopMM}",
        });
        ToastUtil.Message(res.Status == 0 ? "命令已发送" : string.IsNullOrEmpty(res.Msg) ? "命令发送失败" : res.Msg);
        if (res.Status == 0) Load();
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        if (sender == Entry_Confirm)
        {
            var res = await App.ApiClient.SetPointValueAsync(selected.Id, Entry_Number.Text);
            if (res.Status != 0)
            {
                ToastUtil.Message(res.Status == -2 ? "登录超时，请重新登录" : "设置失败");
                return;
            }
            ToastUtil.Message("设置成功");
            Load();
        }
        SlBackground_Tapped(sender, null);
    }

    private void SlBackground_Tapped(object sender, TappedEventArgs e)
        => bgStack.IsVisible = groupView.IsVisible = pop_view.IsVisible = false;
}
