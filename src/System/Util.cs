/*
 * Posts a named command with a JSON body to the server, then returns the reply as text, as a list
 * of JSON elements, or as an object of the requested type. Every call builds its request through
 * Request, which adds the signed-in user's token as a bearer header, and sends it through one
 * shared HttpClient.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System
{
    /// <summary>Sends a command (by name, with its JSON) to the server and reads its answer.</summary>
    public static class Util
    {
        static HttpRequestMessage Request(string cmd, string json)
        {
            // The path is resolved relative to BaseAddress, so a base whose path ends in "/app"
            // with no trailing slash loses "app", and the request goes to "/api/command/...".
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(AppSettings.BaseAddress), "api/command/" + cmd))
            {
                Content = new StringContent(json ?? "{}", Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
            return request;
        }

        static readonly HttpClient client = new HttpClient();

        public static async Task<string> Send(string cmd, string json = "{}")
        {
            var response = await client.SendAsync(Request(cmd, json));
            // A non-success status throws here, so the caller never receives the error body as
            // data.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>The same call, waiting for the answer (for callers that cannot wait asynchronously).</summary>
        public static string SendSync(string cmd, string json = "{}")
        {
            var response = client.Send(Request(cmd, json));
            response.EnsureSuccessStatusCode();
            return new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
        }

        public static async Task<IEnumerable<JsonElement>> GetData_Jarray(string cmd, string json = "{}")
            => JsonDocument.Parse(await Send(cmd, json)).RootElement.EnumerateArray().ToList();

        public static async Task<T> GetData<T>(string cmd, string json = "{}")
            => JsonConvert.DeserializeObject<T>(await Send(cmd, json));
    }
}
