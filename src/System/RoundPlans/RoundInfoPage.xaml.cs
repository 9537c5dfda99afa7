/*
 * Shows one rotation program's run state and lets the user start, stop or reset it. LoadAsync
 * fetches the plan and rebinds every view. A one-second timer, started after the first load and
 * stopped when the page leaves, redraws the countdown. When the countdown reaches zero, the timer
 * triggers a reload. Each control action reloads on success, and the chosen group is kept across
 * reloads by its Id.
 */
namespace AgriIotMaui.Pages.System.RoundPlans;

/// <summary>
/// 轮灌详情: 程序信息、当前轮数与组、下次运行倒计时；启动/停止、重置；按轮灌组查看阀门。
/// </summary>
public partial class RoundInfoPage : ContentPage
{
    private readonly int programId;
    private readonly IDispatcherTimer timer;
    private RoundPlanModel plan;

    public RoundInfoPage(int programId)
    {
        InitializeComponent();
        this.programId = programId;
        // The timer is created once per page instance and only started and stopped after that, so
        // the Tick handler is attached a single time.
        timer = Dispatcher.CreateTimer();
        timer.Interval = TimeSpan.FromSeconds(1);
        timer.Tick += (s, e) => ShowCountDown();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await LoadAsync();
        timer.Start();
    }

    protected override void OnDisappearing()
    {
        timer.Stop();
        base.OnDisappearing();
    }

    //读取程序与运行状态
    private async Task LoadAsync()
    {
        var response = await App.ApiClient.GetRotateProgramAsync<RoundPlanModel>(programId);
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "请求失败", "OK");
            return;
        }
        // Remembers the selected group's Id before the new plan replaces the list, so the same
        // group can be selected again. If the group is gone, the selection becomes null.
        var selected = (colle_groups.SelectedItem as RoundGroupModel)?.Id;
        plan = response.Result;
        BindingContext = plan;
        lbl_cycleCount.Text = plan.CurrentCycle.ToString();
        // CurrentGroup counts from 1: with 3 groups, 2 shows Groups[1].Name. A value of 0 or
        // anything out of range shows "-".
        lbl_roundIndex.Text = plan.CurrentGroup > 0 && plan.CurrentGroup <= plan.Groups.Count ? plan.Groups[plan.CurrentGroup - 1].Name : "-";
        // The label shows the action a tap would take: 停止 while running, otherwise 启动.
        lbl_status.Text = plan.Running ? "停止" : "启动";
        colle_groups.ItemsSource = plan.Groups;
        colle_groups.SelectedItem = plan.Groups.FirstOrDefault(g => g.Id == selected);
        ShowCountDown();
    }

    //下次运行倒计时；到点后重新读取下次运行时间
    private void ShowCountDown()
    {
        if (plan == null)
            return;
        if (!DateTime.TryParse(plan.NextTime, out var next))
        {
            plan.CountDownTitle = "";
            return;
        }
        var left = next - DateTime.Now;
        // Clearing plan makes every later tick return at once until the reload assigns a new plan,
        // so the reload starts only once. If that reload fails, plan stays null and the countdown
        // stops updating.
        if (left <= TimeSpan.Zero)
        {
            plan = null;
            Dispatcher.Dispatch(async () => await LoadAsync());
            return;
        }
        // Days are written in front and hh covers only 0–23; for example, 1 day 2 h 3 min 4 s
        // shows 1天02:03:04.
        plan.CountDownTitle = (left.Days > 0 ? left.Days + "天" : "") + left.ToString(@"hh\:mm\:ss");
    }

    //返回
    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Navigation.PopAsync();
    }

    //重置
    private async void ResetTapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        await ControlAsync("reset");
    }

    //启动/停止
    private async void Status_Tapped(object sender, TappedEventArgs e)
    {
        if (plan != null)
            await ControlAsync(plan.Running ? "stop" : "start");
    }

    private async Task ControlAsync(string action)
    {
        // The running indicator doubles as a guard, so a second tap made while a request is in
        // flight is ignored.
        if (indicator.IsRunning)
            return;
        indicator.IsRunning = true;
        var response = await App.ApiClient.ControlRotateProgramAsync(programId, action);
        indicator.IsRunning = false;
        if (response.Status != 0)
        {
            await DisplayAlert("提示", response.Msg ?? "请求失败", "OK");
            return;
        }
        await LoadAsync();
    }

    //选择轮灌组: 显示其阀门
    private void Device_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The valves of the first selected group are shown, and no selection clears the list.
        listview_valves.ItemsSource = (e.CurrentSelection.FirstOrDefault() as RoundGroupModel)?.Valves;
    }

    private void LvwOperation_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        listview_valves.SelectedItem = null;
    }

    //阀门详情
    private async void LvwOperation_ItemTapped(object sender, TappedEventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is RoundValveModel valve)
            await DisplayAlert(valve.Name, $"设备: {valve.DeviceNoName}\n状态: {valve.StatusDecs}\n更新时间: {valve.UpdateTime}", "确定");
    }
}
