namespace AgriIotMaui.Models.Service.Websocket.Types
{
    /// <summary>The kinds of command the server passes on to a device.</summary>
    public static class CommandType
    {
        public const string BengFangControl = "BengFangControl";
        public const string KillLampControl = "KillLampControl";
    }
}
