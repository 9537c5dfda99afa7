namespace AgriIotMaui.Models
{
    /// <summary>The signed-in user's company, as the gateway pages take it.</summary>
    public class UserData
    {
        public int Company_id { get; set; }
    }
}
