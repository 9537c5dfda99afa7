using AgriIotMaui.Bean;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>The device type the user picked on the device page, for the camera (scan) that may follow.</summary>
    public class BaseCollecteCameraDialog
    {
        public CollectionRow Type { get; private set; }

        public void InitType(CollectionRow row) => Type = row;
    }
}
