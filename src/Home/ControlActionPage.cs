/*
 * Shows the device code passed as the "collectionContent" query parameter. The setter prefixes
 * "设备编码: ", so the getter returns the prefixed label text.
 */
namespace AgriIotMaui.Pages.Home
{
    /// <summary>A scanned device's control page, opened with the device's code (collectionContent).</summary>
    [QueryProperty(nameof(collectionContent), "collectionContent")]
    public class ControlActionPage : ContentPage
    {
        readonly Label code = new Label { FontSize = 16, Margin = new Thickness(20) };

        public ControlActionPage()
        {
            Title = "设备控制";
            Content = code;
        }

        public string collectionContent
        {
            get => code.Text;
            set => code.Text = "设备编码: " + value;
        }
    }
}
