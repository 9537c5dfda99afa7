/*
 * UI tests for water and fertilizer devices: the device list per land, the machine operation
 * page's start, stop and mode commands, and the pump settings page. Each test acts through the
 * Driver and checks both the screen and the device records in d.Store, read under the store's
 * lock. Before a command, a step captures the 启动 button and passes it to d.WaitReload, then looks
 * the button up again. Tests that switch a machine to manual mode switch it back to auto
 * afterwards.
 */
using System.Text.Json.Nodes;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Host;
using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ;
using OperationPage = AgriIotMaui.Pages.Device.DeviceControlPage;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class WaterFertilizerTests
    {
        readonly Driver d;
        public WaterFertilizerTests(Driver driver) => d = driver;

        /// <summary>
        /// Device finds the record by id. Field is true only when that field holds a true bool, so
        /// a missing field reads false. The lock is reentrant, so Field can hold it while calling
        /// Device.
        /// </summary>
        JsonObject Device(int id) { lock (d.Store.Lock) return d.Store.Find("wfDevices", id); }
        bool Field(int id, string name) { lock (d.Store.Lock) return Device(id)[name]?.GetValue<bool>() == true; }

        async Task<CollectionView> OpenList()
        {
            await d.Home();
            d.Tap("水肥设备");
            var page = await d.WaitPage<DeviceControlPage>();
            // The page's first CollectionView lists the lands and its last lists the devices of
            // the selected land, which fill after the page appears.
            var list = Ui.All<CollectionView>(page).Last();
            await Driver.WaitFor(() => Ui.Items(list).Count > 0, "devices of the first land");
            return list;
        }

        Task<OperationPage> OpenMachine(string name) => d.OpenMachine(name);

        [Fact]
        public async Task DeviceListShowsCardsPerTypeSwitchesAValveAndRefreshes()
        {
            var list = await OpenList();
            var lands = Ui.All<CollectionView>(d.Page).First();
            Assert.Equal(new[] { "一号地块", "二号地块" }, Ui.Texts(lands).ToArray());

            var items = Ui.Items(list).Cast<Equipment>().ToList();
            // Each device type has its own card, so 双控电磁阀 is shown by a ShuangkongDCFItemView.
            Assert.IsType<ShuangkongDCFItemView>(Ui.Realize(list, items.First(i => i.Name == "双控电磁阀")));
            var valve = items.OfType<DeviceTypeModel>().First(i => i.Name == "一号电磁阀");
            var row = Ui.Realize(list, valve);
            Assert.Contains("DCF0001", Ui.Texts(row));
            Assert.False(Ui.All<Switch>(row).Single().IsToggled);

            var spinnerShown = false;
            // Records whether Switching1 ever became true, since it is false again once the valve
            // has opened.
            valve.PropertyChanged += (s, e) => spinnerShown |= e.PropertyName == "Switching1" && valve.Switching1;
            d.TapSwitch(row, 0);
            await Driver.WaitFor(() => valve.BooleanValue && !valve.Switching1, "valve opened");
            Assert.True(spinnerShown);
            Assert.True(Field(1, "BooleanValue"));
            Assert.True(Ui.All<Switch>(row).Single().IsToggled);

            // Selecting index 1 loads the second land's devices.
            Ui.Select(lands, 1);
            await Driver.WaitFor(() => Ui.Items(list).Cast<Equipment>().Any(e => e.Name == "温湿度站"), "second land's devices");
            var feedback = Ui.Items(list).Cast<Equipment>().First(e => e.Name == "双路反馈阀");
            Assert.Contains("二路阀门", Ui.Texts(Ui.Realize(list, feedback)));
            // A server-side change to device 7, made with no user action, must appear through the
            // list's own refresh. The wait allows 12000 ms.
            lock (d.Store.Lock) Device(7)["FullValue"] = "19.9℃";
            await Driver.WaitFor(() => Ui.Texts(list).Contains("19.9℃"), "the list's refresh loop", 12000);
        }

        [Fact]
        public async Task OperationPageShowsTheMachineStartsStopsAndSwitchesMode()
        {
            var page = await OpenMachine("一号水肥机");
            // Finds the current 启动 button each time it is called, because each round looks it up
            // again after the reload.
            Button Menu() => d.All<Button>().First(b => b.Text == "启动");
            var texts = d.Texts();
            Assert.Contains("设备ID：4", texts);
            Assert.Contains("0.0m³/h", texts);
            Assert.Contains("信号强度：26", texts);
            // Readings are compared as formatted text, including the empty slots after the three
            // humidities.
            Assert.Contains("湿度(%)：35.2 / 38.4 / 40.1 /  /  / ", texts);

            // The queued 确定 answers the start confirmation. The test then checks that both the
            // question and the sent notice were shown.
            d.Answers.Enqueue("确定");
            var menu = Menu();
            d.Tap("启动");
            await d.WaitDialog(x => x.Message == "指令已下发");
            Assert.Contains(d.Dialogs, x => x.Message == "确定启动吗？");
            Assert.True(Field(4, "IsRunning"));
            await d.WaitReload(page, menu);
            menu = Menu();
            d.Tap("关闭");
            await Driver.WaitFor(() => !Field(4, "IsRunning"), "stop command");
            await d.WaitReload(page, menu);

            Assert.Contains("加载成功", d.Texts());
            menu = Menu();
            // The mode button asks before switching to manual, after which ADMode is on.
            d.Tap("手自动");
            await d.WaitDialog(x => x.Message == "确定设置 手动 模式吗？");
            await Driver.WaitFor(() => Field(4, "ADMode"), "manual mode on the server");
            await d.WaitReload(page, menu);
            Assert.True(d.Texts().Contains("加载成功") && d.All<Switch>().Single().IsToggled);
            // Cancelling the switch to auto turns the switch back on and leaves ADMode set.
            d.Answers.Enqueue("取消");
            d.All<Switch>().Single().IsToggled = false;
            await d.WaitDialog(x => x.Message == "确定设置 自动 模式吗？");
            await Driver.WaitFor(() => d.All<Switch>().Single().IsToggled, "switch back after cancel");
            Assert.True(Field(4, "ADMode"));
            await Task.Delay(100); // the handler finishes right after the switch turns back
            Assert.Single(d.Dialogs, x => x.Message == "确定设置 手动 模式吗？"); // turning back asks nothing more
            menu = Menu();
            // Switching off again, without cancelling, returns the machine to auto mode.
            d.All<Switch>().Single().IsToggled = false;
            await Driver.WaitFor(() => !Field(4, "ADMode"), "auto mode again");
            await d.WaitReload(page, menu);

            await Driver.WaitFor(() => d.Texts().Contains("统计"), "menu");
            d.Tap("统计");
            await d.WaitPage<AgriIotMaui.Pages.Device.WaterFertilizerTZ.Statistic.WaterFertilizerDataStatisticPage>();
            Assert.Contains("查询", d.Texts());
        }

        [Fact]
        public async Task ManualModeRefusesStartAndAFailedCommandIsShown()
        {
            await OpenMachine("二号水肥机");
            d.Tap("启动");
            // 二号水肥机 is in manual mode, so start is refused before any command, and none is stored
            // for its DevCode.
            await d.WaitDialog(x => x.Message == "当前模式为手动，请先切换到自动模式");
            lock (d.Store.Lock) Assert.DoesNotContain(d.Store.Items("wfCommands"), c => c["DevCode"]?.ToString() == "1010002");

            var page = await OpenMachine("三号水肥机");
            d.Tap("启动");
            // 三号水肥机's start fails with an error dialog. IsRunning stays false and the spinner goes
            // away.
            var error = await d.WaitDialog(x => x.Title == "错误");
            Assert.Equal("设备离线，指令下发失败", error.Message);
            Assert.False(Field(6, "IsRunning"));
            await Driver.WaitFor(() => !Ui.All<ActivityIndicator>(page).Single().IsVisible, "spinner hidden");

            // A failed mode command also shows an error, and the switch reverts to off.
            d.All<Switch>().Single().IsToggled = true;
            await Driver.WaitFor(() => d.Dialogs.Count(x => x.Title == "错误") == 2, "failed mode command");
            Assert.False(d.All<Switch>().Single().IsToggled);
            Assert.False(Field(6, "ADMode"));
        }

        [Fact]
        public async Task StartIsRefusedWhileTheReloadAfterManualModeRuns()
        {
            var page = await OpenMachine("一号水肥机");
            var loading = Ui.All<ActivityIndicator>(page).Single();
            var menu = d.All<Button>().First(b => b.Text == "启动");
            // The reload after the command waits on a busy server, as over a slow network.
            var held = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var reloading = false;
            // Runs on each dialog shown. On 指令已下发 it starts a thread that takes the store lock
            // until release is set, and waits until the lock is held, so the following reload has
            // to wait on the store.
            void Hold(DialogRequest r)
            {
                if (r.Message != "指令已下发") return;
                new Thread(() => { lock (d.Store.Lock) { held.Set(); release.Wait(); } }).Start();
                held.Wait();
            }
            // Becomes true once the spinner hides after the hold began. The wait below then needs
            // the spinner visible again, so the reload is under way.
            loading.PropertyChanged += (s, e) => reloading |= e.PropertyName == "IsVisible" && held.IsSet && !loading.IsVisible;
            d.Host.DialogShown += Hold;
            // The finally removes Hold and sets release even when an assertion fails. Without it,
            // the holding thread would keep the store locked.
            try
            {
                d.All<Switch>().Single().IsToggled = true;
                await Driver.WaitFor(() => reloading && loading.IsVisible, "reload under way");
                // A start tapped mid-reload must still be refused for manual mode. 取消 is queued so
                // that, if the confirmation shows instead, nothing is sent.
                d.Answers.Enqueue("取消");
                d.Tap("启动");
                var shown = await d.WaitDialog(x => x.Message == "当前模式为手动，请先切换到自动模式" || x.Message == "确定启动吗？");
                Assert.Equal("当前模式为手动，请先切换到自动模式", shown.Message);
            }
            finally { d.Host.DialogShown -= Hold; release.Set(); }
            await d.WaitReload(page, menu);
            Assert.False(Field(4, "IsRunning"));

            menu = d.All<Button>().First(b => b.Text == "启动");
            // Returns the machine to auto mode on the server.
            d.All<Switch>().Single().IsToggled = false;
            await Driver.WaitFor(() => !Field(4, "ADMode"), "auto mode again");
            await d.WaitReload(page, menu);
        }

        [Fact]
        public async Task PumpSettingsListPointsAndWriteAWritableOne()
        {
            await OpenMachine("一号水肥机");
            d.Tap("配置");
            var page = await d.WaitPage<AgriIotMaui.Pages.Device.ProSetPage>();
            var list = Ui.All<CollectionView>(page).Single();
            // Waits for two groups in the ItemsSource before reading the points.
            await Driver.WaitFor(() => (list.ItemsSource as System.Collections.IEnumerable)?.Cast<object>().Count() == 2, "point groups");
            var points = Ui.Items(list).Cast<BengFangSetingModel>().ToList();
            Assert.Contains("0.32MPa", Ui.Texts(Ui.Realize(list, points.First(p => p.Name == "出口压力"))));

            // Selecting the read-only 出口压力 offers no entry. 压力设定 offers one whose placeholder is
            // its name.
            list.SelectedItem = points.First(p => p.Name == "出口压力");
            Assert.DoesNotContain(d.All<Entry>(), e => e.Placeholder == "出口压力");

            list.SelectedItem = points.First(p => p.Name == "压力设定");
            d.Type("压力设定", "0.35");
            d.Tap("确定");
            await d.WaitDialog(x => x.Message == "设置成功");
            // Point 3 on the server now holds 0.35, and the list reloads to show it.
            lock (d.Store.Lock) Assert.Equal("0.35", d.Store.Find("wfPumpPoints", 3)["Value"]?.ToString());
            await Driver.WaitFor(() => Ui.Items(list).Cast<BengFangSetingModel>().Any(p => p.Value == "0.35"), "reloaded points");
        }
    }
}
