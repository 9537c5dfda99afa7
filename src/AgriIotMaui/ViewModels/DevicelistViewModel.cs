/*
 * Fills an observable device list from the repository for a given url and parameters.
 */
using System.Collections.ObjectModel;
using AgriIotMaui.Bean;
using AgriIotMaui.Data;

namespace AgriIotMaui.ViewModels
{
    /// <summary>A list of devices loaded from the server.</summary>
    public class DevicelistViewModel
    {
        readonly DeviceRepository repository;
        public ObservableCollection<BaseDevice> Devices { get; } = new();

        public DevicelistViewModel(DeviceRepository repository) => this.repository = repository;

        public async Task LoadAsync(string url, Dictionary<string, object> param)
        {
            // The old list stays shown until the new one arrives; if this call throws, Devices is
            // left unchanged.
            var devices = await repository.GetDevicesAsync(url, param);
            Devices.Clear();
            foreach (var d in devices) Devices.Add(d);
        }
    }
}
