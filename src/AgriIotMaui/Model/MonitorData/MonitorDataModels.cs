/*
 * Plain data holders for an operation page's machine, its running state and its soil readings by
 * depth. They carry no logic.
 */
namespace AgriIotMaui.Model.MonitorData
{
    /// <summary>The machine an operation page is opened for; DevCode's first three digits pick its behaviour.</summary>
    public class DataMonitorDevices
    {
        public long Id { get; set; }
        public string DevCode { get; set; }
        public string DevName { get; set; }
        public string IsOnlieColor { get; set; }
    }

    public class DeviceRunningState
    {
        public string CurrFlow { get; set; }
        public string SumFlow { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null rather than reading as false.
        /// </summary>
        public bool? IsRunning { get; set; }
    }

    /// <summary>Soil humidity and temperature by depth.</summary>
    public class DeviceRealtimeEnv
    {
        /// <summary>
        /// Each reading is nullable, so a depth with no value stays null rather than 0. The number
        /// in each name is the depth. Humidity and temperature use different depths: 10 appears
        /// only for temperature, and 100 only for humidity.
        /// </summary>
        public double? Humidity0 { get; set; }
        public double? Humidity20 { get; set; }
        public double? Humidity40 { get; set; }
        public double? Humidity60 { get; set; }
        public double? Humidity80 { get; set; }
        public double? Humidity100 { get; set; }
        public double? Temperature0 { get; set; }
        public double? Temperature10 { get; set; }
        public double? Temperature20 { get; set; }
        public double? Temperature40 { get; set; }
        public double? Temperature60 { get; set; }
        public double? Temperature80 { get; set; }
    }
}
