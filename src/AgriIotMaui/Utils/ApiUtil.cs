namespace AgriIotMaui.Utils
{
    /// <summary>Names the server gives things: the device (sensor) types, each with its code (Name) and shown name (Value).</summary>
    public class ApiUtil
    {
        public class SensorType
        {
            public string Name { get; }
            public string Value { get; }
            public SensorType(string name, string value) { Name = name; Value = value; }

            public static readonly SensorType COLLECT_WXT1 = new("COLLECT_WXT1", "综合气象站");
            public static readonly SensorType GAS_ASAIR_WM1810 = new("GAS_ASAIR_WM1810", "气体传感器");
            public static readonly SensorType BOX_COLLECT = new("BOX_COLLECT", "采集箱");
            public static readonly SensorType WEIGHT_SENSER = new("WEIGHT_SENSER", "称重传感器");
            public static readonly SensorType CLOTH_TURNING = new("CLOTH_TURNING", "卷膜机");
            public static readonly SensorType IRRIGATION = new("IRRIGATION", "灌溉设备");
            public static readonly SensorType BLACK_DATA_BOX = new("BLACK_DATA_BOX", "数据黑匣子");
            public static readonly SensorType SQ_FAYLJ = new("SQ_FAYLJ", "阀门压力计");
            public static readonly SensorType SQ_GZCGQ = new("SQ_GZCGQ", "光照传感器");
            public static readonly SensorType SQ_KZQ = new("SQ_KZQ", "控制器");

            public static readonly SensorType[] All = { COLLECT_WXT1, GAS_ASAIR_WM1810, BOX_COLLECT, WEIGHT_SENSER, CLOTH_TURNING, IRRIGATION, BLACK_DATA_BOX, SQ_FAYLJ, SQ_GZCGQ, SQ_KZQ };
        }

        /// <summary>The server's address, without the trailing slash.</summary>
        public static class ApiAddress
        {
            public static string RemoteAddress => AppSettings.BaseAddress.TrimEnd('/');
        }

        /// <summary>The type of that code; a shown name is also accepted, since devices carry the shown name.</summary>
        public static SensorType GetSensorByName(string name)
            => SensorType.All.FirstOrDefault(s => s.Name == name) ?? SensorType.All.FirstOrDefault(s => s.Value == name) ?? new SensorType(name, name);
    }
}
