using AgriIotMaui.Api.Models;
using AgriIotMaui.Models;
using AgriIotMaui.Services;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System.Timing;

/// <summary>The timing pages' server calls (/api/ProgTiming) and the organisation and point choosers they share.</summary>
public static class TimingPrograms
{
    static async Task<JsonResult<T>> SendAsync<T>(HttpMethod method, string path)
    {
        var client = await ServiceHelper.GetService<HttpService>().GetHttpHubClientAsync();
        var response = await client.SendAsync(new HttpRequestMessage(method, path));
        var text = await response.Content.ReadAsStringAsync();
        return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<JsonResult<T>>(text) : new JsonResult<T> { code = -1, message = text };
    }

    public static async Task<List<TimingModel>> ListAsync()
        => (await SendAsync<List<TimingModel>>(HttpMethod.Get, "api/ProgTiming")).data ?? new();

    public static async Task<TimingModel> GetAsync(long id)
        => (await SendAsync<TimingModel>(HttpMethod.Get, $"api/ProgTiming/{id}")).data;

    /// <summary>Deletes the program once the user confirms; true when the server removed it.</summary>
    public static async Task<bool> DeleteAsync(Page page, TimingModel program)
    {
        if (!await page.DisplayAlert("提示", $"确定删除定时程序“{program.Name}”吗?", "确定", "取消")) return false;
        var result = await SendAsync<long>(HttpMethod.Delete, $"api/ProgTiming/{program.Id}");
        await ServiceHelper.GetService<IToastService>().ShowMessageAsync(result.code == 0 ? "删除成功" : "删除失败:" + result.message);
        return result.code == 0;
    }

    /// <summary>Lets the user choose one of their organisations; null when cancelled.</summary>
    public static async Task<DeviceGroup> PickOrgAsync(Page page)
    {
        var groups = (await App.ApiClient.GetUserDeviceGroupAsync()).Result ?? new();
        var name = await page.DisplayActionSheet("请选择组织", "取消", null, groups.Select(g => g.Name).ToArray());
        return groups.FirstOrDefault(g => g.Name == name);
    }

    /// <summary>Lets the user choose a control point of the organisation; null when cancelled.</summary>
    public static async Task<PointIdentity> PickPointAsync(Page page, long groupId)
    {
        var group = (await App.ApiClient.GetUserDeviceGroupAsync()).Result?.FirstOrDefault(g => g.Id == groupId.ToString());
        var points = (await App.ApiClient.GetIotControlPointsAsync(group?.Path ?? "")).Result ?? new();
        var names = points.Select(p => p.DeviceName + " " + p.Name).ToArray();
        var name = await page.DisplayActionSheet("请选择关联测点", "取消", null, names);
        return points.ElementAtOrDefault(Array.IndexOf(names, name));
    }
}
