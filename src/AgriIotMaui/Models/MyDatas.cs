namespace AgriIotMaui.Models
{
    /// <summary>A land as the add form sends it to the server (and as the map's colour list gets it).</summary>
    public class MyDatas
    {
        public int landid { get; set; }
        public string landname { get; set; }
        public string soiltype { get; set; }
        public string cropname { get; set; }
        public string cropvar { get; set; }
        public string watertype { get; set; }
        public string treenum { get; set; }
        public string wiltingratio { get; set; }
        public string area { get; set; }
        public string yield { get; set; }
        public string orderindex { get; set; }
        public string LandColor { get; set; }
        public string userid { get; set; }
        public string username { get; set; }
        public string partbe { get; set; }
        public string partname { get; set; }
        public string estVarss { get; set; }
    }
}
