namespace AgriIotMaui.Pages.Device.Model
{
    /// <summary>One run statistic of a water-fertilizer machine: stat_type 0 阀门统计, 1 程序统计; total_dosage in m³.</summary>
    public class WaterFertilizerRunStatisticModel
    {
        public int stat_type { get; set; }
        public string stat_date { get; set; }
        public double total_dosage { get; set; }
    }

    /// <summary>Reply of the run statistic query: {success, data:[...]}.</summary>
    public class WaterFertilizerRunStatisticResult
    {
        public bool success { get; set; }
        public List<WaterFertilizerRunStatisticModel> data { get; set; }
    }
}
