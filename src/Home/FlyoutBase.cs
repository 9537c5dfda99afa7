namespace AgriIotMaui.Pages.Home
{
    /// <summary>A layer shown over the device page (ThreadHelper's boxlayer shows it): a background colour and content.</summary>
    public class FlyoutBase : ContentPage
    {
    }
}
