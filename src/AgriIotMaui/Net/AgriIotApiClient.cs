using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using AgriIotMaui.Model.Response.Business.WaterFertilizerTZ;
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Dtos;
using AgriIotMaui.Net.Dtos;

namespace AgriIotMaui.Net
{
    /// <summary>
    /// The land pages' client: organisations and lands on the server, with the signed-in user's bearer token.
    /// Every answer is {success, message, result}; a failed request gives null.
    /// </summary>
    public class AgriIotApiClient
    {
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };

        async Task<ResponseResult> SendAsync(HttpMethod method, string path, object body = null)
        {
            try
            {
                var request = new HttpRequestMessage(method, path);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
                if (body != null) request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
                var response = await client.SendAsync(request);
                if (!response.IsSuccessStatusCode) return null;
                return JsonSerializer.Deserialize<ResponseResult>(await response.Content.ReadAsStringAsync());
            }
            catch
            {
                return null;
            }
        }

        async Task<T> ResultAsync<T>(string path) where T : class
        {
            var response = await SendAsync(HttpMethod.Get, path);
            return response?.success == true ? response.result?.Deserialize<T>() : null;
        }

        /// <summary>The organisations the user may see: roots with their children.</summary>
        public Task<List<GroupDto>> GetUserGroup(string orgId, string userId)
            => ResultAsync<List<GroupDto>>($"api/land/usergroup?orgId={Uri.EscapeDataString(orgId ?? "")}&userId={Uri.EscapeDataString(userId ?? "")}");

        public Task<ResponseResult> AddLand(MyDatas land) => SendAsync(HttpMethod.Post, "api/land", land);

        public Task<ResponseResult> UpdateLand(LandInfo land) => SendAsync(HttpMethod.Put, $"api/land/{land.Id}", land);

        public Task<List<LandInfo>> GetLands() => ResultAsync<List<LandInfo>>("api/land");

        /// <summary>A land's measuring points with their latest values.</summary>
        public Task<List<LandDrip>> GetLandPoints(int landId) => ResultAsync<List<LandDrip>>($"api/land/{landId}/points");
    }
}
