/*
 * Posts queries to the alarm server and always returns a PostResult without throwing: the server's
 * own reply on success, Code -2 when the login has expired, Code -10 otherwise.
 */
using System.Net;
using System.Net.Http.Headers;
using AgriIotMaui.Model;
using Newtonsoft.Json;

namespace AgriIotMaui.Services
{
    /// <summary>The alarm server's client: replies are {Code, Msg, Data}; Code 0 is success.</summary>
    public class IotAngelClient
    {
        readonly HttpClient m_client = new HttpClient();

        async Task<PostResult> PostAsync(string path, object body)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(AppSettings.BaseAddress), path))
                {
                    Content = new StringContent(JsonConvert.SerializeObject(body))
                };
                // Replaces the text/plain type that StringContent sets by default.
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
                var msg = await m_client.SendAsync(request);
                // Checked before success so an expired login is told apart from other failures.
                if (msg.StatusCode == HttpStatusCode.Unauthorized) return new PostResult { Code = -2, Msg = "登录已过期" };
                if (msg.IsSuccessStatusCode) return JsonConvert.DeserializeObject<PostResult>(await msg.Content.ReadAsStringAsync());
            }
            catch { }
            // Reached both on exceptions and on any error status other than 401.
            return new PostResult { Code = -10, Msg = "网络异常" };
        }

        /// <summary>
        /// 分页查询历史报警
        /// </summary>
        public Task<PostResult> GetAlarmHistorys4PageAsync(AlarmHistoryQuery query) => PostAsync("api/v1/alarms/history/page", query);
    }
}
