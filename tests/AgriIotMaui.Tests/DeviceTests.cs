/*
 * Exercises device pages one user action at a time and checks the result both on the page and in
 * the server's Store, reached through the shared Driver. Each test opens its page with OpenDevice,
 * waits for loading, then taps, types or picks and polls until the expected value shows. Toast and
 * dialog waits take a count first, so only new messages match. Store reads go through PointValue,
 * Device and Motor under Store.Lock. The pump-room tests depend on real time, because the page
 * times out a command after ten seconds without a pushed status.
 */
using System.Text.Json.Nodes;
using AgriIotMaui.Data.Models;
using AgriIotMaui.Pages.BasePage;
using AgriIotMaui.Pages.Device;
using AgriIotMaui.Pages.Home.Basic;
using AgriIotMaui.ParamsModel;
using AgriIotServer;

namespace AgriIotMaui.Tests
{
    /// <summary>
    /// Shares the one Driver fixture with the other "app" tests; with parallelization disabled,
    /// they run one after another.
    /// </summary>
    [Collection("app")]
    public class DeviceTests
    {
        readonly Driver d;
        public DeviceTests(Driver driver) => d = driver;

        /// <summary>
        /// Reads a point's server value under Store.Lock as text, such as 95 or 42.
        /// </summary>
        string PointValue(int id) { lock (d.Store.Lock) return d.Store.Find("points", id)["Value"].ToString(); }
        /// <summary>
        /// Looks up a device node by id under Store.Lock; callers that index into it wrap the read
        /// in the lock as well.
        /// </summary>
        JsonObject Device(int id) { lock (d.Store.Lock) return d.Store.Find("devices", id); }

        [Fact]
        public async Task ControlPointsShowAlarmsAndOpenTheirPages()
        {
            await d.OpenDevice<ControlSensorPointsPage>("控制测点", "控制测点站");
            var list = d.All<CollectionView>().First();
            // Five items: a device row followed by the points. The test tells them apart by type,
            // SensorPointModel for readings and DigitalWriteDataModel for writable points.
            await Driver.WaitFor(() => Ui.Items(list).Count == 5, "device row and points");
            var co2 = Ui.Items(list).OfType<SensorPointModel>().First(p => p.PointName == "二氧化碳");
            // The test expects a red level colour on the 二氧化碳 point, and texts that include 1200
            // along with both an over-limit label and a normal one.
            Assert.Equal(Colors.Red, co2.ConvLevelColor);
            var texts = d.Texts();
            Assert.Contains("1200", texts);
            Assert.Contains("超上限", texts);
            Assert.Contains("正常", texts);

            // A reading point opens WorkInput showing its value 28.5; popping returns to the same
            // list.
            Driver.Pick<SensorPointModel>(list, p => p.PointName == "空气温度");
            await d.WaitPage<WorkInput>();
            await Driver.WaitFor(() => d.Texts().Contains("28.5"), "read value");
            await d.Page.Navigation.PopAsync();

            Driver.Pick<DigitalWriteDataModel>(list, p => p.PointName == "补光时长");
            await d.WaitPage<WorkOutput>();
            // Counts the toasts first, so WaitToast only matches toasts raised after this point.
            var toasts = Driver.Toasts.Count;
            d.Tap("确定");
            // Confirming with nothing typed gives 请输入数值 and writes nothing.
            await d.WaitToast(toasts, "请输入数值");
            // Finds the entry by its 0~600min placeholder.
            d.Type("0~600min", "95");
            d.Tap("确定");
            await d.WaitToast(toasts, "设置成功");
            Assert.Equal("95", PointValue(2104));
            await d.Page.Navigation.PopAsync();
            // Back on the list, the point row must show 95 without a manual refresh.
            Assert.Contains("95", Ui.Texts(list));
        }

        [Fact]
        public async Task PublicToiletTilesOpenTheirHistory()
        {
            await d.OpenDevice<PublicToiletPage>("公共厕所", "一号公厕");
            // The tiles show values with their units, 0.8ppm and 35人.
            await Driver.WaitFor(() => d.Texts().Contains("0.8ppm") && d.Texts().Contains("35人"), "tiles");

            // Tapping the tile caption opens that reading's history.
            d.Tap("氨气浓度");
            await d.WaitPage<HistoricalDataPage>();
            // Single also asserts that the history page holds exactly one CollectionView.
            var list = d.All<CollectionView>().Single();
            await Driver.WaitFor(() => Ui.Items(list).Count == 3, "the seed's history of the last days");
            // Only the ppm texts are compared, and they must come in the order 0.6, 1.2, 0.9.
            Assert.Equal(new[] { "0.6ppm", "1.2ppm", "0.9ppm" }, Ui.Texts(list).Where(t => t.EndsWith("ppm"))); // newest first
        }

