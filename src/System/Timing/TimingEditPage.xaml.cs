/*
 * Lets the user edit a timing program (its name, cycle days, group, date range, linked points and
 * daily time spans) and saves it to the server with an HTTP PUT. The page binds to the TimingModel
 * it is given, so the XAML bindings, SelectGroup and AddSpan all change that one object, and
 * SaveTiming_Tapped later sends it. Popup overlays (group view, span entry, custom picker) are
 * shown together with the shared bgStack backdrop and hidden in pairs or all at once. AddSpan is
 * static and works on any span list, so it can run without the page.
 */
using AgriIotMaui.Models;
using AgriIotMaui.Pages.Controls.Iot;
using AgriIotMaui.Services;
using CommunityToolkit.Mvvm.Input;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace AgriIotMaui.Pages.System.Timing;
using Device = AgriIotMaui.Pages.Controls.Iot.Device;

public partial class TimingEditPage : ContentPage
{
    private HttpService Service { get; set; }
    private IToastService ToastService { get; set; }
    private TextListViewModel StartTimePickerData { get; set; } = new();
    private TextListViewModel DurationPickerData { get; set; } = new();
    private TimingModel TimingModel { get; set; } = new();
    public TimingEditPage(TimingModel model)
    {
        InitializeComponent();
        Service = ServiceHelper.GetService<HttpService>();
        ToastService = ServiceHelper.GetService<IToastService>();
        TimingModel = model;
        // Binding to the passed-in model means edits on screen land on the same object that the
        // save step reads.
        BindingContext = TimingModel;
    }

