using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AgriIotMaui.DataLogic
{
    /// <summary>A water-fertilizer machine's irrigation program, as its list rows and forms show it.</summary>
    public class WaterFerilizerProgramModel
    {
        static readonly string[] WeekNames = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };

        public int Id { get; set; }
        public string DeviceId { get; set; }
        public string Name { get; set; }
        /// <summary>0 rotation (轮灌), 1 common, 2 in progress.</summary>
        public int ProgramType { get; set; }
        /// <summary>0 starts at its times, above 0 starts on a sensor value (联动).</summary>
        public int TriggerMode { get; set; }
        public bool Running { get; set; }
        public int ExecCount { get; set; }
        public string StartValue { get; set; }
        public string MaxV { get; set; }
        /// <summary>0 by weekday, 1 every N days.</summary>
        public int TimingModeIndex { get; set; }
        public int IntervalDays { get; set; }
        public List<int> WeekDays { get; set; } = new();
        public List<string> Times { get; set; } = new();
        public List<ProgramPointItem> Points { get; set; } = new();
        public string Recipe { get; set; }
        public string StartDate { get; set; }
        public string StrStartTime { get; set; }
        public string CycleCount { get; set; }
        public string CycleInterval { get; set; }

        [JsonIgnore] public bool BStatus => Running;
        [JsonIgnore] public Color StatusColor => Running ? Color.FromArgb("#32AC38") : Colors.Gray;
        [JsonIgnore] public string StrExecStatus => Running ? "运行中" : "已停止";
        [JsonIgnore] public string StrTriggerModel => TriggerMode == 0 ? "定时启动" : "联动启动";
        [JsonIgnore] public string StrTimingModel => TimingModeIndex == 0 ? "按星期" : $"每{IntervalDays}天";
        [JsonIgnore] public string AllExecStatus => $"已执行{ExecCount}次";
        [JsonIgnore] public DateTime DtStartDate => DateTime.TryParse(StartDate, out var d) ? d : DateTime.Today;

        /// <summary>The weekday choices of the form, checked as WeekDays says.</summary>
        [JsonIgnore] public ObservableCollection<WeekDayModel> WeekDayModels { get; private set; }
        /// <summary>The start times of the form.</summary>
        [JsonIgnore] public ObservableCollection<ProgramTimeItem> Items { get; private set; }
        [JsonIgnore] public ObservableCollection<ProgramPointItem> PointItems { get; private set; }

        /// <summary>Fills the form's collections from the stored lists.</summary>
        public void PrepareForm()
        {
            WeekDayModels = new ObservableCollection<WeekDayModel>(Enumerable.Range(0, 7).Select(i => new WeekDayModel { Day = i, Name = WeekNames[i], IsChecked = WeekDays?.Contains(i) == true }));
            Items = new ObservableCollection<ProgramTimeItem>((Times ?? new()).Select(t => new ProgramTimeItem { Time = t }));
            PointItems = new ObservableCollection<ProgramPointItem>(Points ?? new());
        }

        /// <summary>Copies the form's collections back into the stored lists.</summary>
        public void TakeForm()
        {
            WeekDays = WeekDayModels.Where(w => w.IsChecked).Select(w => w.Day).ToList();
            Times = Items.Select(i => i.Time).ToList();
            Points = PointItems.ToList();
        }
    }

    public class WeekDayModel
    {
        public int Day { get; set; }
        public string Name { get; set; }
        public bool IsChecked { get; set; }
    }

    public class ProgramTimeItem
    {
        public string Time { get; set; }
    }

    public class ProgramPointItem
    {
        public long PointId { get; set; }
        public string DeviceName { get; set; }
        public string PointName { get; set; }
        /// <summary>Run length in minutes.</summary>
        public int Duration { get; set; }
        [JsonIgnore] public string StrDuration => $"{Duration}分钟";
    }
}
