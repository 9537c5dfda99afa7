using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Data.Models
{
    /// <summary>A row of a device's point list: the device itself or one of its points.</summary>
    public interface IPointDataModel
    {
        int Id { get; }
        string PointName { get; }
        string ConvRawValue { get; set; }
        string Unit { get; }
    }

    /// <summary>A row of the point list as its templates bind it: name, value, alarm state and colours, comm error.</summary>
    public class SensorPointModel : DeviceTypeModel, IPointDataModel
    {
        public string Unit { get => (string)this[nameof(Unit)]; set => this[nameof(Unit)] = value; }
        public double Min { get; set; }
        public double Max { get; set; }
        /// <summary>3 to 7: a communication error.</summary>
        public int ErrorCode { get => this[nameof(ErrorCode)] is int v ? v : 0; set => this[nameof(ErrorCode)] = value; }
        public string AlarmState { get => (string)this[nameof(AlarmState)]; set => this[nameof(AlarmState)] = value; }
        public Color ConvLevelColor { get => (Color)this[nameof(ConvLevelColor)]; set => this[nameof(ConvLevelColor)] = value; }
        public Color ConvDangerColor { get => (Color)this[nameof(ConvDangerColor)]; set => this[nameof(ConvDangerColor)] = value; }

        /// <summary>The value; a number above Max or below Min puts the point in alarm (red), else it is normal (green).</summary>
        public string ConvRawValue
        {
            get => (string)this[nameof(ConvRawValue)];
            set
            {
                this[nameof(ConvRawValue)] = value;
                var high = double.TryParse(value, out var v) && Max > Min && v > Max;
                var low = double.TryParse(value, out v) && Max > Min && v < Min;
                AlarmState = high ? "超上限" : low ? "超下限" : "正常";
                ConvLevelColor = high || low ? Colors.Red : Color.FromArgb("#32AC38");
                ConvDangerColor = high || low ? Colors.Red : Colors.Transparent;
            }
        }
    }

    /// <summary>The device's own row.</summary>
    public class DeviceDataModel : SensorPointModel { }

    /// <summary>A point that takes a value.</summary>
    public class DigitalWriteDataModel : SensorPointModel { }
}
