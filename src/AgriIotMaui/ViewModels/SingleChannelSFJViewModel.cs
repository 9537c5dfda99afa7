/*
 * Loads one device's points from the server as tiles and works out each tile's lamp text and
 * image. LoadAsync fills NormalModel and, for an enum point, the Modes list used to name its
 * values. It then chooses AutoHandleControl, while ModeControl and ValueControl are found on each
 * read. WriteAsync sets a point on the server and, on success, shows the value through the same
 * Show method.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using AgriIotMaui.Api.Models;
using AgriIotMaui.Bean;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Utils;

namespace AgriIotMaui.ViewModels
{
    /// <summary>A tile of the single-channel machine: a point with its lamp text (自动/手动, 运行/停止 or the value) and lamp image.</summary>
    public class AutoHandleControlModel : PointDataModel
    {
        public AutoHandleControlModel AutoHandleControl => this;
        public string BoolLamp { get => Get<string>(); set => Set(value); }
        public string BoolLampImage { get => Get<string>(); set => Set(value); }
        public string Value { get => Get<string>(); set => Set(value); }
    }

    /// <summary>The single-channel machine's points from the server: the auto/manual switch, the run mode with its members, the set value and the run lamp.</summary>
    public class SingleChannelSFJViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public BaseDevice Device { get; }
        public ObservableCollection<AutoHandleControlModel> NormalModel { get; } = new();
        public List<EnumMemberBasis> Modes { get; private set; } = new();

        AutoHandleControlModel autoHandleControl;
        public AutoHandleControlModel AutoHandleControl
        {
            get => autoHandleControl;
            set { autoHandleControl = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutoHandleControl))); }
        }

        /// <summary>
        /// The first writable enum point (DataType 2), and below the first writable numeric one
        /// (DataType 0); both are found on each read and raise no change notice.
        /// </summary>
        public AutoHandleControlModel ModeControl => NormalModel.FirstOrDefault(t => t.RwMode == 1 && t.DataType == 2);
        public AutoHandleControlModel ValueControl => NormalModel.FirstOrDefault(t => t.RwMode == 1 && t.DataType == 0);

        public SingleChannelSFJViewModel(BaseDevice device) => Device = device;

        public async Task LoadAsync()
        {
            var res = await App.ApiClient.GetPointAsync(Device.name);
            if (res.Status != 0)
            {
                ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
                return;
            }
            // Cleared only after a successful reply, so a failed load keeps the old tiles.
            NormalModel.Clear();
            foreach (var p in res.Result.Where(p => p.DeviceId == Device.id))
            {
                var tile = new AutoHandleControlModel { Id = p.Id, Name = p.Name, Unit = p.Unit, RwMode = p.RwMode, DataType = p.PointType, UpdateTime = p.Time };
                NormalModel.Add(tile);
                // Runs for every enum point, so the last one's members win. Modes is read before
                // Show, so the tile can name its value.
                if (p.PointType == 2) Modes = (await App.ApiClient.GetEnumMemberAsync(p.Id)).Result ?? new();
                Show(tile, p.Value);
            }
            // The first writable boolean point, or null when the device has none.
            AutoHandleControl = NormalModel.FirstOrDefault(t => t.RwMode == 1 && t.DataType == 1);
        }

        /// <summary>A tile's value as the page shows it.</summary>
        public void Show(AutoHandleControlModel tile, string value)
        {
            tile.Value = value;
            // Only "1" counts as on; "0", "true" or null are all off.
            tile.BooleanValue = value == "1";
            if (tile.DataType == 1)
            {
                // A writable boolean shows its mode: "1" gives "自动" and lamp_on.png. A read-only
                // one shows run state: "0" gives "停止" and lamp_off.png. An enum shows the matching
                // member's name, or the raw value if none matches; other types show value and
                // unit, such as "35%".
                tile.BoolLamp = tile.RwMode == 1 ? (tile.BooleanValue ? "自动" : "手动") : (tile.BooleanValue ? "运行" : "停止");
                tile.BoolLampImage = tile.BooleanValue ? "lamp_on.png" : "lamp_off.png";
            }
            else if (tile.DataType == 2) tile.BoolLamp = Modes.FirstOrDefault(m => m.Value == value)?.Name ?? value;
            else tile.BoolLamp = value + tile.Unit;
        }

        /// <summary>Writes a tile's point on the server; on success the tile shows the new value.</summary>
        public async Task<bool> WriteAsync(AutoHandleControlModel tile, string value)
        {
            var res = await App.ApiClient.SetPointValueAsync(tile.Id, value);
            if (res.Status != 0)
            {
                // A Status of -2 is shown as a login timeout; on any failure the tile keeps its
                // old value.
                ToastUtil.Message(res.Status == -2 ? "登录超时，请重新登录" : "设置失败");
                return false;
            }
            // Shows the value just written, without reading it back from the server.
            Show(tile, value);
            ToastUtil.Message("设置成功");
            return true;
        }
    }
}
