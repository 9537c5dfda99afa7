using System.Text.Json.Nodes;
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Land;
using AgriIotMaui.Pages.Map;
using AgriIotMaui.Views;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class LandTests
    {
        readonly Driver d;
        public LandTests(Driver driver) => d = driver;

        async Task<LandPage> OpenLands()
        {
            await d.Home();
            d.Tap("地块");
            var page = await d.WaitPage<LandPage>();
            await Driver.WaitFor(() => Ui.All<CollectionView>(page).First().ItemsSource != null, "lands");
            return page;
        }

        JsonObject StoredLand(string name)
        {
            lock (d.Store.Lock) return (JsonObject)d.Store.Items("lands").FirstOrDefault(l => l["Name"]?.ToString() == name)?.DeepClone();
        }

        [Fact]
        public async Task AddLandChecksNameAndOrganisationThenShowsInList()
        {
            var list = await OpenLands();
            d.Tap("添加");
            await d.WaitPage<AddLandsInfoPage>();
            d.Fill("地块名称", "");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请填写地块名称", "name check");

            d.Fill("地块名称", "测试新增地块");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请选择组织", "organisation check");
            Assert.Null(StoredLand("测试新增地块"));

            d.Tap("请选择");
            await d.WaitPage<Vogadateform>();
            d.Tap("二号大田");
            await d.WaitPage<AddLandsInfoPage>();
            Ui.Tap(d.Beside("地块颜色"));
            await d.WaitPage<Vogadateform>();
            d.Tap("珊瑚色");
            await d.WaitPage<AddLandsInfoPage>();
            d.Fill("作物", "玉米");
            d.Fill("面积（亩）", "12.5");
            d.Fill("凋萎系数(%)", "11");
            d.Tap("保存");

            await Driver.WaitFor(() => d.Page is LandPage p && p != list, "the new land list");
            var land = StoredLand("测试新增地块");
            Assert.Equal("二号大田", land["PartName"]?.ToString());
            Assert.Equal("#FF7F50", land["LandColor"]?.ToString());
            Assert.Equal("12.5", land["Area"]?.ToString());
            Assert.Equal("11", land["LowHumi"]?.ToString());
            Assert.Contains("新增地块成功", Driver.Toasts);
            await Driver.WaitFor(() => d.Texts().Contains("测试新增地块"), "the land in the list");
        }
    }
}
