using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using AgriIotMaui.ParamsModel;
using CommunityToolkit.Maui.Alerts;

namespace AgriIotMaui.Utils
{
    /// <summary>A collection that takes a whole new content in one call.</summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void ReplaceRange(IEnumerable<T> items)
        {
            Clear();
            foreach (var item in items ?? Enumerable.Empty<T>()) Add(item);
        }
    }

    /// <summary>Short messages at the bottom of the screen.</summary>
    public static class AutoUtils
    {
        public static void ShowMessage(string message) => Toast.Make(message).Show();
    }

    /// <summary>The app-wide state of the farm pages: the theme, the farms, the chosen farm and its devices.</summary>
    public static class GlobalValues
    {
        public static ThemeModel Theme { get; set; }
        public static FarmsModel CurrentFarm { get; set; }
        public static List<DeviceModel> FarmDevices { get; private set; } = new();

        public static ThemeModel GetTheme() => Theme;
        public static FarmsModel GetCurrentFarm() => CurrentFarm;

        /// <summary>The farms: the groups of the signed-in user.</summary>
        public static async Task<List<FarmsModel>> GetFarmsAsync()
        {
            var res = await App.ApiClient.GetUserDeviceGroupAsync();
            return res.Status == 0 ? res.Result.Select(g => new FarmsModel { Code = g.Id, Name = g.Name }).ToList() : new();
        }

        /// <summary>Makes the farm the chosen one and loads its devices.</summary>
        public static async Task SelectFarmAsync(FarmsModel farm)
        {
            CurrentFarm = farm;
            FarmDevices = new();
            await RefreshFarmDevicesAsync();
        }

        /// <summary>Reads the chosen farm's devices from the server; a device already held takes its new state in place.</summary>
        public static async Task RefreshFarmDevicesAsync()
        {
            var rows = await NetWork.GetFarmSensorPoints(CurrentFarm.Code);
            FarmDevices = rows.Select(r =>
            {
                var d = FarmDevices.FirstOrDefault(x => x.Code == r.Code) ?? new DeviceModel { Code = r.Code };
                d.IsOnline = r.IsOnline;
                d.Online = r.IsOnline == "01";
                d.Name = r.Name;
                d.ComCode = r.Code;
                d.PointName = r.PointName;
                d.Rain = r.Value;
                d.BooleanValue = r.SwitchOn;
                d.UpdateTime = r.UpdateTime;
                return d;
            }).ToList();
        }
    }

    /// <summary>Opens a control page by its number.</summary>
    public static class ControlTopPageUtils
    {
        public static void EnterControlPage(int page)
        {
            // 11: the farm page.
            if (page == 11) Shell.Current.Navigation.PushAsync(new Pages.Device.FarmSensorPointsPage());
        }
    }

    /// <summary>The farm pages' server calls.</summary>
    public static class NetWork
    {
        public class FarmSensorPoint
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string IsOnline { get; set; }
            public string PointName { get; set; }
            public string Value { get; set; }
            public bool SwitchOn { get; set; }
            public string UpdateTime { get; set; }
        }

        public class AckResult
        {
            public int Code { get; set; }
            public string Msg { get; set; }
        }

        static HttpClient Client()
        {
            var client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
            return client;
        }

        public static async Task<List<FarmSensorPoint>> GetFarmSensorPoints(string farmCode)
        {
            using var client = Client();
            var msg = await client.GetAsync($"api/farms/{farmCode}/sensorpoints");
            return msg.IsSuccessStatusCode ? await msg.Content.ReadFromJsonAsync<List<FarmSensorPoint>>() : new();
        }

        /// <summary>Turns the farm's sensor points (by device code) on ("01") or off ("00"); Code 200 means done, after which the farm's devices are read again.</summary>
        public static async Task<AckResult> SensorPointUploadAck(string farmCode, string type, string onOff, List<string> codes)
        {
            try
            {
                using var client = Client();
                var msg = await client.PostAsJsonAsync($"api/farms/{farmCode}/sensorpoints/ack", new { Type = type, OnOff = onOff, Codes = codes });
                if (!msg.IsSuccessStatusCode) return null;
                var result = await msg.Content.ReadFromJsonAsync<AckResult>();
                if (result?.Code == 200) await GlobalValues.RefreshFarmDevicesAsync();
                return result;
            }
            catch (HttpRequestException) { return null; }
        }
    }
}
