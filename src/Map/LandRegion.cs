namespace AgriIotMaui.Pages.Map
{
    /// <summary>The land region map's root component in wwwroot/landregion.html; the web view renders it.</summary>
    public class LandRegion
    {
    }
}
