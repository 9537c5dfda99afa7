/*
 * Sends the Address prepared by SetTiming to the timing endpoint and records the outcome in
 * Address.result.
 */
using System.Net.Http.Json;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Irrigation;
using AgriIotMaui.Services;

namespace AgriIotMaui.ViewModels.Irrigation
{
    /// <summary>Creates a timing program on the server.</summary>
    public class AddTimingViewModel
    {
        public Address Address { get; set; }

        /// <summary>
        /// Must run before TimingAddAsync, which posts Address and writes to it.
        /// </summary>
        public void SetTiming() => Address = new Address { EquipmentInfoItems = new(), Spans = new() };

        public async Task TimingAddAsync()
        {
            var client = await ServiceHelper.GetService<HttpService>().GetHttpHubClientAsync();
            var response = await client.PostAsJsonAsync("api/ProgTiming", Address);
            // 1 only when the HTTP call succeeds and the reply's code is 0; any other reply gives
            // 0. Exceptions from the post reach the caller.
            Address.result = response.IsSuccessStatusCode && (await response.Content.ReadFromJsonAsync<JsonResult<long>>())?.code == 0 ? 1 : 0;
        }
    }
}
