namespace AgriIotMaui.Models.Irrigation
{
    /// <summary>A new timing program as the add page fills it (POST /api/ProgTiming).</summary>
    public class Address
    {
        public string ProgramName { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public long GroupNo { get; set; }
        public string MainNo { get; set; }
        public int Interval { get; set; }
        public List<TimespanModel> Spans { get; set; }
        public List<PointItem> EquipmentInfoItems { get; set; }
        /// <summary>1 once the server has saved it.</summary>
        public int result { get; set; }
    }

    /// <summary>A control point chosen for a new program.</summary>
    public class PointItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string DeviceName { get; set; }
        public bool IsSelected { get; set; }
    }
}
