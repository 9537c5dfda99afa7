/*
 * Holds the cloud rotation program that the edit page binds to and saves. Only StartTime and
 * Interval raise change notifications. The JsonIgnore values are views derived for display and are
 * left out of the request body.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System.RotateProgram;

/// <summary>
/// 云端轮灌程序（编辑页绑定的数据，也是保存时发给服务器的内容）
/// </summary>
public class RotateProgramModel : INotifyPropertyChanged
{
    private string startTime;
    private int interval;

    public int Id { get; set; }
    public string Name { get; set; }
    public string GroupName { get; set; }
    public DateTime StartDate { get; set; }

    /// <summary>开始时间 HH:mm</summary>
    public string StartTime { get => startTime; set { startTime = value; Changed(nameof(StrStartTime)); } }

    [JsonIgnore]
    public string StrStartTime => StartTime;

    public int MaxV { get; set; }
    public int CycleCount { get; set; }

    /// <summary>循环间隔（分钟）</summary>
    public int Interval { get => interval; set { interval = value; Changed(nameof(IntervalHours)); Changed(nameof(StrIntervalMinutes)); } }

    [JsonIgnore]
    public int IntervalHours => Interval / 60;

    [JsonIgnore]
    public string StrIntervalMinutes => (Interval % 60).ToString();

    public bool LinkPump { get; set; }
    public long PumpPointId { get; set; }
    public string PumpName { get; set; }

    /// <summary>灌溉组</summary>
    [JsonProperty("Groups")]
    public ObservableCollection<RotateGroupModel> GroupModels { get; set; } = new();

    public event PropertyChangedEventHandler PropertyChanged;

    private void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// <summary>
/// 灌溉组
/// </summary>
public class RotateGroupModel
{
    public int Id { get; set; }
    public string Name { get; set; }
}
