using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace AgriIotMaui.Models
{
    /// <summary>A timing program as the server holds it (/api/ProgTiming).</summary>
    public class TimingModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>The interval in days, as text.</summary>
        public string Mode { get; set; }
        public long GroupId { get; set; }
        public string GroupName { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public DateTime StartDate { get; set; } = DateTime.Today;
        public DateTime EndDate { get; set; } = DateTime.Today;
        public ObservableCollection<TimespanModel> Spans { get; set; } = new();
        public ObservableCollection<TimingPointModel> Points { get; set; } = new();
    }

    /// <summary>One time span: the start "HH:mm" and the duration in minutes.</summary>
    public class TimespanModel
    {
        public string StartTime { get; set; }
        public string Duration { get; set; }
    }

    /// <summary>A point the program switches: the device and its control point.</summary>
    public class TimingPointModel
    {
        public long PointId { get; set; }
        public string DevName { get; set; }
        public string DevCpName { get; set; }
        [JsonIgnore] public string Device => DevName;
        [JsonIgnore] public string Point => DevCpName;
    }

    /// <summary>The body of PUT /api/ProgTiming/{Id}.</summary>
    public class UpdateTimingDTO
    {
        public string Name { get; set; }
        public long GroupId { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public ObservableCollection<TimespanModel> Span { get; set; }
        public ObservableCollection<TimingPointModel> Points { get; set; }
        public int Mode { get; set; }
        public string ModeUnit { get; set; }
    }

    /// <summary>The server's answer envelope: code 0 is success.</summary>
    public class JsonResult<T>
    {
        public int code { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }

    /// <summary>The state of a time-list picker.</summary>
    public class TextListViewModel
    {
    }
}