        [Fact]
        public async Task SingleChannelMachineSwitchModeAndValueGoToTheServer()
        {
            var page = await d.OpenDevice<SingleChannelSFJPage>("单通道水肥机", "单通道水肥机一号");
            // The tiles show 自动 as each point loads; the switch row above them is bound only at the load's end.
            await Driver.WaitFor(() => d.Texts().Contains("自动") && d.All<Label>().Any(l => l.Text == "手自动"), "auto/manual switch");

            // Toggling 手自动 must write 0 to point 2301 and show 手动 on the page.
            d.Tap("手自动");
            await Driver.WaitFor(() => PointValue(2301) == "0" && d.Texts().Contains("手动"), "manual on the server and the page");

            // Tapping the current mode label opens the type_listview run-mode list.
            d.Tap("温度联动");
            var modes = page.FindByName<ListView>("type_listview");
            await Driver.WaitFor(() => Ui.Items(modes).Count == 3, "run modes");
            // Index 2 is the third mode; it must write 3 to point 2302 and relabel lbl_model as
            // 水肥量.
            Ui.Select(modes, 2);
            await Driver.WaitFor(() => PointValue(2302) == "3" && page.FindByName<Label>("lbl_model").Text == "水肥量", "mode written and shown");
            // That mode swaps the visible input: grid_shuifeiji is shown and grid_damp is hidden.
            Assert.True(page.FindByName<Grid>("grid_shuifeiji").IsVisible);
            Assert.False(page.FindByName<Grid>("grid_damp").IsVisible);

            // more.png opens the value entry; confirming it empty raises the 请输入数据 dialog.
            d.TapImage("more.png");
            d.Tap("确定");
            await d.WaitDialog(x => x.Message == "请输入数据");
            Ui.Type(page.FindByName<Entry>("Entry_Number"), "42");
            d.Tap("确定");
            // 42 must reach point 2303 and show as 42℃.
            await Driver.WaitFor(() => PointValue(2303) == "42" && d.Texts().Contains("42℃"), "value written and shown");
        }

        [Fact]
        public async Task PumpRoomMotorsFollowTheCommandsAndThePushedStatus()
        {
            var page = await d.OpenDevice<BengFangControlPage>("泵房控制器", "一号泵房");
            await Driver.WaitFor(() => d.Texts().Contains("一号泵房"), "title");

            // Tapping the sw_open_1 grid sends the start command. The pushed status then turns the
            // open model on, the close model off and the indicator green.
            Ui.Tap(page.FindByName<Grid>("sw_open_1"));
            await Driver.WaitFor(() => page.OneElecOpenModel.BooleanValue && !page.OneElecCloseModel.BooleanValue
                && page.FindByName<ActivityIndicator>("indicator_1").Color == Colors.Green, "motor 1 running, pushed");
            // Litemlist index 0 is motor 1's on/off flag on server device 204.
            lock (d.Store.Lock) Assert.True(Device(204)["Status"]["Litemlist"][0].GetValue<bool>());
            await Driver.WaitFor(() => d.Texts().Contains("1号电机有功功率") && d.Texts().Contains("15") && d.Texts().Contains("0.35"), "readings");
            // The first four NormalModel entries are the switches, in order, ahead of the
            // readings.
            Assert.Equal(new[] { "一号电机开", "一号电机关", "二号电机开", "二号电机关" }, page.NormalModel.Take(4).Select(m => m.Name));

            Ui.Tap(page.FindByName<Grid>("sw_close_1"));
            // The stop is seen when the pushed outlet pressure 出口压力 reads 0.
            await Driver.WaitFor(() => page.NormalModel.Any(m => m.Name == "出口压力" && m.Value == "0"), "motor 1 stopped, pushed");
            // After the stop push, the model list still holds 8 entries.
            Assert.Equal(8, page.NormalModel.Count);
            Assert.True(!page.OneElecOpenModel.BooleanValue && page.OneElecCloseModel.BooleanValue);
            lock (d.Store.Lock) Assert.False(Device(204)["Status"]["Litemlist"][0].GetValue<bool>());
        }

        /// <summary>
        /// Reads a motor's flag from device 204's Status.Litemlist under the lock: index 0 is motor
        /// 1 and index 1 is motor 2.
        /// </summary>
        bool Motor(int index) { lock (d.Store.Lock) return Device(204)["Status"]["Litemlist"][index].GetValue<bool>(); }