    /// <summary>
    /// Returning true marks the hardware back press as handled, so this page can only be left
    /// through the back button handler or a successful save.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, not only the first, so the picker is set up again after
        // returning from a pushed page such as the device popup.
        new_timepicker.InitPickerView();
    }

    private void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        // Clears all five picker values before popping the page.
        new_timepicker.time = [0, 0, 0, 0, 0];
        Navigation.PopAsync();
    }

    [RelayCommand]
    private async Task SelectGroup()
    {
        // The group can only be picked while no points are linked, because the points depend on
        // the group.
        if (TimingModel.Points.Count > 0)
        {
            await ToastService.ShowMessageAsync("由于点位数据不支持更改，当前已经存在点位的情况下无法变更组织，请选择其它定时程序编辑。", TimeSpan.FromSeconds(2));
            return;
        }

        DevicePopupPage page = new DevicePopupPage(DeviceTreeTypeEnum.Both, DeviceTreeMode.SingleSelection);
        
        // The handler is attached before the push so it sees the close. Nothing is copied unless
        // the sender is a Device, so closing without a device leaves the model as it was.
        page.Closed += (s, e) =>
        {
            if (s is Device dev)
            {
                TimingModel.GroupId = dev.GroupId;
                TimingModel.GroupName = dev.GroupName;
                TimingModel.Brand = dev.Brand;
                TimingModel.Model = dev.Model;
            }
        };
        await Navigation.PushAsync(page);
    }

    [RelayCommand]
    private void ShowPopview()
    {  
        bgStack.IsVisible = true;
        groupView.IsVisible = true;
    }

    private void CloseGroupView_Tapped(object sender, TappedEventArgs e)
    {
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
    }

    /// <summary>
    /// 取消时长设置
    /// </summary>
    private void TimeSettingConcel_Clicked(object sender, EventArgs e)
    {
        pop_timelen_view.IsVisible = false;
        bgStack.IsVisible = false;
    }
    /// <summary>
    /// 打开选择时间页面
    /// </summary>
    [RelayCommand]
    private void ShowCustomView()
    {
       
       pop_timelen_view.IsVisible = true;
       bgStack.IsVisible = true;
    
    }
    /// <summary>
    /// 强制设置值获得/失去焦点
    /// </summary>
    private void time_Focused(object sender, FocusEventArgs e)
    {
        time_point.Unfocus();
        time_len.Unfocus();
    }
    /// <summary>
    /// 时长选择
    /// </summary>
    private void TimeSettingConfirm_Clicked(object sender, EventArgs e)
    {
       
        // Missing text in either entry closes nothing and shows no message; the popup just stays
        // open.
        if(time_point.Text==null || time_len.Text == null)
        {
            return;
        }
        // A non-null result is the refusal text; the popup stays open so the values can be
        // corrected.
        var message = AddSpan(TimingModel.Spans, time_point, time_len);
        if (message != null)
        {
            ToastService.ShowMessageAsync(message);
            return;
        }
        pop_timelen_view.IsVisible = false;
        bgStack.IsVisible = false;
        
    }

    /// <summary>
    /// Adds the span that the two entries give (start minute of the day, length in minutes) to spans;
    /// returns the message that refuses it, or null once added.
    /// </summary>
    internal static string AddSpan(IList<TimespanModel> spans, Entry time_point, Entry time_len)
    {
        if(Convert.ToInt32(time_point.Text) > 1440 )
        {
            return "时间参数超出范围";
        }
        if (Convert.ToInt32(time_len.Text) > 1440)
        {
            return "时间参数超出范围";
        }
        // Each value is checked alone and then as a sum. For example, a start of 1400 with a
        // length of 60 gives 1460, which is refused even though both values pass the checks above.
        if ((Convert.ToInt32(time_point.Text) + Convert.ToInt32(time_len.Text)) > 1440)
        {
            return "参数相加超出一天时间;请重新输入开启时刻或开启时长";
        }
        foreach (var item in spans)
        {
            // Reads a stored "HH:MM" start as minutes; for example "08:30" gives 8*60+30 = 510.
            int spanStart = Convert.ToInt32(item.StartTime.Substring(0, 2)) * 60 + Convert.ToInt32(item.StartTime.Substring(3, 2));
            int newEnd = Convert.ToInt32(time_point.Text) + Convert.ToInt32(time_len.Text);
            // A span is rejected when the new start falls within the existing span [start, end], or
            // the existing start falls within the new span [new start, new end].
            if ((Convert.ToInt32(time_point.Text) >= spanStart && Convert.ToInt32(time_point.Text) <= spanStart + Convert.ToInt32(item.Duration))
                ||(spanStart>= Convert.ToInt32(time_point.Text)&& spanStart <= newEnd))
            {
                return "该时段已有程序,编排失败";
            }
        }
        // The adjusted minute is written back as zero-padded "HH:MM"; for example 510 gives
        // "08:30". The length text is stored unchanged.
        int time = TimeSortHelper.TimeSplit(Convert.ToInt32(time_point.Text));
        spans.Add(new TimespanModel
        {
            StartTime = (time / 60).ToString().PadLeft(2, '0') + ":" + (time % 60).ToString().PadLeft(2, '0'),
            Duration = time_len.Text,
        });
        return null;
    }

    private void SlBackground_Tapped(object sender, EventArgs e)
    {
        // A tap on the backdrop hides every overlay at once, whichever one was open.
        customView.IsVisible = false;
        pop_timelen_view.IsVisible = false;
        groupView.IsVisible = false;
        bgStack.IsVisible = false;
    }

    private async void ConfirmButton_Clicked(object sender, EventArgs e)
    {
        customView.IsVisible = false;
        bgStack.IsVisible = false;

        // The first four picker values are the digits of HH:MM. For example [0,8,3,0,…] gives
        // 0*600+8*60+3*10+0 = 510 minutes.
        int timepoin = new_timepicker.time[0] * 600 + new_timepicker.time[1] * 60 + new_timepicker.time[2] * 10 + new_timepicker.time[3];
        int timelen = new_timepicker.time[4];

        // A start minute already in keys is refused, so each start minute is added at most once.
        if (keys.Contains(timepoin))
        {
            await ToastService.ShowMessageAsync("已经存在定时程序");
            return;
        }

        keys.Add(timepoin);

    }

    private async void SaveTiming_Tapped(object sender, EventArgs e)
    {
        // Disabling the button guards against a second save while a request is still running; the
        // finally block turns it back on on every path, including the early validation returns.
        if (btnSave.IsEnabled == false)
        {
            return;
        }
        btnSave.IsEnabled = false;

        try
        {
            // The checks run in order and stop at the first one that fails, so only one message is
            // shown.
            if (string.IsNullOrEmpty(TimingModel.Name))
            {
                ToastService.ShowMessageAsync("请输入名称");
                return;
            }
            if (string.IsNullOrEmpty(TimingModel.Mode))
            {
                ToastService.ShowMessageAsync("请输入周期天数");
                return;
            }
            if (TimingModel.GroupId == 0)
            {
                ToastService.ShowMessageAsync("请选择组织");
                return;
            }
            if (TimingModel.Points.Count == 0)
            {
                ToastService.ShowMessageAsync("请选择关联点位");
                return;
            }
            if (TimingModel.Spans.Count == 0)
            {
                ToastService.ShowMessageAsync("请设置时间段");
                return;
            }

           
            var httpClient = await Service.GetHttpHubClientAsync();

            UpdateTimingDTO updateDto = new UpdateTimingDTO
            {
                Name = TimingModel.Name,
                GroupId = TimingModel.GroupId,
                Brand = TimingModel.Brand,
                Model = TimingModel.Model,
                StartDate = TimingModel.StartDate,
                EndDate = TimingModel.EndDate,
                Span = TimingModel.Spans,
                Points = TimingModel.Points,
                Mode = Convert.ToInt32(TimingModel.Mode),
                ModeUnit = "day"
            };

            var response = await httpClient.PutAsJsonAsync($"/api/ProgTiming/{TimingModel.Id}", updateDto);
            // A non-success HTTP status shows the raw response body as the reason.
            if (!response.IsSuccessStatusCode)
            {
                ToastService.ShowMessageAsync("保存失败:" + await response.Content.ReadAsStringAsync());
                return;
            }

            // A success status can still carry an error: a code other than 0 in the JsonResult
            // body means the save was refused.
            var result = await response.Content.ReadFromJsonAsync<JsonResult<long>>();
            if (result.code != 0)
            {
                ToastService.ShowMessageAsync("保存失败:" + result.message);
                return;
            }

            await ToastService.ShowMessageAsync("保存成功");

            // The page closes only after a fully successful save.
            await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            ToastService.ShowMessageAsync("编辑定时模型失败:" + ex.Message);
        }
        finally
        {
            btnSave.IsEnabled = true;
        }

    }
}
