/*
 * Edits one cloud rotation program in place. The page binds to the model it is given, and every
 * prompt and picker writes straight into that same instance. Save checks the entries and sends the
 * whole model to the server, then goes back. Pump linking takes two steps: the yes/no sheet turns
 * linking on or off and clears the pump when off, and ShowLinkPump redraws the pump rows after
 * each change. Group rows are built in code, each with a button that removes its group.
 */
using System.Text.RegularExpressions;

namespace AgriIotMaui.Pages.System.RotateProgram;

/// <summary>
/// 云端轮灌规则编辑页面（数据与事件）。
/// </summary>
public partial class RotateInfoEditPage
{
    private readonly RotateProgramModel program;

    /// <summary>
    /// The model becomes the binding context, so bound views follow any property that raises a
    /// change. ShowLinkPump then sets the pump rows for the LinkPump value the model arrived with.
    /// </summary>
    public RotateInfoEditPage(RotateProgramModel program)
    {
        InitializeComponent();
        this.program = program;
        BindingContext = program;
        ShowLinkPump();
    }

    /// <summary>
    /// 联动水泵为“是”时才显示水泵设备
    /// </summary>
    private void ShowLinkPump()
    {
        lbl_Link.Text = program.LinkPump ? "是" : "否";
        // The pump label, arrow and frame are shown only while linking is on.
        lbl_linkPump.IsVisible = imgArrow_linkPump.IsVisible = linkDevicePoint_Frame.IsVisible = program.LinkPump;
        // An empty or null pump name shows the 请选择 placeholder.
        lbl_LinkDevicePoint.Text = string.IsNullOrEmpty(program.PumpName) ? "请选择" : program.PumpName;
    }

