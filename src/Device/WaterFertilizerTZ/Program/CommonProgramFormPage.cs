/*
 * Backs the pages that add or edit a common program by sharing their event handlers and list row
 * templates. A derived page builds its own controls and must call Attach before any handler runs,
 * because every handler reads the model and controls that Attach stores. The handlers change
 * ProgramModel in place: trigger mode, timing mode, start times, control points, recipe and
 * durations. BtnSave_Click checks the model, saves it through ProgramApi, closes the page and asks
 * the program list to reload. Delete_Program_Tapped ends the same way after the program is
 * deleted. The row templates remove items from the model's collections when their 删除 label is
 * tapped.
 */
using AgriIotMaui.DataLogic;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Services;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>
/// What the common-program forms share (AddCommonProgramPage adds one, ProgramCommonInfoPage edits one): their
/// handlers and row templates. Each page builds its own UI and hands its controls over in Attach.
/// </summary>
public abstract class CommonProgramFormPage : ContentPage
{
    /// <summary>
    /// The position of each entry is the TriggerMode value: 0 is 定时启动 and 1 is 联动启动. Attach clamps
    /// to these indexes, and the picker stores the IndexOf of the user's choice.
    /// </summary>
    static readonly string[] TriggerModes = { "定时启动", "联动启动" };

    /// <summary>
    /// DeviceId, ProgramModel, Api and the private controls below are all set by Attach. They stay
    /// null until it runs.
    /// </summary>
    protected string DeviceId;
    protected WaterFerilizerProgramModel ProgramModel;
    protected ProgramApi Api;
    Label _condition, _recipe, _interval;
    Grid _startGrid;
    ListView _points;
    Plugin.Maui.SegmentedControl.SegmentedControl _mode;
    CollectionView _weekDays;

    /// <summary>
    /// The controls are passed in this order: trigger label, start-time grid, point list, segmented
    /// control, weekday list, interval label, recipe label. A derived page must match this order.
    /// </summary>
    protected void Attach(string deviceId, WaterFerilizerProgramModel program, Label condition, Grid startGrid, ListView points,
        Plugin.Maui.SegmentedControl.SegmentedControl mode, CollectionView weekDays, Label interval, Label recipe)
    {
        DeviceId = deviceId;
        ProgramModel = program;
        // The API client is created for the SFJ device type no matter which deviceId is passed.
        Api = new ProgramApi(DeviceType.SFJ.ToString());
        (_condition, _startGrid, _points, _mode, _weekDays, _interval, _recipe) = (condition, startGrid, points, mode, weekDays, interval, recipe);
        // Options are added only when the control has none, so options already in the page's
        // markup are not duplicated.
        if (_mode.Children.Count == 0)
        {
            _mode.Children.Add(new Plugin.Maui.SegmentedControl.SegmentedControlOption { Text = "按星期" });
            _mode.Children.Add(new Plugin.Maui.SegmentedControl.SegmentedControlOption { Text = "按间隔" });
        }
        // PrepareForm runs before the model becomes the BindingContext and before PointItems is
        // handed to the list, so the bindings see the prepared values.
        program.PrepareForm();
        BindingContext = program;
        _points.ItemsSource = program.PointItems;
        // Clamp keeps the array index in range. A TriggerMode of 5 shows 联动启动, and -1 shows 定时启动.
        // Start-grid visibility uses the raw value, so 5 also shows the grid.
        _condition.Text = TriggerModes[Math.Clamp(program.TriggerMode, 0, 1)];
        _startGrid.IsVisible = program.TriggerMode > 0;
        // When the recipe is empty, the label keeps whatever text the page gave it.
        if (!string.IsNullOrEmpty(program.Recipe)) _recipe.Text = program.Recipe;
        ShowTimingMode();
    }

    /// <summary>
    /// TimingModeIndex 0 shows the weekday list and 1 shows the interval label. Any other value
    /// hides both. With IntervalDays 3 the label reads "每3天".
    /// </summary>
    void ShowTimingMode()
    {
        _weekDays.IsVisible = ProgramModel.TimingModeIndex == 0;
        _interval.IsVisible = ProgramModel.TimingModeIndex == 1;
        _interval.Text = $"每{ProgramModel.IntervalDays}天";
    }

    protected async void IbtnBack_Click(object sender, EventArgs e) => await Navigation.PopAsync();

    /// <summary>
    /// Cancelling returns text that is not in TriggerModes. IndexOf then gives -1, and nothing
    /// changes.
    /// </summary>
    protected async void drapdownCondition_openPickerEvent(object sender, EventArgs e)
    {
        var choice = await DisplayActionSheet("开启条件", "取消", null, TriggerModes);
        var index = Array.IndexOf(TriggerModes, choice);
        if (index < 0) return;
        ProgramModel.TriggerMode = index;
        _condition.Text = choice;
        _startGrid.IsVisible = index > 0;
    }

