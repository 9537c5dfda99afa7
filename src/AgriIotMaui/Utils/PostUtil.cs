using System.Net;
using System.Net.Http.Headers;

namespace AgriIotMaui.Utils
{
    /// <summary>Blocking requests with the signed-in user's token.</summary>
    public static class PostUtil
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>GETs url (param, when given, is its query) and waits: the status, whether it succeeded, and the reply text.</summary>
        public static (HttpStatusCode statusCode, bool state, string responseText) Get(string url, string param)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, string.IsNullOrEmpty(param) ? url : url + "?" + param);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
                using var response = client.Send(request);
                using var reader = new StreamReader(response.Content.ReadAsStream());
                return (response.StatusCode, response.IsSuccessStatusCode, reader.ReadToEnd());
            }
            catch (Exception ex)
            {
                return (0, false, ex.Message);
            }
        }
    }
}
