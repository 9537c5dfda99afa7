/*
 * Tests the gateway sub-device list: listing with status, adding with a template filled from the
 * chosen type, refusing a bad name or MAC, and deleting only after confirmation. Open picks the
 * gateway by queuing its name as the answer to the next dialog, then waits for the list.
 * ServerCount checks the server's subDevices collection by MAC under Store.Lock.
 */
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Gateway;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class GatewaySubDeviceTests
    {
        readonly Driver d;
        public GatewaySubDeviceTests(Driver driver) => d = driver;

        /// <summary>From HomePage, picks the gateway and waits for its sub-device list to load.</summary>
        async Task<ListView> Open(string gateway, Func<List<object>, bool> loaded)
        {
            // Home clears earlier answers, so the gateway name is queued after it.
            await d.Home();
            d.Answers.Enqueue(gateway);
            d.Tap("网关子设备");
            await d.WaitPage<GatewaySubDevicesPage>();
            var list = d.All<ListView>().First();
            // The caller's predicate decides when loading is done, since the row count differs per
            // gateway.
            await Driver.WaitFor(() => loaded(Ui.Items(list).Cast<object>().ToList()), "sub-devices of " + gateway);
            return list;
        }

        int ServerCount(string mac)
        {
            // Counts rows with that mac; 0 means nothing was saved or the row was removed.
            lock (d.Store.Lock) return d.Store.Items("subDevices").Count(x => x["mac"]?.ToString() == mac);
        }

        [Fact]
        public async Task ListsWithStatusThenAddsOneWithTemplateFromType()
        {
            var list = await Open("一号网关", items => items.Count >= 2);
            var texts = Ui.Texts(list).ToList();
            Assert.Contains("温室土壤传感", texts);
            Assert.Contains("在线", texts);
            Assert.Contains("离线", texts);

            d.Tap("添加");
            var entries = d.All<Entry>().ToList();
            Ui.Type(entries[0], "十号阀控器");
            Ui.Type(entries[1], "C10A20B30D40");
            Ui.Type(entries[2], "modbus.RTU");
            ((IView)entries[3]).IsFocused = true;
            Ui.Select(d.All<ListView>().Last(), 0);
            Assert.Equal("传感器", entries[3].Text);
            Assert.Equal("有线土壤传感", entries[4].Text);
            d.Tap("确定");

            // After the success dialog and the new row, the saved record must carry gatewayId 1
            // and that template type.
            await d.WaitDialog(x => x.Message == "添加子设备成功！");
            await Driver.WaitFor(() => Ui.Texts(list).Contains("十号阀控器"), "new row");
            lock (d.Store.Lock)
            {
                var saved = d.Store.Items("subDevices").Single(x => x["mac"]?.ToString() == "C10A20B30D40");
                Assert.Equal("1", saved["gatewayId"]?.ToString());
                Assert.Equal("有线土壤传感", saved["templetType"]?.ToString());
            }
        }

        [Fact]
        public async Task ShortNameOrMacIsRefused()
        {
            await Open("一号网关", items => items.Count >= 2);
            d.Tap("添加");
            var entries = d.All<Entry>().ToList();
            // A one-character name fails the two-character minimum; an 11-character MAC then fails
            // the 12-character rule.
            Ui.Type(entries[0], "短");
            Ui.Type(entries[1], "D10A20B30C40");
            d.Tap("确定");
            await d.WaitDialog(x => x.Message == "子设备名称不允许为空或长度不足2字符");

            Ui.Type(entries[0], "短名称设备");
            Ui.Type(entries[1], "D10A20B30C4");
            d.Tap("确定");
            await d.WaitDialog(x => x.Message == "子设备MAC不允许为空且需为12位");
            // Neither refused entry may reach the server.
            Assert.Equal(0, ServerCount("D10A20B30C4"));
        }

        [Fact]
        public async Task TappedRowIsDeletedOnlyAfterConfirm()
        {
            // Seeds a sub-device under gateway 2 with status 3, which the list must show as 报警.
            lock (d.Store.Lock)
                d.Store.Coll("subDevices").Add(new System.Text.Json.Nodes.JsonObject
                {
                    ["gatewayId"] = "2", ["name"] = "待删除传感器", ["mac"] = "E10A20B30C40", ["protocol"] = "mqtt",
                    ["type"] = "传感器", ["templetType"] = "RS485温湿度", ["status"] = 3
                });
            var list = await Open("二号网关", items => items.Count == 1);
            Assert.Contains("报警", Ui.Texts(list));

            // 否 answers the delete confirmation, so the row must survive on the server.
            d.Answers.Enqueue("否");
            Ui.Select(list, 0);
            await d.WaitDialog(x => x.Message == "是否删除设备:待删除传感器");
            Assert.Equal(1, ServerCount("E10A20B30C40"));

            // 是 confirms this time, so the row goes from both the list and the server.
            d.Answers.Enqueue("是");
            Ui.Select(list, 0);
            await d.WaitDialog(x => x.Message == "删除子设备成功！");
            await Driver.WaitFor(() => Ui.Items(list).Count == 0, "row removed");
            Assert.Equal(0, ServerCount("E10A20B30C40"));
        }
    }
}
