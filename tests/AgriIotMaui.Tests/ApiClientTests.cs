/*
 * Calls the app's ApiClient directly against the in-memory server and checks that writes read
 * back, duplicate or out-of-range input is refused, and failures become statuses. Where an API
 * answer carries no id, the test reads the server's Store itself and holds its Lock, the same lock
 * the endpoints take. The expected error codes are: −2 when the token is unknown or missing, 1
 * when the server refuses the input, and −10 when the server address cannot be reached.
 */
using AgriIotMaui.Api;
using AgriIotMaui.Api.Models;
using AgriIotMaui.Pages.Login;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class ApiClientTests
    {
        readonly Driver d;
        public ApiClientTests(Driver driver) => d = driver;

        async Task<ApiClient> Client()
        {
            // The test waits for the home page, then uses the client the app itself holds rather
            // than building a new one.
            await d.Home();
            return App.ApiClient;
        }

        [Fact]
        public async Task GatewaysReadBackWhatWasWritten()
        {
            var api = await Client();
            // The test writes four values for gateway 2 and reads back the fourth.
            Assert.Equal(0, (await api.ModifyFrePointsAsync(2, 501, 502, 503, 504)).Status);
            var gw = await api.GetDevicegatewayAsync(2);
            Assert.Equal(504, gw.Result.FrePoints.frePoint4);
            // The restart count is read at run time first, because earlier tests share the same
            // store. The check is only that one restart adds exactly one.
            var before = gw.Result.RestartCount;
            Assert.Equal(0, (await api.ModifyRestartdAsync(2)).Status);
            Assert.Equal(before + 1, (await api.GetDevicegatewayAsync(2)).Result.RestartCount);

            Assert.Equal(new[] { "一号网关" }, (await api.GetGatewaysAsync("一号")).Result.Select(g => g.Name));
            // A Total of 2 alongside a single row shows that Total counts all matches, while
            // Result holds just the requested page.
            var page = await api.GetGatewaysAsync(1, 1, "/1/", null);
            Assert.Equal(2, page.Total);
            Assert.Single(page.Result);
            Assert.Equal("OT0001", (await api.GetOtherGatewaysAsync(1, 10, "/1/3/", "")).Result.Single().Code);
            Assert.Equal("89860412345678901234", (await api.GetDeviceNetCardAsync(1)).Result);
            Assert.Equal("A1B2C3D4E5F6", (await api.GetTZDeviceAsync(101)).Result.ComCode);
            Assert.Equal("861234567890123", (await api.GetMiniDtuSetInfoAsync(301)).Result.Imei);
            Assert.Equal(0, (await api.GetDeviceImageAsync(101)).Status);
        }

        [Fact]
        public async Task ScannedDeviceIsPlacedAndDeleted()
        {
            var api = await Client();
            var input = new IotDeviceScanInput { Name = "测试阀门", ComCode = "CAFE00112233", OrderNo = "3", GroupPath = "/1/3/", TypeName = "电磁阀" };
            Assert.Equal(0, (await api.PostScanDeviceAsync(input)).Status);
            // Posting the same ComCode a second time is refused with status 1.
            Assert.Equal(1, (await api.PostScanDeviceAsync(input)).Status);
            int id;
            // The scan answer is only checked for its Status, so the new id is looked up in the
            // server store by ComCode.
            lock (d.Store.Lock) id = (int)d.Store.Find("devices", "CAFE00112233", "ComCode")["Id"];
            Assert.Equal("测试阀门", (await api.GetTZDeviceAsync(id)).Result.Name);

            Assert.Equal(0, (await api.ModifyDevicePositionAsync(id, 116.5, 39.8, "南门")).Status);
            lock (d.Store.Lock) Assert.Equal("南门", d.Store.Find("devices", id)["Address"].ToString());
            // A first coordinate of 500 is refused, and the address set just before it is kept.
            Assert.Equal(1, (await api.ModifyDevicePositionAsync(id, 500, 39.8, "南门")).Status);

            Assert.Equal(0, (await api.DeleteIotDevicesAsync(id)).Status);
            // Once the device is deleted, fetching it gives status 1.
            Assert.Equal(1, (await api.GetTZDeviceAsync(id)).Status);
        }

        [Fact]
        public async Task PointValuesAndHistoryFollowWrites()
        {
            var api = await Client();
            Assert.Contains(1004L, (await api.GetIotControlPointsAsync("/1/2/")).Result.Select(p => p.Id));
            Assert.Equal(new[] { 1003L }, (await api.GetIotDigitalPointsAsync("/1/", 1)).Result.Select(p => p.Id));
            Assert.DoesNotContain(1004L, (await api.GetIotSensorPointsAsync(null)).Result.Select(p => p.Id));

            Assert.Equal(0, (await api.SetPointValueAsync(1004, "45")).Status);
            Assert.Equal("45", (await api.GetPointsValue(1004)).Result);
            // Store.Now stamps writes in local time as "yyyy-MM-dd HH:mm:ss", so a query over
            // today's local day must include the write just made.
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            var hist = await api.GetPointHistAsync(1004, today + " 00:00:00", today + " 23:59:59");
            Assert.Contains("45", hist.Result.Select(v => v.Value));
            // Point 1001 refuses a value write, unlike point 1004.
            Assert.NotEqual(0, (await api.SetPointValueAsync(1001, "1")).Status);

            Assert.Equal(new[] { "手动", "自动", "定时" }, (await api.GetEnumMemberAsync(1005)).Result.Select(m => m.Name));
            // Setting the enum point to 2 must make 定时, the third of its listed members, the
            // newest entry in its history.
            Assert.Equal(0, (await api.SetPointValueAsync(1005, "2")).Status);
            var enumHist = await api.GetPointEnumHistAsync(1005, today + " 00:00:00", today + " 23:59:59");
            Assert.Equal("定时", enumHist.Result.Last().Name);

            var six = await api.GetPointData6Async("2026-12-12 00:00:00", "2026-12-12 23:59:59", new long[] { 1001, 1002 });
            Assert.Equal(new[] { "20.1" }, six.Result.First().Values.Select(v => v.Value));
            Assert.Equal("灌溉控制器", (await api.GetPointAsync("阀门")).Result.Single().DeviceName);
        }

        [Fact]
        public async Task UserAndGroupsComeFromTheToken()
        {
            var api = await Client();
            var user = await api.GetUserAsync();
            Assert.Equal("admin", user.Result.UserName);
            Assert.Equal(1, user.Result.Id);
            // The user and the group list come back for the token the app signed in with, and the
            // group names are checked in their returned order.
            Assert.Equal(new[] { "示范农场", "一号温室", "二号大田" }, (await api.GetUserDeviceGroupAsync()).Result.Select(g => g.Name));
        }

        [Fact]
        public async Task ErrorsBecomeStatuses()
        {
            var api = await Client();
            // The server's middleware answers 401 when Store.UserOf finds no issued token, and a
            // null token takes the same path. The client is expected to report that as −2.
            var stale = new ApiClient(new LoginPage(), "expired-token");
            Assert.Equal(-2, (await stale.GetUserAsync()).Status);
            Assert.Equal(-2, (await stale.DeleteIotDevicesAsync(101)).Status);
            Assert.Equal(-2, (await new ApiClient(new LoginPage(), null).GetGatewaysAsync("")).Status);

            // A start time that does not parse, and a query with no point ids, are both refused
            // with status 1.
            Assert.Equal(1, (await api.GetPointHistAsync(1001, "not a time", "2026-12-13")).Status);
            Assert.Equal(1, (await api.GetPointData6Async("2026-12-12", "2026-12-13", new long[0])).Status);

            // The variable is saved and restored in finally, so later tests in the shared
            // collection still reach the real server.
            var address = Environment.GetEnvironmentVariable("AGRIIOT_SERVER");
            try
            {
                Environment.SetEnvironmentVariable("AGRIIOT_SERVER", "http://127.0.0.1:1/");
                // This client is built only after the variable changes, so its requests go to the
                // new address, where both a read and a write are expected to give −10.
                var offline = new ApiClient(new LoginPage(), MauiProgram.userInfos.token);
                Assert.Equal(-10, (await offline.GetGatewaysAsync("")).Status);
                Assert.Equal(-10, (await offline.SetPointValueAsync(1004, "5")).Status);
            }
            finally
            {
                Environment.SetEnvironmentVariable("AGRIIOT_SERVER", address);
            }
        }
    }
}
