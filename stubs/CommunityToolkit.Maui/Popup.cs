// Stand-in for CommunityToolkit.Maui (not served here): Popup, ShowPopup, Toast, with only the members the app calls.
// A popup is shown as a modal page over the current page; Close() removes it.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        public Color Color { get; set; }
        public event EventHandler<object> Closed;
        internal Page Host { get; set; }

        public void Close(object result = null)
        {
            var host = Host;
            Host = null;
            if (host != null && host.Navigation.ModalStack.Contains(host))
                host.Navigation.PopModalAsync(false);
            Closed?.Invoke(this, result);
        }
    }

    public static class PopupExtensions
    {
        public static void ShowPopup(this Page page, Popup popup)
        {
            var host = new ContentPage { BackgroundColor = popup.Color ?? Colors.Transparent, Content = popup };
            popup.Host = host;
            page.Navigation.PushModalAsync(host, false);
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast : IToast
    {
        /// <summary>Every toast shown, newest last; the platform shows it briefly, this stand-in keeps the text.</summary>
        public static readonly List<string> Shown = new();
        public static event Action<string> Showing;

        string Text { get; init; }

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short)
            => new Toast { Text = message };

        public Task Show(CancellationToken token = default)
        {
            lock (Shown) Shown.Add(Text);
            Showing?.Invoke(Text);
            return Task.CompletedTask;
        }
    }
}