    protected async void Handle_ValueChanged(object sender, Plugin.Maui.SegmentedControl.ValueChangedEventArgs e)
    {
        // The mode is stored before the prompt. Cancelling or typing 0 or a non-number keeps the
        // old IntervalDays, but the mode stays 1.
        ProgramModel.TimingModeIndex = e.NewValue;
        if (e.NewValue == 1)
        {
            // The prompt never starts below 1. An IntervalDays of 0 is offered as "1".
            var days = await DisplayPromptAsync("间隔天数", "每隔几天开启一次", initialValue: Math.Max(ProgramModel.IntervalDays, 1).ToString(), keyboard: Keyboard.Numeric);
            if (int.TryParse(days, out var n) && n > 0) ProgramModel.IntervalDays = n;
        }
        ShowTimingMode();
    }

    protected async void dropdownControl_openTimeEvent(object sender, EventArgs e)
    {
        var text = await DisplayPromptAsync("设置时间", "格式为00:00", initialValue: "06:00");
        if (string.IsNullOrWhiteSpace(text)) return;
        // "h\:mm" accepts one- or two-digit hours with two-digit minutes, such as "6:05" or
        // "06:05". Text that does not parse, or a time of 24 hours or more, gets the alert.
        if (!TimeSpan.TryParseExact(text.Trim(), @"h\:mm", null, out var time) || time.TotalHours >= 24)
        {
            await DisplayAlert("输入的时间格式错误", "正确的格式", "OK");
            return;
        }
        // Times are compared in the normalized "hh\:mm" form, so "6:05" and "06:05" count as the
        // same. A repeated time is ignored without a message.
        if (ProgramModel.Items.Any(i => i.Time == time.ToString(@"hh\:mm"))) return;
        ProgramModel.Items.Add(new ProgramTimeItem { Time = time.ToString(@"hh\:mm") });
    }

    protected async void AddPoint_Click(object sender, EventArgs e)
    {
        // A null response or null Result becomes an empty list, so the sheet shows no points.
        // names is built from points in the same order, so an index in one matches the other.
        var points = (await App.ApiClient.GetIotControlPointsAsync(null))?.Result ?? new();
        var names = points.Select(p => $"{p.DeviceName}-{p.Name}").ToArray();
        var choice = await DisplayActionSheet("选择控制点", "取消", null, names);
        // If two points share a display name, IndexOf returns the first of them.
        var index = Array.IndexOf(names, choice);
        // A point already in PointItems, matched by PointId, is not added twice. A new point
        // starts at 10 minutes.
        if (index < 0 || ProgramModel.PointItems.Any(p => p.PointId == points[index].Id)) return;
        ProgramModel.PointItems.Add(new ProgramPointItem { PointId = points[index].Id, DeviceName = points[index].DeviceName, PointName = points[index].Name, Duration = 10 });
    }

    protected async void drapdownPeiFang_openPickerEvent(object sender, EventArgs e)
    {
        var names = (await Api.GetRecipesAsync(DeviceId)).Select(r => r.Name).ToArray();
        var choice = await DisplayActionSheet("关联配方", "取消", null, names);
        // Only a name from the fetched list is accepted, so cancelling leaves the recipe
        // unchanged.
        if (!names.Contains(choice)) return;
        ProgramModel.Recipe = choice;
        _recipe.Text = choice;
    }

    protected async void TimeLen_Set_Tapped(object sender, EventArgs e)
    {
        if (ProgramModel.PointItems.Count == 0)
        {
            await DisplayAlert("提示", "请先添加关联测点", "确定");
            return;
        }
        // One value is applied to every point. The prompt starts from the first point's duration.
        var text = await DisplayPromptAsync("运行时长设置", "每个测点的运行时长(分钟)", initialValue: ProgramModel.PointItems[0].Duration.ToString(), keyboard: Keyboard.Numeric);
        if (!int.TryParse(text, out var minutes) || minutes <= 0) return;
        foreach (var point in ProgramModel.PointItems) point.Duration = minutes;
        // The list is unbound and rebound so that its rows redraw with the new durations.
        _points.ItemsSource = null;
        _points.ItemsSource = ProgramModel.PointItems;
    }

