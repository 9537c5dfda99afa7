using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace AgriIotMaui.Models.Service.Http
{
    /// <summary>The pump room page's client: a device's data tree and the commands the server passes on to the device.</summary>
    public class HttpService
    {
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };

        public HttpService()
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
        }

        /// <summary>A device's name and properties (each with its register code), by the device's code.</summary>
        public async Task<HttpDataTreeResponse> GetDataTreeAsync(string code)
        {
            var msg = await client.GetAsync($"api/device/tree/{Uri.EscapeDataString(code ?? "")}").ConfigureAwait(false);
            return msg.IsSuccessStatusCode ? await msg.Content.ReadFromJsonAsync<HttpDataTreeResponse>().ConfigureAwait(false) : null;
        }

        /// <summary>Sends a command ({commandType, content}) for the server to pass on.</summary>
        public async Task SendBengFangControlCommand(Dictionary<string, object> data)
        {
            await client.PostAsJsonAsync("api/device/command", data);
        }
    }

    /// <summary>A device of the data tree: its name, code and properties.</summary>
    public class HttpDataTreeResponse
    {
        public string Name { get; set; }
        public List<HttpDataTreeProp> Props { get; set; } = new();
    }

    /// <summary>A property of a device; its attributes hold its "RegisterCode".</summary>
    public class HttpDataTreeProp
    {
        public string Name { get; set; }
        public Dictionary<string, string> Attributes { get; set; } = new();
    }
}
