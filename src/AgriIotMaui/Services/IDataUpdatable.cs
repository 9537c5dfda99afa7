namespace AgriIotMaui.Services
{
    /// <summary>A page that reloads when a machine's data changes.</summary>
    public interface IDataUpdatable
    {
        Task UpdateData(string deviceId, DeviceType deviceType, DeviceStatus deviceStatus, string updateType);
    }

    /// <summary>A page that child pages hand their result back to.</summary>
    public interface IDataReturnBack
    {
    }

    public static class DeviceDataUpdateType
    {
        public const string DEVICE_PROGRAM_LIST = "DEVICE_PROGRAM_LIST";
    }

    /// <summary>Tells the open pages that a machine's data changed.</summary>
    public static class DataUpdateCenter
    {
        public static async Task NotifyAsync(string deviceId, DeviceType deviceType, string updateType)
        {
            var stack = Shell.Current?.Navigation.NavigationStack ?? (IReadOnlyList<Page>)Array.Empty<Page>();
            foreach (var page in stack.OfType<IDataUpdatable>().ToList())
                await page.UpdateData(deviceId, deviceType, DeviceStatus.Online, updateType);
        }
    }
}
