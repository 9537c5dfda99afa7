namespace AgriIotMaui.Model.WaterFertilizerTZ
{
    /// <summary>A land as the server stores it: the list shows it, the edit page binds it, the detail page shows it.</summary>
    public class LandInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string SoilType { get; set; }
        public string Crop { get; set; }
        public string Variety { get; set; }
        public string WaterType { get; set; }
        public string LowHumi { get; set; }
        public string HighHumi { get; set; }
        public string Area { get; set; }
        public string Liabler { get; set; }
        public string LastYield { get; set; }
        public string OrderNo { get; set; }
        public string LandType { get; set; }
        public string LandColor { get; set; }
        public string UserId { get; set; }
        public string PartBe { get; set; }
        public string PartName { get; set; }
    }
}
