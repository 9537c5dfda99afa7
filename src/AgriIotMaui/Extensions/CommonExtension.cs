using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

namespace AgriIotMaui.Extensions
{
    public static class CommonExtension
    {
        /// <summary>What a device menu page (such as the flow list) is opened with.</summary>
        public class FlashList
        {
            public string DeviceName { get; set; }
            public string Sn { get; set; }
            public Tuple<string, string, int, string> CurrentPump { get; set; }
            public WaterFertilizerProgramInfo CurrentProgram { get; set; }
            public int SubValveLayoutSize { get; set; }
        }
    }

    public class EnumInfo
    {
        public string EnumName { get; set; }
        public string EnumCode { get; set; }
    }

    public static class EnumOperation
    {
        /// <summary>An enum's members: name and numeric code.</summary>
        public static List<EnumInfo> GetEnumInfos<TEnum>() where TEnum : struct, Enum
            => Enum.GetValues<TEnum>().Select(v => new EnumInfo { EnumName = v.ToString(), EnumCode = Convert.ToInt32(v).ToString() }).ToList();
    }
}
