namespace AgriIotMaui.Utils
{
    public static class ColorUtil
    {
        /// <summary>"#RRGGBB" or "#AARRGGBB" to a colour.</summary>
        public static Color HexColor(string hex) => Color.FromArgb(hex);
    }
}
