using System.Net.Http.Headers;

namespace AgriIotMaui.Common
{
    /// <summary>
    /// The app's client for the device-group web API: posts a form with the signed-in user's token and hands the
    /// reply text to ok, or the reason of a failure to fail.
    /// </summary>
    public class WebClient
    {
        public static WebClient Instance { get; } = new WebClient();

        readonly HttpClient m_client = new HttpClient();

        public async Task PostRequest(string url, Dictionary<string, string> form, Action<string> ok, Action<string> fail)
        {
            string text;
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos.token);
                using var response = await m_client.SendAsync(request);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    fail(response.StatusCode.ToString());
                    return;
                }
            }
            catch (Exception ex)
            {
                fail(ex.Message);
                return;
            }
            ok(text);
        }
    }

    /// <summary>Addresses of the web APIs, taken from the server in AppSettings.</summary>
    public static class WebApi
    {
        /// <summary>host[:port] of the device-group web API.</summary>
        public static string EmqServer => new Uri(AppSettings.BaseAddress).Authority;
    }
}
