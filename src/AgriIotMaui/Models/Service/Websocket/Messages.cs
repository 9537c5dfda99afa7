namespace AgriIotMaui.Models.Service.Websocket.Messages
{
    /// <summary>A device's status as the realtime client receives it: the device's code and its data.</summary>
    public class NormalReceiveClientMessage
    {
        public string ObjectId { get; set; }
        public object Content { get; set; }
    }
}

namespace AgriIotMaui.Models.Service.Websocket.Types
{
    /// <summary>The kinds of command the server passes on to a device.</summary>
    public static class CommandType
    {
        public const string BengFangControl = "BengFangControl";
        public const string KillLampControl = "KillLampControl";
    }
}
