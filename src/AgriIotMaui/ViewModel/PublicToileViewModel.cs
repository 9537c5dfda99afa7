/*
 * Loads every point from the server and keeps those of one device. It turns each into a list row
 * and publishes the rows through ModelResult, whose setter raises PropertyChanged so bound views
 * refresh.
 */
using System.ComponentModel;
using AgriIotMaui.Api.Models;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Utils;

namespace AgriIotMaui.ViewModel
{
    /// <summary>The public toilet's points (value and time of each), loaded from the server.</summary>
    public class PublicToileViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        EntityResult<PublicToileData> modelResult;
        public EntityResult<PublicToileData> ModelResult
        {
            get => modelResult;
            set { modelResult = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ModelResult))); }
        }

        /// <summary>
        /// Load runs without being awaited, so ModelResult is null until the reply arrives.
        /// </summary>
        public PublicToileViewModel(int deviceId) => Load(deviceId);

        async void Load(int deviceId)
        {
            // Asks for points with an empty name, then keeps only this device's points by
            // DeviceId.
            var res = await App.ApiClient.GetPointAsync("");
            if (res.Status != 0)
            {
                // On failure, ModelResult keeps its earlier value and only a toast is shown.
                ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "测点加载失败" : res.Msg);
                return;
            }
            var points = res.Result.Where(p => p.DeviceId == deviceId).ToList();
            // FullValue joins value and unit, for example "25" and "℃" give "25℃". BLineShow marks
            // every row but the last: with 3 points, rows 0 and 1 show a line and row 2 does not.
            ModelResult = new EntityResult<PublicToileData>
            {
                Result = new PublicToileData
                {
                    ToileListDatas = points.Select((p, i) => new PointDataModel
                    {
                        Id = p.Id,
                        Name = p.Name,
                        Unit = p.Unit,
                        Image = "toilet_point.png",
                        FullValue = p.Value + p.Unit,
                        UpdateTime = p.Time,
                        BLineShow = i < points.Count - 1
                    }).ToList()
                }
            };
        }
    }

    public class PublicToileData
    {
        public List<PointDataModel> ToileListDatas { get; set; } = new();
    }
}
