/*
 * Edits one rotation program, taken from a DeviceProgramControl. Its points and groups are copied
 * into observable lists that the page edits. Save copies the form and those lists back into the
 * program and sends it through ProgramApi. Points are chosen from the machine's control-point
 * pool, and groups are built from prompts. Tapping a row stores it in _selected and opens a popup
 * menu, and the menu handler then acts on that stored row. Deleting the program also removes the
 * details pages beneath, so the user returns to the program list.
 */
using System.Collections.ObjectModel;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;
using AgriIotMaui.Views;
using CommunityToolkit.Maui.Views;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>Edits a rotation program (fields, points, groups) and saves it, or deletes it.</summary>
public partial class ProgramRoundInfoEditPage
{
    /// <summary>
    /// This text is shown when there is no recipe. Save turns it back into an empty recipe.
    /// </summary>
    const string NoRecipe = "未选择配方(定时)";
    static readonly string[] TriggerModes = { "定时启动", "联动启动" };

    readonly WaterFertilizerProgramInfo _program;
    readonly ProgramApi _api = new ProgramApi(DeviceType.SFJ.ToString());
    /// <summary>
    /// Working copies of the program's points and groups. Save writes them back only after all
    /// checks pass.
    /// </summary>
    readonly ObservableCollection<PointOperationStatus> _points;
    readonly ObservableCollection<BackwardEquipmentAction> _groups;
    /// <summary>The point or group row whose menu (开启管理 / 删除) is open.</summary>
    object _selected;

    public ProgramRoundInfoEditPage(DeviceProgramControl control)
    {
        InitializeComponent();
        _program = control.Program;
        BindingContext = _program;
        lbl_Peifang.Text = string.IsNullOrEmpty(_program.Recipe) ? NoRecipe : _program.Recipe;
        lbl_Condition.Text = _program.StrTriggerModel;
        // A null RoundPoints or Groups starts as an empty list.
        lvwPoint.ItemsSource = _points = new ObservableCollection<PointOperationStatus>(_program.RoundPoints ?? new());
        lvwDevices.ItemsSource = _groups = new ObservableCollection<BackwardEquipmentAction>(_program.Groups ?? new());
    }