    protected async void BtnSave_Click(object sender, EventArgs e)
    {
        // The name is checked first, then at least one point is required. TakeForm runs only after
        // both checks pass.
        if (string.IsNullOrWhiteSpace(ProgramModel.Name))
        {
            await DisplayAlert("提示", "请输入程序的名称!", "确定");
            return;
        }
        if (ProgramModel.PointItems.Count == 0)
        {
            await DisplayAlert("提示", "请添加关联测点!", "确定");
            return;
        }
        ProgramModel.TakeForm();
        // The device id and the common-program type are set after TakeForm and just before the
        // save.
        ProgramModel.DeviceId = DeviceId;
        ProgramModel.ProgramType = (int)AgriIotMaui.Common.WaterFertilizerIns.ProgramType.CommonProgram;
        var error = await Api.SaveProgramAsync(ProgramModel);
        // A null error means the save succeeded. Any other value is shown, and the page stays
        // open.
        if (error != null)
        {
            await DisplayAlert("提示", error, "确定");
            return;
        }
        // The page is closed before the notification, so the reloaded program list is what the
        // user sees.
        await Navigation.PopAsync();
        await DataUpdateCenter.NotifyAsync(DeviceId, DeviceType.SFJ, DeviceDataUpdateType.DEVICE_PROGRAM_LIST);
    }

    protected async void Delete_Program_Tapped(object sender, EventArgs e)
    {
        if (!await DisplayAlert("提示", $"是否删除程序:{ProgramModel.Name}", "删除", "取消")) return;
        // A false result shows 删除失败 and keeps the page open.
        if (!await Api.DeleteProgramAsync(ProgramModel.Id))
        {
            await DisplayAlert("提示", "删除失败", "确定");
            return;
        }
        await Navigation.PopAsync();
        await DataUpdateCenter.NotifyAsync(DeviceId, DeviceType.SFJ, DeviceDataUpdateType.DEVICE_PROGRAM_LIST);
    }

    /// <summary>
    /// Both popup templates return an empty view.
    /// </summary>
    protected object LoadBasePopupTemplate() => new ContentView();

    protected object LoadDevicePointPopupTemplate() => new ContentView();

    protected object LoadPointItemTemplate()
    {
        // The row has two equal columns and a 50-unit column for 删除. The duration label shares
        // column 1 with the point name and sits at the bottom.
        var grid = new Grid { Padding = new Thickness(10, 0, 15, 0), ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(50)) } };
        var device = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
        device.SetBinding(Label.TextProperty, nameof(ProgramPointItem.DeviceName));
        var point = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };
        point.SetBinding(Label.TextProperty, nameof(ProgramPointItem.PointName));
        var duration = new Label { FontSize = 12, TextColor = Colors.Gray, VerticalOptions = LayoutOptions.End };
        duration.SetBinding(Label.TextProperty, nameof(ProgramPointItem.StrDuration));
        var remove = new Label { Text = "删除", TextColor = Colors.Red, FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
        var tap = new TapGestureRecognizer();
        // The tapped label inherits the row's item as its BindingContext, and that item is removed
        // from PointItems.
        tap.Tapped += (s, e) => ProgramModel.PointItems.Remove((ProgramPointItem)((BindableObject)s).BindingContext);
        remove.GestureRecognizers.Add(tap);
        grid.Add(device, 0, 0);
        grid.Add(point, 1, 0);
        grid.Add(duration, 1, 0);
        grid.Add(remove, 2, 0);
        return new ViewCell { View = grid };
    }

    protected object LoadWeekDayItemTemplate()
    {
        var check = new CheckBox { Color = Color.FromArgb("#32AC38") };
        // IsChecked binds two-way by default, so ticking a day writes WeekDayModel.IsChecked.
        check.SetBinding(CheckBox.IsCheckedProperty, nameof(WeekDayModel.IsChecked));
        var name = new Label { FontSize = 13, VerticalOptions = LayoutOptions.Center };
        name.SetBinding(Label.TextProperty, nameof(WeekDayModel.Name));
        return new HorizontalStackLayout { Children = { check, name } };
    }

    protected object LoadTimeItemTemplate()
    {
        var time = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
        time.SetBinding(Label.TextProperty, nameof(ProgramTimeItem.Time));
        var remove = new Label { Text = "删除", TextColor = Colors.Red, FontSize = 14, VerticalOptions = LayoutOptions.Center };
        var tap = new TapGestureRecognizer();
        // Removes the row's time from Items, using the BindingContext the tapped label inherits
        // from its row.
        tap.Tapped += (s, e) => ProgramModel.Items.Remove((ProgramTimeItem)((BindableObject)s).BindingContext);
        remove.GestureRecognizers.Add(tap);
        return new Grid { Padding = new Thickness(20, 5), Children = { time, remove } };
    }
}
