/*
 * Holds the water-fertilizer device pages' shared state and their server clients. LoginUser and
 * the settings come from static members. SettingService and IotCardService each map a call to a
 * relative path under AppSettings.BaseAddress, and DeviceServiceBase sends it. DeviceServiceBase
 * adds the signed-in token, uses one shared HttpClient, and reads the reply's Status, Msg and
 * Result. Most calls return a ServiceResult whose Data is the Result turned into a type by a
 * reader delegate; GetMenusAsync returns the converted list itself.
 */
using System.Net.Http.Headers;
using System.Text;
using AgriIotMaui.DataLogic;
using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;
using AgriIotMaui.Model.Devices;
using AgriIotMaui.Model.IotData;
using AgriIotMaui.Model.Menus;
using AgriIotMaui.Model.MonitorData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AgriIotMaui.Utils
{
    /// <summary>What the water-fertilizer device pages share: the signed-in user, their settings and their server clients.</summary>
    public static class DeviceStaticConfig
    {
        /// <summary>
        /// Null when there is no token; otherwise a new AppUser is built on each read, named by
        /// realName or, if that is null, userName.
        /// </summary>
        public static AppUser LoginUser => MauiProgram.userInfos?.token == null ? null : new AppUser { UserName = MauiProgram.userInfos.realName ?? MauiProgram.userInfos.userName };
        /// <summary>
        /// These instances are created once and shared by every page that reads them.
        /// </summary>
        public static DeviceSetting Setting { get; } = new DeviceSetting();
        public static SettingService SettingService { get; } = new SettingService();
        public static IotCardService IotCardService { get; } = new IotCardService();
    }

    public class DeviceSetting
    {
        public string EquipmentMenuTitle { get; set; } = "设备菜单";
    }

    /// <summary>A server answer: Data holds the typed result (a List of the model asked for).</summary>
    public class ServiceResult
    {
        /// <summary>
        /// True when the server's Status is not 0 or the call threw; Data is then left null.
        /// </summary>
        public bool Iserror { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// Holds the server's Msg, or the exception's message when the call failed.
        /// </summary>
        public string Msg { get; set; }
    }

    /// <summary>The device clients' HTTP part: sends the signed-in token and reads {Status, Msg, Result}.</summary>
    public abstract class DeviceServiceBase
    {
        /// <summary>
        /// One client serves every request; the token goes on each request rather than on the
        /// client, so a new sign-in is used from the next call on.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        protected static async Task<JObject> SendAsync(HttpMethod method, string path, object body = null)
        {
            // Standard relative Uri resolution: if BaseAddress has a path without a trailing
            // slash, that path's last segment is replaced by path.
            var request = new HttpRequestMessage(method, new Uri(new Uri(AppSettings.BaseAddress), path));
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
            if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await client.SendAsync(request);
            // A non-success HTTP status becomes an exception here; CallAsync catches it, but
            // callers of SendAsync alone get it thrown.
            if (!response.IsSuccessStatusCode) throw new HttpRequestException($"服务器错误({(int)response.StatusCode})");
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        protected static async Task<ServiceResult> CallAsync(HttpMethod method, string path, Func<JToken, object> read = null, object body = null)
        {
            try
            {
                var o = await SendAsync(method, path, body);
                // A non-zero Status is an error reply; its Msg is passed on and Result is not
                // read.
                if (o.Value<int>("Status") != 0) return new ServiceResult { Iserror = true, Msg = o.Value<string>("Msg") };
                // With no reader, as for commands, Data stays null and success shows only as
                // Iserror being false.
                return new ServiceResult { Data = read?.Invoke(o["Result"]), Msg = o.Value<string>("Msg") };
            }
            catch (Exception ex)
            {
                // Network, HTTP-status and JSON errors all end here, so callers test Iserror
                // instead of catching.
                return new ServiceResult { Iserror = true, Msg = ex.Message };
            }
        }

        /// <summary>
        /// Data becomes a List of T; for example GetLandsAsync yields a List of DeviceLand.
        /// </summary>
        protected static Task<ServiceResult> ListAsync<T>(string path) => CallAsync(HttpMethod.Get, path, r => r.ToObject<List<T>>());
    }

    /// <summary>Menus, machine state and settings, commands, the device list per land and the pump-room points.</summary>
    public class SettingService : DeviceServiceBase
    {
        /// <summary>
        /// Bypasses CallAsync, so Status is not checked and HTTP or parse exceptions reach the
        /// caller.
        /// </summary>
        public async Task<List<MenuDeviceChildrenNewProject>> GetMenusAsync()
            => (await SendAsync(HttpMethod.Get, "api/wf/menus"))["Result"].ToObject<List<MenuDeviceChildrenNewProject>>();

        public Task<ServiceResult> GetDeviceRunningState(string devCode) => ListAsync<DeviceRunningState>($"api/wf/machines/{devCode}/running-state");
        public Task<ServiceResult> GetDeviceRealtimeEnv(string devCode) => ListAsync<DeviceRealtimeEnv>($"api/wf/machines/{devCode}/env");
        public Task<ServiceResult> GetDeviceSettingsAsync(string devCode) => ListAsync<WaterFertilizerMachineSettingsModel>($"api/wf/machines/{devCode}/settings");

        /// <summary>
        /// Data is a dictionary with the single key "Valve", holding the Result's Valve object as a
        /// dictionary, or null when Result has none.
        /// </summary>
        public Task<ServiceResult> GetDeviceFarmLandIrrigationData(string devCode, string type)
            => CallAsync(HttpMethod.Get, $"api/wf/machines/{devCode}/irrigation?type={type}",
                r => new Dictionary<string, object> { ["Valve"] = r["Valve"]?.ToObject<Dictionary<string, object>>() });

        /// <summary>
        /// Posts the command id as {CmdId}; no reply data is read.
        /// </summary>
        public Task<ServiceResult> SendCloseValveCmd(string devCode, string cmdId)
            => CallAsync(HttpMethod.Post, $"api/wf/machines/{devCode}/commands", null, new { CmdId = cmdId });

        public Task<ServiceResult> GetLandsAsync() => ListAsync<DeviceLand>("api/wf/lands");

        /// <summary>The devices of one land, each as the item kind its card needs (the server's "Kind").</summary>
        public Task<ServiceResult> GetLandDevicesAsync(int landId) => CallAsync(HttpMethod.Get, $"api/wf/lands/{landId}/devices",
            r => r.Select(d => (Equipment)d.ToObject(typeof(DeviceTypeModel).Assembly.GetType("AgriIotMaui.DataLogic." + d["Kind"]) ?? typeof(DeviceTypeModel))).ToList());

        /// <summary>Opens or closes one switch of a device; point is the switch's state name on the card (BooleanValue, BooleanValueTwo...).</summary>
        public Task<ServiceResult> SwitchValveAsync(int deviceId, string point, bool on)
            => CallAsync(HttpMethod.Post, $"api/wf/devices/{deviceId}/switch", null, new { Point = point, On = on });

        public Task<ServiceResult> GetPumpPointsAsync(string devCode) => ListAsync<Pages.Device.WaterFertilizerTZ.BengFangSetingModel>($"api/wf/machines/{devCode}/pump-points");
        /// <summary>
        /// Sends the new value as {Value} with PUT; Data stays null.
        /// </summary>
        public Task<ServiceResult> SetPumpPointAsync(long pointId, string value) => CallAsync(HttpMethod.Put, $"api/wf/pump-points/{pointId}", null, new { Value = value });
    }

    /// <summary>A machine's IoT card: online state, controller status, parameters, and asking it to report.</summary>
    public class IotCardService : DeviceServiceBase
    {
        public Task<ServiceResult> GetDeviceOnline(string devCode) => ListAsync<DevOnline>($"api/wf/machines/{devCode}/online");
        public Task<ServiceResult> DeviceControllerStatusAsync(string devCode) => ListAsync<DeviceControllerStatusDTO>($"api/wf/machines/{devCode}/controller-status");
        public Task<ServiceResult> GetIotParams(string devCode) => ListAsync<IotParamModel>($"api/wf/machines/{devCode}/iot-params");
        /// <summary>
        /// A POST with no body and no reader, so only Iserror and Msg carry the outcome.
        /// </summary>
        public Task<ServiceResult> ReadDataAsync(string devCode) => CallAsync(HttpMethod.Post, $"api/wf/machines/{devCode}/read");
    }

    /// <summary>Where the device pages' pictures come from: the app's own image files.</summary>
    public static class ImgUrlConfig
    {
        public static string Combine(string file) => file;
        public static string Combine(string file, string color) => file;
    }
}
