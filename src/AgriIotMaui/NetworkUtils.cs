using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace AgriIotMaui
{
    /// <summary>A command's reply from the server's message queue: 200 is success.</summary>
    public class MsmqResponse
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
    }

    public class MsmqResponse<T> : MsmqResponse
    {
        public T Data { get; set; }
    }

    /// <summary>Sends commands (such as "Dalrirel/AddRoundProgramCmd") to the server's message queue and returns its reply.</summary>
    public static class NetworkUtils
    {
        static async Task<string> PostAsync<TReq>(string path, TReq body, string secretId, string secretOpenId, string token)
        {
            using var client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (secretId != null) client.DefaultRequestHeaders.Add("SecretId", secretId);
            if (secretOpenId != null) client.DefaultRequestHeaders.Add("SecretOpenId", secretOpenId);
            var content = new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
            var message = await client.PostAsync("api/msmq/" + path, content);
            return message.IsSuccessStatusCode ? await message.Content.ReadAsStringAsync() : null;
        }

        /// <summary>Sends a command; null when the server can't be reached or refuses the token.</summary>
        public static async Task<MsmqResponse> SendMsmqAsync<TReq>(string path, TReq body, string secretOpenId, string token)
        {
            try
            {
                var text = await PostAsync(path, body, null, secretOpenId, token);
                return text == null ? null : JsonConvert.DeserializeObject<MsmqResponse>(text);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Sends a command that answers with data; null when the server can't be reached or refuses the token.</summary>
        public static async Task<MsmqResponse<TResp>> SendMsmqAysnc<TReq, TResp>(string path, TReq body, string secretId, string secretOpenId, string token)
        {
            try
            {
                var text = await PostAsync(path, body, secretId, secretOpenId, token);
                return text == null ? null : JsonConvert.DeserializeObject<MsmqResponse<TResp>>(text);
            }
            catch
            {
                return null;
            }
        }
    }
}
