namespace AgriIotMaui
{
    public partial class App
    {
        /// <summary>Asks for the camera; a platform without MAUI's permission service sets its own.</summary>
        public static Func<Task<PermissionStatus>> RequestCameraAsync { get; set; } = () => Permissions.RequestAsync<Permissions.Camera>();

        /// <summary>The camera's code reader: the platform sets it; it gives the code read, or null when cancelled.</summary>
        public static Func<Task<string>> ScanCodeAsync { get; set; }
    }
}
