/*
 * Builds the application object. The constructor registers shared resources that pages look up by
 * key, and CreateWindow opens each window on a new AppShell.
 */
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
            Resources["FrameView"] = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10, 5) },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 6f },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.BorderColorProperty, Value = Colors.White }
                }
            };
            // Resources are found by key, so renaming a key breaks every page that refers to it.
            Resources["PointTypeEnumConverter"] = new Converters.PointTypeEnumConverter();
            // Gray900 is parsed from its hex string; White is the built-in colour.
            Resources["Gray900"] = Color.FromArgb("#212121");
            Resources["White"] = Colors.White;
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            // Each new window gets its own AppShell, which builds new sign-in and home pages.
            return new Window(new AppShell());
        }
    }
}
