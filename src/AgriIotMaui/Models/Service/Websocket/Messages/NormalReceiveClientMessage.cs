namespace AgriIotMaui.Models.Service.Websocket.Messages
{
    /// <summary>A device's status as the realtime client receives it: the device's code and its data.</summary>
    public class NormalReceiveClientMessage
    {
        public string ObjectId { get; set; }
        public object Content { get; set; }
    }
}
