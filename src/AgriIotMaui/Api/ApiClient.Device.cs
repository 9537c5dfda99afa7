using AgriIotMaui.Api.Models;
using Newtonsoft.Json;

namespace AgriIotMaui.Api
{
    public partial class ApiClient
    {
        /// <summary>
        /// 记录点位或属性的写入值及其控制状态
        /// </summary>
        public Task<Result> SetPointOrPropertyAsync(object pointOrProperty) => SendAsync<Result>(HttpMethod.Post, "api/v1/points/point-or-property", pointOrProperty);

        /// <summary>
        /// 设备命令 {commandType, content}（content 为 JSON 字符串），由服务器转发给设备
        /// </summary>
        public Task<Result> SendDeviceCommandAsync(string commandType, object content)
            => SendAsync<Result>(HttpMethod.Post, "api/device/command", new { commandType, content = JsonConvert.SerializeObject(content) });
    }
}
