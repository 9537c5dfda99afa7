/*
 * Drives device detail pages through the shared Driver and checks each user action against both
 * the rendered page and the server's Store. Each test opens its page with OpenDevice and waits for
 * the items to load. It then taps, types or picks through the Ui helpers and polls with
 * Driver.WaitFor until the page and the server agree. Store reads take Store.Lock, the same lock
 * the last test holds to keep the server busy while the pest-forecast page opens.
 */
using AgriIotMaui.Api.Models;
using AgriIotMaui.Bean;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Models;
using AgriIotMaui.Modles;
using AgriIotMaui.Pages.Device;
using AgriIotMaui.Pages.Device.DeviceInfo;
using AgriIotMaui.Views;

namespace AgriIotMaui.Tests
{
    /// <summary>
    /// Joins the "app" collection, so every test here shares one Driver and its server and app;
    /// with parallelization disabled assembly-wide, the tests run one at a time.
    /// </summary>
    [Collection("app")]
    public class DeviceInfoTests
    {
        readonly Driver d;
        public DeviceInfoTests(Driver driver) => d = driver;

        /// <summary>
        /// Reads a point's Value from the server's points collection under Store.Lock; ToString
        /// gives the text the asserts compare, such as 开启 or 10.
        /// </summary>
        string PointValue(int id) { lock (d.Store.Lock) return d.Store.Find("points", id)["Value"].ToString(); }

        [Fact]
        public async Task KillLampCommandCarriesTheTimeWindowAndThePageFollowsTheLamp()
        {
            var page = await d.OpenDevice<KillLampInfoPage>("杀虫灯", "一号杀虫灯");
            var tiles = d.All<CollectionView>().First();
            // The four items are the points plus the command row and the time-window row, which
            // are picked out below by DataType 1 and 2.
            await Driver.WaitFor(() => Ui.Items(tiles).Count == 4, "points, commands and time window");
            Assert.Contains(Ui.Items(tiles).Cast<KillLampModel>(), t => t.Name == "灯状态" && t.FullValue == "关闭");
            var window = Ui.Items(tiles).Cast<KillLampModel>().First(t => t.DataType == 2);
            Assert.Equal(("18", "00", "06", "00"), (window.StartHH, window.StartMM, window.StopHH, window.StopMM));

            // Realize builds the window row's view so its Pickers exist; the minute picker must
            // offer 60 entries, one per minute.
            var pickers = Ui.Walk(Ui.Realize(tiles, window)).OfType<Picker>().ToList();
            Assert.Equal(60, pickers.First(p => p.StyleId == "StartMM").Items.Count);
            // Setting SelectedItem acts as a user's pick; the start time 19:45 must then travel
            // with the next command and is checked after the 开启 tap.
            pickers.First(p => p.StyleId == "StartHH").SelectedItem = "19";
            pickers.First(p => p.StyleId == "StartMM").SelectedItem = "45";
            var commands = Ui.Walk(Ui.Realize(tiles, Ui.Items(tiles).Cast<KillLampModel>().First(t => t.DataType == 1))).OfType<Button>().ToList();
            // The command buttons must sit in grid columns 0, 1 and 2, in that order.
            Assert.Equal(new[] { 0, 1, 2 }, commands.Select(Grid.GetColumn));
            Ui.Tap(commands.First(b => b.Text == "开启"));
            // Waits for both ends at once: point 2401 on the server and a tile on the page must
            // both read 开启.
            await Driver.WaitFor(() => PointValue(2401) == "开启" && Ui.Items(tiles).Cast<KillLampModel>().Any(t => t.FullValue == "开启"), "lamp on, on the server and the page");
            // The command carries the picked window: the device's first prop attribute holds
            // 19:45, built from StartHH 19 and StartMM 45.
            lock (d.Store.Lock) Assert.Equal("19:45", d.Store.Find("devices", 207)["Props"][0]["Attributes"]["Value"].ToString());

            Ui.Tap(commands.First(b => b.Text == "停止"));
            await Driver.WaitFor(() => Ui.Items(tiles).Cast<KillLampModel>().Any(t => t.FullValue == "停止"), "lamp stopped");

            // Points without a tile, such as 工作时长, are listed in a separate ListView whose row
            // opens the value popup.
            var points = d.All<ListView>().First();
            Assert.Contains("工作时长", Ui.Texts(points));
            Driver.Pick<IotDevicePoint>(points, p => p.Name == "工作时长");
            var entry = d.All<CustomEntry>().First();
            // The popup counts as open once pop_view is visible and the entry shows the 0~24h
            // range hint.
            await Driver.WaitFor(() => page.FindByName<StackLayout>("pop_view").IsVisible && entry.Placeholder == "0~24h", "value popup");
            Ui.Type(entry, "10");
            d.Tap("确定");
            // Typing 10 must set point 2402 and show 10h, the value followed by its hour unit.
            await Driver.WaitFor(() => PointValue(2402) == "10" && d.Texts().Contains("10h"), "value written and shown");
        }