        [Fact]
        public async Task PumpRoomCommandAfterTenSilentSecondsTimesOut()
        {
            var page = await d.OpenDevice<BengFangControlPage>("泵房控制器", "一号泵房");
            // A pushed status restarts the ten seconds: a command 11 s after the page appeared, 5.5 s after a push, goes out.
            await Task.Delay(5500);
            Ui.Tap(page.FindByName<Grid>("sw_open_1"));
            // The start push restarts the ten-second window.
            await Driver.WaitFor(() => Motor(0) && page.NormalModel.Any(m => m.Name == "出口压力"), "motor 1 started, pushed");
            // This tap comes 5.5 s after that push, still inside the window.
            await Task.Delay(5500);
            Ui.Tap(page.FindByName<Grid>("sw_open_2"));
            await Driver.WaitFor(() => Motor(1) && !page.TwoElecCloseModel.BooleanValue, "motor 2 started, pushed");

            // Ten silent seconds later a command times out: nothing is sent and the tapped switch goes back to off.
            await Task.Delay(10500);
            // sw_close_2 is tapped 10.5 s after the last push, so the timeout popup must appear.
            Ui.Tap(page.FindByName<Grid>("sw_close_2"));
            await Driver.WaitFor(() => d.Texts().Contains("设备10秒断联关闭, 请重新控制"), "timeout popup");
            // The tapped switch is back off, and motor 2 is still on at the server, so no stop
            // went out.
            Assert.False(page.TwoElecCloseModel.BooleanValue);
            Assert.True(Motor(1));
            // Accepting the popup shows the page again.
            d.Tap("确定");
            await d.WaitPage<BengFangControlPage>();

            // The page appears again with its four switches once each, and its commands go out again.
            Assert.Equal(new[] { "一号电机开", "一号电机关", "二号电机开", "二号电机关" }, page.NormalModel.Select(m => m.Name));
            // After the page reappears, both stop commands take effect and leave both motors off
            // at the server.
            Ui.Tap(page.FindByName<Grid>("sw_close_1"));
            Ui.Tap(page.FindByName<Grid>("sw_close_2"));
            await Driver.WaitFor(() => !Motor(0) && !Motor(1), "motors stopped");
        }

        [Fact]
        public async Task FarmSensorPointsBatchOnNeedsSelectionModeAndADevice()
        {
            var page = await d.OpenDevice<FarmSensorPointsPage>("农场传感测点", "东区传感测点");
            var farms = d.All<Picker>().First();
            // Waits until the picker has both its source and its rendered items, so the selection
            // below lands on a filled picker.
            await Driver.WaitFor(() => farms.ItemsSource?.Count > 0 && farms.Items.Count == farms.ItemsSource.Count, "farms");
            // Right after the list the page sets its chosen farm (none yet), which would undo a pick made in between;
            // nothing shows that step, so give it a moment.
            await Task.Delay(100);
            // Picks the 一号温室 farm as a user would, by setting SelectedItem.
            farms.SelectedItem = farms.ItemsSource.Cast<FarmsModel>().First(f => f.Name == "一号温室");
            var list = d.All<CollectionView>().First();
            // That farm's list holds two devices, one online and one offline.
            await Driver.WaitFor(() => Ui.Items(list).Count == 2 && d.Texts().Contains("在线 1  离线 1"), "farm devices");

            var toasts = Driver.Toasts.Count;
            // 全开 outside selection mode is refused with 请点击切换.
            d.Tap("全开");
            await d.WaitToast(toasts, "请点击切换");
            // 切换 enters selection mode; 全开 with nothing picked then gives 请选择传感测点.
            d.Tap("切换");
            d.Tap("全开");
            await d.WaitToast(toasts, "请选择传感测点");

            // With FSP0001 picked, 全开 must switch only device 205 on, while 206 stays off.
            Driver.Pick<DeviceModel>(list, x => x.Code == "FSP0001");
            d.Tap("全开");
            await d.WaitToast(toasts, "控制成功");
            lock (d.Store.Lock) Assert.True(Device(205)["SwitchOn"].GetValue<bool>());
            Assert.False(Device(206)["SwitchOn"].GetValue<bool>());
            // The picked row's BooleanValue must follow the server.
            await Driver.WaitFor(() => Ui.Items(list).Cast<DeviceModel>().First(x => x.Code == "FSP0001").BooleanValue, "device shows on");
        }
    }
}
