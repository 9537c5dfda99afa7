/*
 * Reads device lists through getList, adding the filter parameters as a query string.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Data
{
    public class DeviceRepository : BaseRepository
    {
        /// <summary>The devices at url, filtered by the server with the given parameters.</summary>
        public async Task<List<BaseDevice>> GetDevicesAsync(string url, Dictionary<string, object> param)
        {
            // Values are escaped and a null becomes empty, so {type: "a b", page: 1} gives
            // type=a%20b&page=1; keys are not escaped.
            var query = string.Join("&", param.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value?.ToString() ?? "")));
            var result = await getList(query.Length == 0 ? url : url + "?" + query);
            return JsonUtil.Current.DeserializeObject<List<BaseDevice>>(JsonUtil.Current.SerializeObject(result));
        }
    }
}