        [Fact]
        public async Task SlideValveSetsAPointInRangeAndCancelChangesNothing()
        {
            var page = await d.OpenDevice<SlideValveInfoPage>("滑阀", "一号滑阀");
            var list = d.All<CollectionView>().First();
            await Driver.WaitFor(() => Ui.Items(list).Count == 2, "points");
            var entry = d.All<CustomEntry>().First();
            var popup = page.FindByName<StackLayout>("pop_view");

            Driver.Pick<PointModel>(list, p => p.PointName == "开度");
            // Counts the dialogs first, so WaitDialogAfter matches only dialogs raised from here
            // on and not earlier ones with the same text.
            var dialogs = d.Dialogs.Count;
            d.Tap("确定");
            // Confirming with an empty entry is refused with a prompt to check the value.
            await d.WaitDialogAfter(dialogs, "请确认当前所选择数值无误再进行操作");
            Ui.Type(entry, "150");
            d.Tap("确定");
            // The server rejects 150 with 设置失败 and point 2501 keeps 30; 45 then goes through.
            await d.WaitDialogAfter(dialogs, "选择按钮后操作发生异常，异常原因：设置失败");
            Assert.Equal("30", PointValue(2501));
            Ui.Type(entry, "45");
            d.Tap("确定");
            // Success needs all three: server value 45, the list showing 45, and the popup hidden.
            await Driver.WaitFor(() => PointValue(2501) == "45" && Ui.Texts(list).Contains("45") && !popup.IsVisible, "value on the server and the list");

            Driver.Pick<PointModel>(list, p => p.PointName == "限位值");
            Assert.True(popup.IsVisible);
            Ui.Type(entry, "50");
            // 取消 closes the popup without sending 50, so point 2502 stays at 90.
            d.Tap("取消");
            await Driver.WaitFor(() => !popup.IsVisible, "popup closed");
            Assert.Equal("90", PointValue(2502));

            // Writes the server value directly, so the 80 can only reach the list through the
            // refresh behind more.png.
            lock (d.Store.Lock) d.Store.Find("points", 2502)["Value"] = "80";
            d.TapImage("more.png");
            await Driver.WaitFor(() => Ui.Texts(list).Contains("80"), "points synced from the server");
        }

        [Fact]
        public async Task PestForecastListsTheDevicesReportsAndAlarms()
        {
            var page = await d.OpenDevice<PestPredictDevicePage>("虫情预测", "一号虫情测报站");
            var list = d.All<CollectionView>().First();
            await Driver.WaitFor(() => Ui.Items(list).Count == 3, "reports and alarms");
            var texts = d.Texts();
            Assert.Contains("2026-12-13 08:00:00 稻飞虱 12头", texts);
            Assert.Contains("2026-12-13 08:05:00 报警：稻飞虱超过防治指标", texts);

            // 查看更多> opens the pop_view popup on the same page.
            d.Tap("查看更多>");
            await Driver.WaitFor(() => page.FindByName<StackLayout>("pop_view").IsVisible, "popup");

            // The reports load off the UI thread: while the server is busy the page is already open, empty.
            await page.Navigation.PopAsync(false);
            // After the pop, the device list is again the first CollectionView on the current
            // page.
            var devices = d.All<CollectionView>().First();
            using var held = new ManualResetEventSlim();
            using var release = new ManualResetEventSlim();
            // A worker holds Store.Lock for up to 5 s; held is set once the lock is taken, so the
            // pick below happens while the server cannot answer.
            var busy = Task.Run(() => { lock (d.Store.Lock) { held.Set(); release.Wait(5000); } });
            held.Wait();
            Driver.Pick<BaseDevice>(devices, x => x.name == "一号虫情测报站");
            // The page must appear within 1 s even though the server is stalled.
            page = await d.WaitPage<PestPredictDevicePage>(1000);
            list = d.All<CollectionView>().First();
            // With the server stalled, the list is still empty.
            Assert.Empty(Ui.Items(list));
            // Release lets the worker leave the lock; awaiting it ensures the lock is free before
            // waiting for the three items.
            release.Set();
            await busy;
            await Driver.WaitFor(() => Ui.Items(list).Count == 3, "reports and alarms after the server answered");
        }
    }
}