    //返回
    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Navigation.PopAsync();
    }

    //保存
    private async void BtnSave_Click(object sender, EventArgs e)
    {
        // The checks run in this order, and the first one that fails shows an alert and stops, so
        // nothing is sent until every check passes.
        if (string.IsNullOrEmpty(entry_name.Text))
        {
            await DisplayAlert("提示", "请输入程序的名称!", "Cancel");
            return;
        }
        // The max-valve and cycle-count texts must parse as integers above zero; "0", "-3" or any
        // non-number fails.
        if (!int.TryParse(entry_maxv.Text, out var maxv) || maxv <= 0)
        {
            await DisplayAlert("提示", "请输入循环最大阀数,如最多启动5个阀,则这里输入5", "Cancel");
            return;
        }
        if (!int.TryParse(lbl_cycleCount.Text, out var cycle) || cycle <= 0)
        {
            await DisplayAlert("提示", "请输入最大循环次数,如首尾阀循环启动5圈,这里输入5", "Cancel");
            return;
        }
        // A linked pump needs a chosen point, and 0 means none. This is also the value the link
        // picker writes when linking is turned off.
        if (program.LinkPump && program.PumpPointId == 0)
        {
            await DisplayAlert("提示", "请选择水泵设备", "Cancel");
            return;
        }
        if (program.GroupModels.Count == 0)
        {
            await DisplayAlert("提示", "请添加灌溉组", "Cancel");
            return;
        }

        // Status 0 means success. Any other status shows the server message, or 保存失败 when the
        // message is null, and keeps the page open.
        var response = await App.ApiClient.ModifyRotateProgramAsync(program.Id, program);
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "保存失败", "Cancel");
            return;
        }
        await DisplayAlert("提示", "保存成功", "OK");
        await Navigation.PopAsync();
    }

    //开始时间
    private async void dropdownControl_openTimeEvent(object sender, TappedEventArgs e)
    {
        // The prompt starts from the current start time, and empty or cancelled input leaves that
        // time unchanged.
        string res = await DisplayPromptAsync("设置时间", "格式为00:00", initialValue: program.StartTime);
        if (string.IsNullOrWhiteSpace(res))
            return;
        // Accepts hours 0–23 and minutes 0–59, each written with one or two digits.
        if (!Regex.IsMatch(res, @"^([01]?\d|2[0-3]):([0-5]?\d)$"))
        {
            await DisplayAlert("提示", "输入的时间格式错误,正确的格式为00:00", "OK");
            return;
        }
        // Parsing and reformatting pads both parts, so 9:5 is stored as 09:05.
        program.StartTime = TimeSpan.Parse(res).ToString(@"hh\:mm");
    }

    //循环间隔: 小时
    private async void drapIntervaldownHour_openPickerEvent(object sender, TappedEventArgs e)
    {
        // Only the hour part changes. With Interval 135 (2 h 15 min) and 3 entered, Interval
        // becomes 3*60 + 15 = 195. A cancel or invalid entry returns -1 and keeps the old value.
        var hours = await PromptNumberAsync("循环间隔(小时)", program.IntervalHours, 999);
        if (hours >= 0)
            program.Interval = hours * 60 + program.Interval % 60;
    }

    //循环间隔: 分钟
    private async void drapdownIntervalMinutes_openPickerEvent(object sender, TappedEventArgs e)
    {
        // Only the minute part changes. With Interval 195 and 40 entered, Interval becomes 3*60 +
        // 40 = 220.
        var minutes = await PromptNumberAsync("循环间隔(分钟)", program.Interval % 60, 59);
        if (minutes >= 0)
            program.Interval = program.IntervalHours * 60 + minutes;
    }

    /// <summary>
    /// 输入 0 到 max 的整数；取消或输入无效时为 -1
    /// </summary>
    private async Task<int> PromptNumberAsync(string title, int value, int max)
    {
        string res = await DisplayPromptAsync(title, $"请输入0-{max}的整数", initialValue: value.ToString(), keyboard: Keyboard.Numeric);
        if (string.IsNullOrWhiteSpace(res))
            return -1;
        // Input that is out of range or not a number is reported and also returns -1, the same
        // result as a cancel.
        if (!int.TryParse(res, out var number) || number < 0 || number > max)
        {
            await DisplayAlert("提示", $"请输入0-{max}的整数", "OK");
            return -1;
        }
        return number;
    }

    //联动水泵
    private async void drapdownLink_openPickerEvent(object sender, TappedEventArgs e)
    {
        // Cancel or dismissing the sheet returns neither option, so nothing changes.
        var res = await DisplayActionSheet("联动水泵", "取消", null, "是", "否");
        if (res != "是" && res != "否")
            return;
        program.LinkPump = res == "是";
        // Turning linking off clears the pump point and name, so a later save needs no pump.
        if (!program.LinkPump)
        {
            program.PumpPointId = 0;
            program.PumpName = "";
        }
        ShowLinkPump();
    }

    //水泵设备
    private async void drapdownLinkDevicePoint_openPickerEvent(object sender, TappedEventArgs e)
    {
        // The control points are fetched from the server each time the picker opens, using the
        // user's group path.
        var response = await App.ApiClient.GetIotControlPointsAsync(MauiProgram.userInfos.groupPath);
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "请求失败", "OK");
            return;
        }
        var res = await DisplayActionSheet("水泵设备", "取消", null, response.Result.Select(p => $"{p.DeviceName}-{p.Name}").ToArray());
        // The chosen label is matched back to its point. A cancel matches nothing, and when two
        // points share a label the first one wins.
        var point = response.Result.FirstOrDefault(p => $"{p.DeviceName}-{p.Name}" == res);
        if (point == null)
            return;
        program.PumpPointId = point.Id;
        program.PumpName = res;
        ShowLinkPump();
    }

    //添加灌溉组
    private async void AddPoint_Click(object sender, EventArgs e)
    {
        var response = await App.ApiClient.GetRotateGroupsAsync<RotateGroupModel>();
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "请求失败", "OK");
            return;
        }
        // Groups already in the program, compared by Id, are left out so that no group is added
        // twice.
        var groups = response.Result.Where(g => !program.GroupModels.Any(m => m.Id == g.Id)).ToList();
        if (groups.Count == 0)
        {
            await DisplayAlert("提示", "没有可添加的灌溉组", "OK");
            return;
        }
        var res = await DisplayActionSheet("添加灌溉组", "取消", null, groups.Select(g => g.Name).ToArray());
        // Matching is by name, so when names repeat the first group with that name is added.
        var group = groups.FirstOrDefault(g => g.Name == res);
        if (group != null)
            program.GroupModels.Add(group);
    }

    //删除程序
    private async void Remove_Tapped(object sender, TappedEventArgs e)
    {
        if (!await DisplayAlert("提示", "确定删除该程序?", "确定", "取消"))
            return;
        // On success the page pops with no further message. On failure the server message, or
        // 删除失败, is shown and the page stays open.
        var response = await App.ApiClient.DeleteRotateProgramAsync(program.Id);
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "删除失败", "Cancel");
            return;
        }
        await Navigation.PopAsync();
    }

    /// <summary>
    /// 灌溉组列表项: 名称与移除按钮
    /// </summary>
    private object CreateGroupItemTemplate()
    {
        var grid = new Grid
        {
            Padding = new Thickness(20, 0, 10, 0),
            HeightRequest = 45,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(50)) },
        };
        PlaceInGrid(grid, CreateNameLabel(), 0, 0);
        var removeButton = new ImageButton
        {
            Source = ImageSource.FromFile("del_red.png"),
            Scale = 0.6,
            Aspect = Aspect.AspectFit,
            BackgroundColor = Colors.Transparent,
        };
        // Each row's button removes the group bound to that row from the program's
        // ObservableCollection, which raises a collection change.
        removeButton.Clicked += (s, e) => program.GroupModels.Remove((RotateGroupModel)((BindableObject)s).BindingContext);
        PlaceInGrid(grid, removeButton, 0, 1);
        return grid;
    }

    // 测点、条件与弹窗列表项: 显示名称
    private object CreatePointDataTemplate() => CreateNameLabel();

    private object CreateConditionTemplate() => CreateNameLabel();

    private object CreateBasePopupTemplate() => CreateNameLabel();

    private object CreateDevicePointPopupTemplate() => CreateNameLabel();

    private object CreateGroupPopupTemplate() => CreateNameLabel();

    /// <summary>
    /// Binds Text to the item's Name property, which the group rows and every popup row share.
    /// </summary>
    private static Label CreateNameLabel()
    {
        var label = CreateFieldLabel(null);
        label.SetBinding(Label.TextProperty, "Name");
        return label;
    }
}
