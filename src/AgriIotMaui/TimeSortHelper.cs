namespace AgriIotMaui
{
    /// <summary>Time-of-day arithmetic for timing spans.</summary>
    public static class TimeSortHelper
    {
        /// <summary>A minute count folded into one day (0..1439).</summary>
        public static int TimeSplit(int minutes) => ((minutes % 1440) + 1440) % 1440;
    }
}