    async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    async void BtnSave_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(entry_name.Text))
        {
            await DisplayAlert("提示", "请输入程序的名称!", "确定");
            return;
        }
        // The cycle count must be a positive integer: "5" passes and "0" fails. The interval may
        // be 0 but not negative. At least one point is required.
        if (!int.TryParse(entry_cycle.Text, out var cycles) || cycles <= 0)
        {
            await DisplayAlert("提示", "请输入最大循环次数,如首尾阀循环启动5圈,这里输入5", "确定");
            return;
        }
        if (!int.TryParse(lbl_interval.Text, out var interval) || interval < 0)
        {
            await DisplayAlert("提示", "请输入循环间隔(分钟)", "确定");
            return;
        }
        if (_points.Count == 0)
        {
            await DisplayAlert("提示", "请添加关联测点!", "确定");
            return;
        }
        _program.Name = entry_name.Text.Trim();
        // The start date is stored as yyyy-MM-dd.
        _program.StartDate = $"{dpStartDate.Date:yyyy-MM-dd}";
        _program.StrStartTime = drapdownTime.Text;
        _program.CycleCount = cycles.ToString();
        _program.CycleInterval = interval.ToString();
        _program.MaxV = entry_maxv.Text;
        _program.StartValue = entry_open.Text;
        _program.Recipe = lbl_Peifang.Text == NoRecipe ? "" : lbl_Peifang.Text;
        _program.RoundPoints = _points.ToList();
        // PointMarks is rebuilt from the same points, so both lists agree.
        _program.PointMarks = _points.Select(p => new ProgramDPointReqModel { PointMark = p.PointMark }).ToList();
        _program.Groups = _groups.ToList();
        // A null error means the save succeeded.
        var error = await _api.SaveProgramAsync(_program);
        if (error != null)
        {
            await DisplayAlert("提示", error, "确定");
            return;
        }
        await DisplayAlert("提示", "保存成功", "确定");
        await Navigation.PopAsync();
    }

    async void dropdownControl_openTimeEvent(object sender, TappedEventArgs e)
    {
        var text = await DisplayPromptAsync("设置时间", "格式为00:00", initialValue: drapdownTime.Text);
        if (string.IsNullOrWhiteSpace(text)) return;
        // Accepts "6:05" or "06:05" and stores "06:05". Text that does not parse keeps the old
        // time and shows an alert.
        if (!TimeSpan.TryParseExact(text.Trim(), @"h\:mm", null, out var time) || time.TotalHours >= 24)
        {
            await DisplayAlert("输入的时间格式错误", "正确的格式为00:00", "OK");
            return;
        }
        drapdownTime.Text = time.ToString(@"hh\:mm");
    }

    async void drapdownPeiFang_openPickerEvent(object sender, TappedEventArgs e)
    {
        var user = MauiProgram.userInfos;
        // The user's orgId and userId go in as the secret id and open id, with "1" as the plan id.
        var recipes = new FunctionWater20ProgramPlanCheckRelationPage(_program.DeviceId, "1", user.orgId, user.userId, user.token);
        // Only the label changes here. Save copies it into the program's Recipe.
        recipes.SetData(text => lbl_Peifang.Text = text);
        await Navigation.PushAsync(recipes);
    }

    async void drapdownCondition_openPickerEvent(object sender, TappedEventArgs e)
    {
        // Cancelling yields -1, and nothing changes.
        var index = Array.IndexOf(TriggerModes, await DisplayActionSheet("开启条件", "取消", null, TriggerModes));
        if (index < 0) return;
        _program.TriggerMode = index;
        lbl_Condition.Text = TriggerModes[index];
    }

    /// <summary>Adds one of the machine's control points.</summary>
    async void AddPoint_Click(object sender, EventArgs e)
    {
        var user = MauiProgram.userInfos;
        // The request has no GroupNo set, so it asks for group 0's pool.
        var response = await NetworkUtils.SendMsmqAysnc<RoundPointRequestModel, List<RoundProgramDPointCustomModel>>("Dalrirel/GetCtrlpointPoolCmd",
            new RoundPointRequestModel(_program.DeviceId), user.orgId, user.userId, user.token);
        if (response?.StatusCode != 200)
        {
            await DisplayAlert("提示", "请求失败", "确定");
            return;
        }
        // Points already in the program are left out. With pool A, B, C and B already added, the
        // sheet offers A and C.
        var pool = response.Data.Where(p => _points.All(q => q.PointMark != p.PointMark)).ToList();
        // If two points share a name, the first one is chosen.
        var index = pool.Select(p => p.Name).ToList().IndexOf(await DisplayActionSheet("选择控制点", "取消", null, pool.Select(p => p.Name).ToArray()));
        if (index < 0) return;
        // tXDI is filled with the point mark.
        _points.Add(new PointOperationStatus { PointMark = pool[index].PointMark, PointName = pool[index].Name, tXDI = pool[index].PointMark });
    }

    /// <summary>Adds a group: its name, how long it opens and at what pressure; its valves are those of the program's first point's device.</summary>
    async void AddOperation_Click(object sender, EventArgs e)
    {
        var name = await DisplayPromptAsync("添加分组", "分组名称");
        if (string.IsNullOrWhiteSpace(name)) return;
        // The device comes from the first point. With no points, the serial number and event name
        // are null, and no config is found.
        var group = new BackwardEquipmentAction { GroupName = name.Trim(), EquipmentSn = _points.FirstOrDefault()?.DeviceSn, EventName = _points.FirstOrDefault()?.EventName, Volume = "0" };
        var config = DevicesConfig.DeviceConfigInfos.FirstOrDefault(c => c.SerialNumber == group.EquipmentSn);
        (group.BackwardValve, group.FertBackwardValve) = (config?.HostsBackwardValve, config?.FertBackwardValve);
        // The group is added only when both of its prompts are answered validly.
        if (await SetGroupAsync(group)) _groups.Add(group);
    }

    /// <summary>Asks a group's open time and pressure; false when either is cancelled or not a number.</summary>
    async Task<bool> SetGroupAsync(BackwardEquipmentAction group)
    {
        var seconds = await DisplayPromptAsync(group.GroupName, "开启时长(秒)", initialValue: group.TimeGroupSecond.ToString(), keyboard: Keyboard.Numeric);
        // Open time must be a positive whole number of seconds.
        if (!int.TryParse(seconds, out var time) || time <= 0) return false;
        var mpa = await DisplayPromptAsync(group.GroupName, "压力(MPa)", initialValue: group.AddMpa ?? "0", keyboard: Keyboard.Numeric);
        if (!double.TryParse(mpa, out _)) return false;
        (group.TimeGroupSecond, group.AddMpa) = (time, mpa.Trim());
        return true;
    }

    /// <summary>A point or group row opens its menu.</summary>
    void LvwOperation_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        var list = (CollectionView)sender;
        if (list.SelectedItem == null) return;
        _selected = list.SelectedItem;
        // Clearing the selection lets the same row be tapped again to reopen the menu. The
        // SelectionChanged this raises has a null SelectedItem, so it returns at the check above.
        list.SelectedItem = null;
        this.ShowPopup((MBPopupPage)((DataTemplate)Resources["BasePopupTemplate"]).CreateContent());
    }

    /// <summary>The row menu: 开启管理 (Tag 0) sets a group's open time and pressure, 删除 (Tag 4) removes the row.</summary>
    async void DropdownControl_Clicked(object sender, EventArgs e)
    {
        var button = (MenuButton)sender;
        // Walks up from the button to close the popup that contains it.
        for (Element element = button; element != null; element = element.Parent)
            if (element is MBPopupPage popup) popup.Close();
        // Tag "4" removes the row from whichever list holds it. Tag "0" only edits groups, so it
        // does nothing for a point.
        if (button.Tag == "4")
        {
            if (_selected is PointOperationStatus point) _points.Remove(point);
            if (_selected is BackwardEquipmentAction removed) _groups.Remove(removed);
        }
        else if (button.Tag == "0" && _selected is BackwardEquipmentAction group && await SetGroupAsync(group))
        {
            // Replacing the group with itself raises a change on the collection, so its row
            // redraws with the new time and pressure.
            _groups[_groups.IndexOf(group)] = group;
        }
    }

    async void Delete_Program_Tapped(object sender, TappedEventArgs e)
    {
        if (!await DisplayAlert("提示", $"是否删除程序:{_program.Name}", "删除", "取消")) return;
        if (!await _api.DeleteProgramAsync(_program.Id))
        {
            await DisplayAlert("提示", "删除失败", "确定");
            return;
        }
        // The program's details page below is gone with it: back to the program list.
        foreach (var page in Navigation.NavigationStack.OfType<ProgramRoundInfoPage>().ToList()) Navigation.RemovePage(page);
        await Navigation.PopAsync();
    }
}
