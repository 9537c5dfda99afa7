using AgriIotMaui.Api;

namespace AgriIotMaui
{
    public partial class App : Application
    {
        /// <summary>The client the sign-in page creates; later pages reach it here.</summary>
        public static ApiClient ApiClient { get; set; }

        public App()
        {
            // App-wide resources that pages name.
            Resources["PointTypeEnumConverter"] = new Converters.PointTypeEnumConverter();
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(new AppShell());
        }
    }
}
