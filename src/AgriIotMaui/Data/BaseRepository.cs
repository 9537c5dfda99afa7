/*
 * Base for repositories that read lists from the server. getList builds an absolute URL, sends an
 * authorized GET and unwraps the reply's Result.
 */
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;

namespace AgriIotMaui.Data
{
    /// <summary>Reads the server's "/api/..." lists with the signed-in user's token; a failed read throws with the server's message.</summary>
    public class BaseRepository
    {
        protected static readonly HttpClient client = new HttpClient();

        public async Task<object> getList(string url)
        {
            // Leading slashes are trimmed so the path resolves under the base address; otherwise
            // "/api/x" would replace the base's path.
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(AppSettings.BaseAddress), url.TrimStart('/')));
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
            var response = await client.SendAsync(request);
            // 401 and every other non-success code throw with a message the user can read.
            if (!response.IsSuccessStatusCode) throw new Exception(response.StatusCode == System.Net.HttpStatusCode.Unauthorized ? "登录超时，请重新登录" : "网络异常");
            var reply = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (reply.Value<int>("Status") != 0) throw new Exception(reply.Value<string>("Msg"));
            // Returns the raw JToken, which the caller converts.
            return reply["Result"];
        }
    }
}
