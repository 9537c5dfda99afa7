using System.Text.Json;

namespace AgriIotMaui.Net.Dtos
{
    /// <summary>The server's answer: success, its message and the result as a JSON document.</summary>
    public class ResponseResult
    {
        public bool success { get; set; }
        public string message { get; set; }
        public JsonDocument result { get; set; }
    }

    /// <summary>The result of adding a land: the stored land.</summary>
    public class Land_Response
    {
        public Land Land { get; set; }
    }

    public class Land
    {
        public int Id { get; set; }
        public string LandColor { get; set; }
        public string Area { get; set; }
    }
}
