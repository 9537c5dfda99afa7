/*
 * Shows a modal warning with a title and a message. Its 确定 button first stops the spinner the
 * caller passed in, then closes the popup.
 */
using CommunityToolkit.Maui.Views;

namespace AgriIotMaui.Pages.Device
{
    /// <summary>A popup of the device pages.</summary>
    public abstract class AbstractVideoRayPopup : Popup
    {
    }

    /// <summary>A warning about a control command: its title and message, and 确定 that closes it and stops the command's spinner.</summary>
    public class CdWdWateringControlPopup : AbstractVideoRayPopup
    {
        public CdWdWateringControlPopup(string title, string message, ActivityIndicator indicator)
        {
            // This is the popup's own background colour, a translucent dark shade; the white stack
            // below sits over it.
            Color = Color.FromArgb("#AA000000");
            var ok = new Button { Text = "确定", BackgroundColor = Color.FromArgb("#3897F0"), TextColor = Colors.White };
            ok.Clicked += (s, e) =>
            {
                // The indicator may be null, in which case 确定 only closes the popup.
                if (indicator != null) indicator.IsRunning = false;
                Close();
            };
            Content = new VerticalStackLayout
            {
                BackgroundColor = Colors.White,
                Padding = 20,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = title, FontSize = 16, TextColor = Colors.Red, HorizontalOptions = LayoutOptions.Center },
                    new Label { Text = message, FontSize = 14, TextColor = Colors.Black, HorizontalOptions = LayoutOptions.Center },
                    ok
                }
            };
        }
    }
}
