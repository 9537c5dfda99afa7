using AgriIotMaui.Bean;
using AgriIotMaui.Pages.Home.Basic;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>The one place where a tapped device opens its page, by device type.</summary>
    public static class DevicePages
    {
        public static Page For(BaseDevice device)
        {
            switch (device.collectionType)
            {
                // A device type with a page of its own adds one line here: case "类型": return new ItsPage(...);
                default: return new DeviceInfoPage(device);
            }
        }
    }
}
