namespace AgriIotMaui.Renders.Extension
{
    /// <summary>The app's row grid (rounded corners where the platform draws them).</summary>
    public class RadiusGrid : Grid
    {
    }
}
