using AgriIotMaui.Modles;

namespace AgriIotMaui.Services
{
    /// <summary>Writes a point's value, and the record of that write, through the server; each call waits for its reply and throws with the reason of a refusal.</summary>
    public class PointSetService
    {
        /// <summary>Writes value to the point; once the server took it, the point shows it.</summary>
        public void SetPointDataIsClrea(string value, PointModel point)
        {
            var res = Task.Run(() => App.ApiClient.SetPointValueAsync(point.Id, value)).GetAwaiter().GetResult();
            if (res.Status != 0) throw new Exception(res.Status == -2 ? "登录超时，请重新登录" : "设置失败");
            point.PropertyValue = value;
            point.PropertyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>Records the written value of a point (or a property) with its control status.</summary>
        public void SetPointAndPropertyIsClrea(PointOrPropertyDTO dto)
        {
            var res = Task.Run(() => App.ApiClient.SetPointOrPropertyAsync(dto)).GetAwaiter().GetResult();
            if (res.Status != 0) throw new Exception(string.IsNullOrEmpty(res.Msg) ? "设置失败" : res.Msg);
        }
    }
}
