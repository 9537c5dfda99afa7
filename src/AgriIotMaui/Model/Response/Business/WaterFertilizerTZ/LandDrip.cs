namespace AgriIotMaui.Model.Response.Business.WaterFertilizerTZ
{
    /// <summary>A measuring point of a land: its name, the device and control point behind it, and the latest value.</summary>
    public class LandDrip
    {
        public string Name { get; set; }
        public string DeviceName { get; set; }
        public string PointName { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public string Time { get; set; }
        /// <summary>0 a measured value, 1 a digital (on/off) point.</summary>
        public int PointType { get; set; }

        public string StateText => Value == "1" ? "开" : "关";
    }
}
