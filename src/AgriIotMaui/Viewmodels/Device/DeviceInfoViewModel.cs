using System.Collections.ObjectModel;
using System.ComponentModel;
using AgriIotMaui.Api;
using AgriIotMaui.Bean;
using AgriIotMaui.Data.Models;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Viewmodels.Device
{
    /// <summary>A device and its points from the server, for the control points page.</summary>
    public class DeviceInfoViewModel : INotifyPropertyChanged
    {
        readonly BaseDevice device;
        bool isBusy = true;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>True while the points load.</summary>
        public bool IsBusy
        {
            get => isBusy;
            private set { isBusy = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBusy))); }
        }

        /// <summary>The client the point pages read and write values with.</summary>
        public ApiClient ALMEVOApiHelper => App.ApiClient;

        public ObservableCollection<IPointDataModel> Points { get; } = new();

        public DeviceInfoViewModel(BaseDevice device)
        {
            this.device = device;
            _ = LoadAsync();
        }

        /// <summary>The device's row, then its points: a writable point takes a value, the others are read.</summary>
        public async Task LoadAsync()
        {
            var res = await ALMEVOApiHelper.GetPointAsync(device.name);
            IsBusy = false;
            if (res.Status != 0)
            {
                ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
                return;
            }
            Points.Clear();
            Points.Add(new DeviceDataModel { Id = device.id, PointName = device.name, SignalType = 1, ConvRawValue = device.statusText, ErrorCode = device.online ? 0 : 3 });
            foreach (var p in res.Result.Where(p => p.DeviceId == device.id))
            {
                SensorPointModel point = p.RwMode == 1 ? new DigitalWriteDataModel() : new SensorPointModel();
                point.Id = (int)p.Id;
                point.PointName = p.Name;
                point.Unit = p.Unit;
                point.UpdateTime = p.Time;
                point.Min = p.Min;
                point.Max = p.Max;
                point.RwMode = p.RwMode;
                point.SignalType = p.PointType == 1 ? 0 : 1;
                point.ConvRawValue = p.Value;
                Points.Add(point);
            }
        }
    }
}
