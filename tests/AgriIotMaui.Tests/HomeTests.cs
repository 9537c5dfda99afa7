/*
 * Tests the device manager reached from HomePage. It covers browsing a group's devices by type and
 * searching by name or code. It checks that a search without a type and a type without a group are
 * refused, writes a number and an enum value to device points, and registers a device by scan.
 * OpenDevices and OpenList lead there step by step, waiting for each page. Answers queued on the
 * Driver supply the prompt text, the chosen group and the scanned code.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Home.Basic;
using AgriIotMaui.Utils;
using AgriIotMaui.Views;
using FlyoutBase = AgriIotMaui.Pages.Home.FlyoutBase;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class HomeTests
    {
        readonly Driver d;
        public HomeTests(Driver driver) => d = driver;

        /// <summary>Opens 设备 and waits for its type tiles.</summary>
        async Task<CollectionView> OpenDevices()
        {
            await d.Home();
            d.Tap("设备");
            await d.WaitPage<DeviceManagePage>();
            var types = d.All<CollectionView>().First();
            await Driver.WaitFor(() => Ui.Items(types).Count > 0, "device type tiles");
            return types;
        }

        /// <summary>Picks the organisation, then the type, and waits for the device list.</summary>
        async Task<CollectionView> OpenList(string group, string type)
        {
            var types = await OpenDevices();
            d.Tap("请选择");
            // The picker counts as open once the page has changed and the group is listed.
            await Driver.WaitFor(() => d.Page is not DeviceManagePage && d.Texts().Contains(group), "organisation picker");
            d.Tap(group);
            d.Tap("确定");
            // Back on DeviceManagePage, the group name must show and the tiles must include the
            // type before the type is picked.
            await Driver.WaitFor(() => d.Page is DeviceManagePage && d.Texts().Contains(group)
                && Ui.Items(types).OfType<CollectionRow>().Any(r => r.type == type), "group tiles");
            Driver.Pick<CollectionRow>(types, r => r.type == type);
            await d.WaitPage<FlyoutBase>();
            return d.All<CollectionView>().First();
        }

        /// <summary>
        /// Reads every row as a BaseDevice; any other item type makes the cast throw.
        /// </summary>
        static List<BaseDevice> Devices(CollectionView list) => Ui.Items(list).Cast<BaseDevice>().ToList();

        [Fact]
        public async Task BrowseDevicesOfAGroupAndTypeThenSearch()
        {
            var list = await OpenList("一号温室", "采集箱");
            await Driver.WaitFor(() => d.Texts().Contains("土壤墒情站"), "device list");
            // Group 一号温室 with type 采集箱 must not list 灌溉控制器.
            Assert.DoesNotContain("灌溉控制器", d.Texts());

            await d.Page.Navigation.PopAsync();
            await d.WaitPage<DeviceManagePage>();
            // The queued answer is the search text; A1B2 matches the one device whose serial is
            // A1B2C3D4E5F6.
            d.Answers.Enqueue("A1B2");
            d.Tap("设备名称/编码");
            await d.WaitPage<FlyoutBase>();
            list = d.All<CollectionView>().First();
            await Driver.WaitFor(() => Devices(list).Count == 1, "search result");
            Assert.Equal("A1B2C3D4E5F6", Devices(list)[0].sn);

            await d.Page.Navigation.PopAsync();
            await d.WaitPage<DeviceManagePage>();
            d.Answers.Enqueue("不存在的设备");
            d.Tap("设备名称/编码");
            await d.WaitPage<FlyoutBase>();
            // An empty result shows no text to wait for, so a fixed half-second wait comes before
            // the check.
            await Task.Delay(500);
            Assert.Empty(Devices(d.All<CollectionView>().First()));
        }

        [Fact]
        public async Task SearchWithoutTypeAndTypeWithoutGroupAreRefused()
        {
            // Clears any group chosen by earlier tests, since all of them share one app.
            SettingUtil.SelectedGroup = null;
            var types = await OpenDevices();
            int toasts = Driver.Toasts.Count, dialogs = d.Dialogs.Count;
            // Searching with no type chosen is refused with 请先选择设备类型, and the page stays on
            // DeviceManagePage.
            d.Answers.Enqueue("站");
            d.Tap("设备名称/编码");
            await d.WaitToast(toasts, "请先选择设备类型");
            Assert.IsType<DeviceManagePage>(d.Page);

            // Picking a type with no group raises 请先选择一个分组！ and again stays put.
            Driver.Pick<CollectionRow>(types, r => r.type == "采集箱");
            await d.WaitDialogAfter(dialogs, "请先选择一个分组！");
            Assert.IsType<DeviceManagePage>(d.Page);
        }

        [Fact]
        public async Task DevicePointsTakeANumberAndAnEnumMember()
        {
            var list = await OpenList("一号温室", "灌溉设备");
            await Driver.WaitFor(() => Devices(list).Any(x => x.name == "灌溉控制器"), "device list");
            Driver.Pick<BaseDevice>(list, x => x.name == "灌溉控制器");
            await d.WaitPage<DeviceInfoPage>();
            var points = d.All<CollectionView>().First();
            await Driver.WaitFor(() => Ui.Texts(points).ToList().Contains("灌溉时长"), "points");

            Driver.Pick<Api.Models.IotDevicePoint>(points, p => p.Name == "灌溉时长");
            var entry = d.All<CustomEntry>().First();
            // The entry and its grandparent container must both be visible, which shows the popup
            // is open.
            Assert.True(entry.IsVisible && ((View)entry.Parent.Parent).IsVisible);
            var dialogs = d.Dialogs.Count;
            Ui.Type(entry, "");
            d.Tap("确定");
            // An empty value is refused with a prompt to check it.
            await d.WaitDialogAfter(dialogs, "请确认当前所选择数值无误再进行操作");

            // 47 must show in the list and reach point 1004 on the server.
            Ui.Type(entry, "47");
            d.Tap("确定");
            await Driver.WaitFor(() => Ui.Texts(points).ToList().Contains("47"), "new value");
            lock (d.Store.Lock) Assert.Equal("47", d.Store.Find("points", 1004)["Value"].ToString());

            Driver.Pick<Api.Models.IotDevicePoint>(points, p => p.Name == "运行模式");
            // The enum point opens its member list as the last CollectionView; choosing 定时 must
            // write 2 to point 1005.
            var enums = d.All<CollectionView>().Last();
            await Driver.WaitFor(() => Ui.Items(enums).Count == 3, "enum members");
            var member = Ui.Items(enums).Cast<Api.Models.EnumMemberBasis>().First(m => m.Name == "定时");
            Ui.Tap(Ui.Realize(enums, member));
            await Driver.WaitFor(() => { lock (d.Store.Lock) return d.Store.Find("points", 1005)["Value"].ToString() == "2"; }, "enum value written");
        }

        [Fact]
        public async Task ScanRegistersTheDeviceInTheChosenGroupAndCancelChangesNothing()
        {
            await OpenDevices();
            // The queued JSON is the scan result: code SCAN-H3-001, type 采集箱, protocol Modbus.
            d.Answers.Enqueue("{\"ComCode\":\"SCAN-H3-001\",\"TypeName\":\"采集箱\",\"ProtocolName\":\"Modbus\"}");
            d.TapImage("scan.png");
            await Driver.WaitFor(() => (d.Page as ContentPage)?.Content is BottomAddScanPopup, "scan popup");
            Assert.Contains("SCAN-H3-001", d.Texts());
            var entries = d.All<ClearEntry>().ToList();
            // Fills the two ClearEntry fields in order, with a name and with 9.
            Ui.Type(entries[0], "扫码采集箱");
            Ui.Type(entries[1], "9");
            // Answers the group choice that the Frame opens with 二号大田.
            d.Answers.Enqueue("二号大田");
            Ui.Tap(d.All<Frame>().First());
            await Driver.WaitFor(() => d.Texts().Contains("二号大田"), "group chosen");
            var toasts = Driver.Toasts.Count;
            d.TapImage("pop_confirm.png");
            await d.WaitToast(toasts, "添加成功");
            // The saved device's GroupPath must be /1/3/ after 二号大田 was chosen.
            lock (d.Store.Lock) Assert.Equal("/1/3/", d.Store.Find("devices", "SCAN-H3-001", "ComCode")["GroupPath"].ToString());

            var list = await OpenList("二号大田", "采集箱");
            await Driver.WaitFor(() => d.Texts().Contains("扫码采集箱"), "new device listed");

            // With the type chosen, scan opens the control page of the group's device of that type.
            await d.Page.Navigation.PopAsync();
            await d.WaitPage<DeviceManagePage>();
            d.TapImage("scan.png");
            await d.WaitPage<ControlActionPage>();
            Assert.Contains("设备编码: SCAN-H3-001", d.Texts());

            // A fresh start with a bare code this time; back_cancel must close the popup without
            // saving SCAN-H3-002.
            await OpenDevices();
            d.Answers.Enqueue("SCAN-H3-002");
            d.TapImage("scan.png");
            await Driver.WaitFor(() => (d.Page as ContentPage)?.Content is BottomAddScanPopup, "scan popup");
            d.TapImage("back_cancel.png");
            await d.WaitPage<DeviceManagePage>();
            lock (d.Store.Lock) Assert.Null(d.Store.Find("devices", "SCAN-H3-002", "ComCode"));
        }
    }
}
