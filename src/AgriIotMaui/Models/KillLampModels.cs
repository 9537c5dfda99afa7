using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Models
{
    /// <summary>
    /// A tile of the kill lamp page (DataType 0 a point's reading, 1 the lamp's commands, 2 its time window): the time
    /// window's hour and minute of start and stop, as its pickers show them.
    /// </summary>
    public class KillLampModel : PointDataModel
    {
        public string StartHH { get => Get<string>(); set => Set(value); }
        public string StartMM { get => Get<string>(); set => Set(value); }
        public string StopHH { get => Get<string>(); set => Set(value); }
        public string StopMM { get => Get<string>(); set => Set(value); }
    }
}
