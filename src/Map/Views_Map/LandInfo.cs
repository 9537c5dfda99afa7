using CommunityToolkit.Maui.Alerts;

namespace AgriIotMaui.Pages.Map.Views_Map
{
    /// <summary>The land map's root component in wwwroot/landinfo.html; the web view renders it.</summary>
    public class LandInfo
    {
    }

    /// <summary>A short message to the user; StateHasChanged shows it.</summary>
    public class BrivonoToast
    {
        public string Message { get; }
        public string Title { get; }
        public string Icon { get; }
        public DateTime Time { get; }

        public BrivonoToast(string message, string title, string icon, DateTime time)
        {
            Message = message;
            Title = title;
            Icon = icon;
            Time = time;
        }

        public void StateHasChanged() => Toast.Make(Message).Show();
    }
}
