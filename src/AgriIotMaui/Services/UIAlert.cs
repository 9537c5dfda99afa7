namespace AgriIotMaui.Services
{
    /// <summary>Short messages to the user.</summary>
    public static class UIAlert
    {
        public static void Toast(string message) => CommunityToolkit.Maui.Alerts.Toast.Make(message).Show();
    }

    public static class AppReportService
    {
        /// <summary>The app's name, shown in alert titles.</summary>
        public static string AppName { get; set; } = "农业物联网";
    }
}
