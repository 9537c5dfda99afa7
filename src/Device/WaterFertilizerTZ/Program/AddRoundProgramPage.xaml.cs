/*
 * Builds and sends a rotation irrigation program for one device group. The constructor fills
 * default field values, keeps the device number and credentials, and starts a one-shot timer. When
 * the timer fires, the group's control points are fetched on the main thread into roundPointList
 * and the list view. Saving checks the inputs according to whether grig_start_stop is visible,
 * then builds a ProgramReqModel from the fields and the fetched points. If a recipe is chosen it
 * sends the recipe binding command first, then the program command. Other handlers prompt for the
 * start time and push pages that choose points or a recipe.
 */
using System.Text.RegularExpressions;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class AddRoundProgramPage : ContentPage
{
    /// <summary>
    /// Plan parameter id, sent in the recipe binding command and passed to the recipe selection
    /// page.
    /// </summary>
    public string WritePlanId = "1";
    public string DeviceNo;
    public string SecretId;//授权码
    public string SecretOpenId;//用户唯一标识
    public string RequestToken;
    public int GroupNo;

    private global::System.Timers.Timer timer;//定时器
    /// <summary>
    /// Stays null until the point fetch returns, so saving before then sends no points.
    /// </summary>
    public List<RoundProgramDPointCustomModel> roundPointList;

    public AddRoundProgramPage(string DeviceNo,string SecretId, string SecretOpenId, string RequestToken, int GroupNo)
    {
        InitializeComponent();
        Shell.SetNavBarIsVisible(this, false);

        NavigationPage.SetHasBackButton(this, false);

        this.entry_name.Text = $"程序A";
        //设置日期格式
        this.dpStartDate.Format = "yyyy-MM-dd";
        this.dpStartDate.Date = DateTime.Now;
        //设置开启时间
        this.drapdownTime.Text = "00:00";
        //设置配方
        lbl_PeiFang.Text = " ";


        this.lbl_interval.Text = "";
        this.entry_cycle.Text = "1";
        this.entry_maxv.Text = "";

        //开启条件
        this.lbl_Condition.Text = "开始时间";
        grig_start_stop.IsVisible = true;
        // This field is read as IntervalMinute in both modes. Timed mode treats it as minutes
        // between openings. The other mode's alert calls it the start sensor value.
        entry_open.Text = "20";

        this.DeviceNo = DeviceNo;
        this.SecretId = SecretId;
        this.SecretOpenId = SecretOpenId;
        this.RequestToken = RequestToken;
        this.GroupNo = GroupNo;

        //获取该分组下的点位
        timer = new global::System.Timers.Timer();

        // The timer fires once, a second after the page shows (OnAppearing starts it again), so the
        // points are fetched once each time the page appears.
        timer.Elapsed += Timer_Elapsed;
        timer.Interval = 1000; //1秒
        // With AutoReset false, the timer raises Elapsed only once per Start call.
        timer.AutoReset = false;
        timer.Start();
    }

    //存储数据
    private async void BtnSave_Click(object sender, EventArgs e)
    {
        // IsNullOrEmpty lets a name made only of spaces pass.
        if (string.IsNullOrEmpty(this.entry_name.Text))
        {
            await DisplayAlert("提示", "请输入程序的名称!", "Cancel");
            return;
        }

        // The label starts as a single space, so this whitespace check catches the case where no
        // recipe has been picked yet.
        if (string.IsNullOrWhiteSpace(this.lbl_PeiFang.Text))
        {
            await DisplayAlert("提示", "请选择关联到的配方!(请确认配方是否订阅到该设备)", "Cancel");
            return;
        }

        // In timed mode the interval must parse to a number above 0.
        if (this.grig_start_stop.IsVisible)
        {
            if (!int.TryParse(entry_open.Text, out var interval) || interval <= 0)
            {
                await DisplayAlert("提示", "开启的间隔时间必须大于0分钟!", "Cancel");
                return;
            }
        }
        else if (!this.grig_start_stop.IsVisible)
        {
            if (string.IsNullOrEmpty(this.entry_open.Text))
            {
                await DisplayAlert("提示", "起始值传感器不能为空!", "Cancel");
                return;
            }
            if (string.IsNullOrEmpty(this.entry_maxv.Text))
            {
                await DisplayAlert("提示", "请输入循环最大阀数,如最多启动5个阀,则这里输入5", "Cancel");
                return;
            }

            // Together with the next check, this accepts only 1 to 8 valves, so "5" passes while
            // "0" and "9" are rejected.
            if (Convert.ToInt32(entry_maxv.Text) <= 0)
            {
                await DisplayAlert("提示", "请输入循环最大阀数,如最多启动5个阀,则这里输入5", "Cancel");
                return;
            }
            if (Convert.ToInt32(entry_maxv.Text) > 8)
            {
                await DisplayAlert("提示", "请输入循环最大阀数,如最多启动5个阀.这里数字不大于8", "Cancel");
                return;
            }
        }


        if (string.IsNullOrEmpty(this.entry_cycle.Text))
        {
            await DisplayAlert("提示", "请输入最大循环次数,如首尾阀循环启动5圈,这里输入5", "Cancel");
            return;
        }


        ProgramReqModel item = new ProgramReqModel();
       
        item.DeviceNo = this.DeviceNo;
        item.StartDate = this.dpStartDate.Date;
        // The HH:mm text is converted by ConvertToSeconds and narrowed to int.
        item.StartTimeInt = (int)ConvertToSeconds(this.drapdownTime.Text);
        item.LoopNumber = Convert.ToInt32(this.entry_cycle.Text);
        item.ScheduleStatus = 0;
        item.ConditionsType = this.lbl_Condition.Text;
        item.ConditionsValue = 0;
        item.IntervalMinute = Convert.ToInt32(entry_open.Text);
        item.DropType = this.grig_start_stop.IsVisible ? 0 :1;//1为首尾轮灌;0为定时轮灌
        // Timed mode sends no valve limit (null). Head-to-tail mode sends the parsed 1–8 value.
        item.MaxValveNumber = this.grig_start_stop.IsVisible ? null : Convert.ToInt32(this.entry_maxv.Text);
        item.NeedWaterPlanId = 0;
        item.NeedWaterPlanName = "";

        item.PointModels = new List<ProgramDPointReqModel>();
        // A null list is treated as empty. Points marked "M3" are left out; each other point is
        // sent by its mark alone.
        foreach (var point in roundPointList ?? new List<RoundProgramDPointCustomModel>())
        {
            if(point.PointMark =="M3")
                continue;

            item.PointModels.Add(new ProgramDPointReqModel { PointMark = point.PointMark });
        }

        item.ProgramName = this.entry_name.Text;

        item.WateringPlanName = this.lbl_PeiFang.Text;
        // When the label shows this text, the binding command is skipped and only the program is
        // sent.
        if (this.lbl_PeiFang.Text != "未选择配方(定时)")
        {
            ConfigPlanRelationModel model = new ConfigPlanRelationModel() { DeviceNo = this.DeviceNo, WritePlanParaId = this.WritePlanId, PlanName = this.lbl_PeiFang.Text };

            var relationResponse = await NetworkUtils.SendMsmqAsync<ConfigPlanRelationModel>("Dalrirel/AddOne2WaterFertilizerConfigPlanRelationCmd", model, this.SecretOpenId, this.RequestToken);
            if (relationResponse == null || relationResponse.StatusCode != 200)
            {
                await DisplayAlert("提示", relationResponse?.Message ?? "请求失败", "Cancel");
                return;
            }
        }

        // The recipe binding is awaited first, so it is sent before the program command, and a
        // failed binding stops the save.
        var response = await NetworkUtils.SendMsmqAsync<ProgramReqModel>("Dalrirel/AddRoundProgramCmd",item, this.SecretOpenId, this.RequestToken);
        if (response == null)
        {
            await DisplayAlert("提示", "请求失败!", "Cancel");
            return;
        }

        if (response.StatusCode != 200)
        {
            await DisplayAlert("提示", response.Message?? "请求失败", "Cancel");
            return;
        }

        // On success the server message is shown and the page stays open.
        await DisplayAlert("提示", response.Message, "OK");

    }

    //取消
    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Shell.Current.Navigation.PopAsync();
    }


    //选择点位
    private async void AddPoint_Click(object sender, EventArgs e)
    {
        FunctionP2020GroupPoolsPage p2020CtrlpointPage = new FunctionP2020GroupPoolsPage(this.DeviceNo, this.SecretId, this.SecretOpenId, this.RequestToken);
        // GroupNo is set after construction, so the pushed page gets the same group this page
        // fetched points for.
        p2020CtrlpointPage.GroupNo = this.GroupNo;
        await Shell.Current.Navigation.PushAsync(p2020CtrlpointPage);
    }

    //开启时间
    private async void dropdownControl_openTimeEvent(object sender, TappedEventArgs e)
    {
        string res = await Shell.Current.DisplayPromptAsync("设置时间", "格式为00:00", initialValue: $"{this.drapdownTime.Text}");
        if (string.IsNullOrWhiteSpace(res))
            return;

        // Hours may be 0–23 and minutes 0–59, with one or two digits each. For example, "7:5" and
        // "23:59" match, but "24:00" and "12:60" do not.
        if (!Regex.IsMatch(res, @"^([01]?\d|2[0-3]):([0-5]?\d)$"))
        {
            await DisplayAlert("输入的时间格式错误", "正确的格式", "OK");
            return;

        }
        this.drapdownTime.Text = res;
    }

    //选择配方
    private async void drapdownPeiFang_openPickerEvent(object sender, TappedEventArgs e)
    {
        var builder = new global::System.Text.StringBuilder();
        builder.Append("m1:加料桶1\n");
        builder.Append("m2:加料桶2\n");
        builder.Append("m3:加料桶3\n");
        builder.Append("m4:加料桶4\n");

        string res = await Shell.Current.DisplayPromptAsync("请输入用水的m标识", builder.ToString()+"m1", keyboard: Keyboard.Text);
        // The selection page reports the chosen recipe through the callback given to SetData,
        // which writes it into lbl_PeiFang. That label is what the save checks and sends as
        // WateringPlanName.
        FunctionWater20ProgramPlanCheckRelationPage funTypeSelectPage = new FunctionWater20ProgramPlanCheckRelationPage(this.DeviceNo, this.WritePlanId,this.SecretId, this.SecretOpenId, this.RequestToken);
        funTypeSelectPage.SetData((text) => { this.lbl_PeiFang.Text = text; });
        await Shell.Current.Navigation.PushAsync(funTypeSelectPage);
    }
    //选择开启条件
    private void drapdownCondition_openPickerEvent(object sender, TappedEventArgs e)
    {

    }

    /// <summary>
    /// Called by the timer a second after the page shows, on a worker thread. The fetch is posted
    /// to the main thread because it sets ItemsSource and may show alerts, and both must run on the
    /// UI thread.
    /// </summary>
    private async void Timer_Elapsed(object sender, global::System.Timers.ElapsedEventArgs e)
    {
        // Dispatch queues the call and returns at once, so this handler finishes without waiting
        // for the fetch.
        Dispatcher.Dispatch(() =>
        {
            //获取控制点位
            GetRoundProgramCtrlpointCmdAysnc();
        });
    }

    //获取轮灌控制点位
    private async void GetRoundProgramCtrlpointCmdAysnc()
    {
        // This request also passes SecretId, which the save commands do not send.
        var response = await NetworkUtils.SendMsmqAysnc<RoundPointRequestModel, List<RoundProgramDPointCustomModel>>("Dalrirel/GetRoundProgramCtrlpointCmd",
            new RoundPointRequestModel(this.DeviceNo), this.SecretId, this.SecretOpenId, this.RequestToken);
        if (response == null)
        {
            await DisplayAlert("提示", "请求失败,token过期或网络问题", "Cancel");
            return;
        }
        else if (response.StatusCode != 200)
        {
            await DisplayAlert("提示", "请求失败", "Cancel");
            return;
        }

        // The field takes the response data even when it is null or empty. The list view is only
        // updated when points exist, so an empty result leaves the previous ItemsSource in place.
        this.roundPointList = response.Data;
        //填充数据
        if (this.roundPointList != null && this.roundPointList.Count > 0)
        {
            this.lvwPoint.ItemsSource = this.roundPointList;
        }
    }
}
