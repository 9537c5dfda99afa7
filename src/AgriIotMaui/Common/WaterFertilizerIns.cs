/*
 * Shared constants and helpers: the program-type enums, the global TZProgramType setting, a
 * page-title setter and an exception logger that writes to the error console.
 */
namespace AgriIotMaui.Common
{
    public static class WaterFertilizerIns
    {
        /// <summary>How a machine's programs are organised.</summary>
        public enum TZProgramType
        {
            /// <summary>
            /// The values are explicit because GlobalConfig stores the int form; FARM (0) is the
            /// default.
            /// </summary>
            FARM = 0,
            PEAK = 1
        }

        public enum ProgramType
        {
            TurnIrrigationWaterProgram = 0,
            CommonProgram = 1,
            Ing = 2
        }
    }

    public static class GlobalConfig
    {
        /// <summary>The machines' program organisation (a WaterFertilizerIns.TZProgramType).</summary>
        public static int WaterFertilizerTZProgramType { get; set; } = (int)WaterFertilizerIns.TZProgramType.FARM;
    }

    public static class Header
    {
        /// <summary>Sets the page's header title.</summary>
        public static void SetHeaderInfo(Page page, string title) => page.Title = title;
    }

    public static class LogHelper
    {
        public static void WriteExceptionLog(Exception ex) => Console.Error.WriteLine(ex);
    }
}
