namespace AgriIotMaui
{
    /// <summary>
    /// The one place that holds the server's base address. The environment variable AGRIIOT_SERVER overrides it.
    /// </summary>
    public static class AppSettings
    {
        public const string DefaultBaseAddress = "http://127.0.0.1:5080/";

        public static string BaseAddress
        {
            get
            {
                var value = Environment.GetEnvironmentVariable("AGRIIOT_SERVER");
                if (string.IsNullOrWhiteSpace(value)) value = DefaultBaseAddress;
                return value.EndsWith("/") ? value : value + "/";
            }
        }
    }
}
