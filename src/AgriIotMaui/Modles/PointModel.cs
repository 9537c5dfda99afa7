using CommunityToolkit.Mvvm.ComponentModel;

namespace AgriIotMaui.Modles
{
    /// <summary>
    /// A point as the slide valve page shows and edits it: its name, value and time, whether it can be controlled
    /// (PointControl 0 or 4: no), its type and the popup's prompt and range. The shown values raise change notices.
    /// </summary>
    public class PointModel : ObservableObject
    {
        string propertyValue, propertyTime, controlStatus;

        public long Id { get; set; }
        public string PointName { get; set; }
        public string PropertyValue { get => propertyValue; set => SetProperty(ref propertyValue, value); }
        public string PropertyTime { get => propertyTime; set => SetProperty(ref propertyTime, value); }
        public string ControlStatus { get => controlStatus; set => SetProperty(ref controlStatus, value); }
        public string ColorHex { get; set; } = "#32AC38";
        public bool IsBool { get; set; }
        /// <summary>0 not controllable, 1 controllable, 4 locked.</summary>
        public int PointControl { get; set; }
        public int PointType { get; set; }
        public string Show { get; set; }
        public int ShowView { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Step { get; set; }
    }

    /// <summary>A written value of a point (IsPoint) or of a device property, with the control status it was written under.</summary>
    public class PointOrPropertyDTO
    {
        public bool IsPoint { get; set; }
        public long PropertyId { get; set; }
        public string PropertyProperty { get; set; }
        public string ControlStatus { get; set; }
    }
}
