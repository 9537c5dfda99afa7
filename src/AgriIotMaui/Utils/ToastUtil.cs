using CommunityToolkit.Maui.Alerts;

namespace AgriIotMaui.Utils
{
    /// <summary>Short messages at the bottom of the screen.</summary>
    public class ToastUtil
    {
        public static ToastUtil Current { get; } = new ToastUtil();

        public static void Message(string message) => Toast.Make(message).Show();

        public void Error(string message) => Message(message);
    }
}
