namespace AgriIotMaui.Business.WaterFertilizerTZ
{
    /// <summary>The land pages' business objects; LandDetailPage holds one of each (no member is called yet).</summary>
    public class LandBiz
    {
    }

    public class LandDetailBiz
    {
    }
}
