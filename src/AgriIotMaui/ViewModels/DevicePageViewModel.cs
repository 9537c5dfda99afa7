using AgriIotMaui.Bean;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Model.Api;
using AgriIotMaui.Utils;

namespace AgriIotMaui.ViewModels
{
    /// <summary>A device's page: the device, and its pest forecast reports and alarms as list rows.</summary>
    public class DevicePageViewModel
    {
        public BaseDevice Device { get; }

        public DevicePageViewModel(BaseDevice device) => Device = device;

        /// <summary>This device's reports, then its alarms, from the pest forecast reply.</summary>
        public List<PointDataModel> PestRows(string responseText)
        {
            var reply = JsonUtil.Current.DeserializeObject<PestPredictReply>(responseText) ?? new PestPredictReply();
            return reply.Reports.Where(r => r.DeviceId == Device.id)
                .Select(r => new PointDataModel { Name = $"{r.Time} {r.PestName} {r.Count}头", DataType = 2 })
                .Concat(reply.Alarms.Where(a => a.DeviceId == Device.id)
                    .Select(a => new PointDataModel { Name = $"{a.Time} 报警：{a.Content}", DataType = 2 }))
                .ToList();
        }
    }
}
