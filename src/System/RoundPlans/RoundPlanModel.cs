/*
 * Holds one rotation plan as the server returns it, with its groups, each group's valves and the
 * run state. Only CountDownTitle raises a change; the other values change only when a new plan is
 * bound.
 */
using System.ComponentModel;

namespace AgriIotMaui.Pages.System.RoundPlans;

/// <summary>
/// 轮灌详情（服务器上的程序、灌溉组、阀门与运行状态）
/// </summary>
public class RoundPlanModel : INotifyPropertyChanged
{
    private string countDownTitle;

    public int Id { get; set; }
    public string Name { get; set; }
    public string GatewayCode { get; set; }
    public string StartDate { get; set; }
    public string StartTime { get; set; }
    public int MaxV { get; set; }

    /// <summary>循环间隔（分钟）</summary>
    public int Interval { get; set; }
    public int CycleCount { get; set; }

    /// <summary>下次运行时间，无下次运行时为空</summary>
    public string NextTime { get; set; }
    public bool Running { get; set; }

    /// <summary>当前轮数，0 为未运行</summary>
    public int CurrentCycle { get; set; }

    /// <summary>当前组（从 1 起），0 为未运行</summary>
    public int CurrentGroup { get; set; }
    public List<RoundGroupModel> Groups { get; set; } = new();

    /// <summary>距下次运行的倒计时</summary>
    public string CountDownTitle { get => countDownTitle; set { countDownTitle = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CountDownTitle))); } }

    public event PropertyChangedEventHandler PropertyChanged;
}

/// <summary>
/// 轮灌组
/// </summary>
public class RoundGroupModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<RoundValveModel> Valves { get; set; } = new();
}

/// <summary>
/// 阀门
/// </summary>
public class RoundValveModel
{
    public int Id { get; set; }
    public string DeviceNoName { get; set; }
    public string Name { get; set; }

    /// <summary>1 开启, 0 关闭</summary>
    public int Status { get; set; }
    public string UpdateTime { get; set; }
    /// <summary>
    /// Status 1 shows 开启, and any other value, not only 0, shows 关闭.
    /// </summary>
    public string StatusDecs => Status == 1 ? "开启" : "关闭";
    /// <summary>
    /// True only when Status is 1.
    /// </summary>
    public bool Time_icon_visible => Status == 1;
    /// <summary>
    /// Always a zero margin, built anew on each read.
    /// </summary>
    public Thickness LabelMargin => new Thickness(0);
}
