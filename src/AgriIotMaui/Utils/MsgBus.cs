using AgriIotMaui.Bean;

namespace AgriIotMaui.Utils
{
    /// <summary>The app's message bus: the chosen device group, and handlers kept under a key.</summary>
    public static class MsgBus
    {
        public static event Action<object> SelDeviceGroupEvent;

        static readonly Dictionary<string, Action<object>> handlers = new();

        public static void MsgDeviceGroupEvent(GroupInputArg group) => SelDeviceGroupEvent?.Invoke(group);

        /// <summary>Keeps the handler for messages of that key (a later one replaces it).</summary>
        public static void MsgEvent(string key, Action<object> handler)
        {
            lock (handlers) handlers[key] = handler;
        }
    }
}
