/*
 * Runs UI tests of the land (地块) screens through the shared `Driver`: adding a land with its name
 * and organisation checks, editing a seeded land, and showing a land's details with live point
 * values. Each test reaches the list through `OpenLands` and, for one land, through `OpenLand`,
 * which answers the action sheet ahead of the tap. Results are checked both on screen and in the
 * `d.Store` collections, which are read only under `d.Store.Lock` and deep-cloned so that
 * assertions never touch shared JSON.
 */
using System.Text.Json.Nodes;
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Land;
using AgriIotMaui.Pages.Map;
using AgriIotMaui.Views;

namespace AgriIotMaui.Tests
{
    /// <summary>
    /// xUnit doesn't run tests of the same collection in parallel, so these tests and the others
    /// marked "app" take turns with the one app and store.
    /// </summary>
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
            // The list counts as loaded once the page's first CollectionView has an ItemsSource.
            // Before that, taps on rows would find nothing.
            await Driver.WaitFor(() => Ui.All<CollectionView>(page).First().ItemsSource != null, "lands");
            return page;
        }

        JsonObject StoredLand(string name)
        {
            // Returns a deep copy of the first stored land with that name, or null when there is
            // none. The cast lets null through, which the organisation check relies on.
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
            // Only the latest toast is compared, so a stale message from earlier in the run can't
            // satisfy the check.
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请填写地块名称", "name check");

            d.Fill("地块名称", "测试新增地块");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请选择组织", "organisation check");
            // A refused save must write nothing to the store, not only show the toast.
            Assert.Null(StoredLand("测试新增地块"));

            d.Tap("请选择");
            await d.WaitPage<Vogadateform>();
            d.Tap("二号大田");
            await d.WaitPage<AddLandsInfoPage>();
            // The colour row has no tappable text of its own, so the tap goes to the view beside
            // its label.
            Ui.Tap(d.Beside("地块颜色"));
            await d.WaitPage<Vogadateform>();
            d.Tap("珊瑚色");
            await d.WaitPage<AddLandsInfoPage>();
            // Back from two pickers, the organisations are listed once each.
            d.Tap("二号大田");
            await d.WaitPage<Vogadateform>();
            Assert.Single(d.Texts(), t => t == "二号大田");
            d.Tap("二号大田");
            await d.WaitPage<AddLandsInfoPage>();
            d.Fill("作物", "玉米");
            d.Fill("面积（亩）", "12.5");
            d.Fill("凋萎系数(%)", "11");
            d.Tap("保存");

            // Saving pushes a fresh LandPage rather than returning to the one opened at the start,
            // so the wait requires a different instance.
            await Driver.WaitFor(() => d.Page is LandPage p && p != list, "the new land list");
            var land = StoredLand("测试新增地块");
            Assert.Equal("二号大田", land["PartName"]?.ToString());
            // The colour picked by name is stored as its hex code, not as the name.
            Assert.Equal("#FF7F50", land["LandColor"]?.ToString());
            // Area is stored as the text typed, so "12.5" keeps its decimal form.
            Assert.Equal("12.5", land["Area"]?.ToString());
            Assert.Equal("11", land["LowHumi"]?.ToString());
            Assert.Contains("新增地块成功", Driver.Toasts);
            await Driver.WaitFor(() => d.Texts().Contains("测试新增地块"), "the land in the list");
        }

        /// <summary>Opens the land named in the list through the action sheet's choice.</summary>
        void OpenLand(LandPage list, string name, string choice)
        {
            var view = Ui.All<CollectionView>(list).First();
            // FindIndex gives -1 when no row has that name.
            var index = Ui.Items(view).Cast<LandInfo>().ToList().FindIndex(l => l.Name == name);
            // The answer is queued before the row is selected, because the selection raises the
            // action sheet that takes the next queued answer.
            d.Answers.Enqueue(choice);
            Ui.Select(view, index);
        }

        [Fact]
        public async Task EditLandSavesToServerAndList()
        {
            // Seeds the land straight into the store under its lock, so the list loads it from
            // there.
            lock (d.Store.Lock)
                d.Store.Coll("lands").Add(new JsonObject
                {
                    ["Id"] = d.Store.NextId("lands"), ["Name"] = "待编辑地块", ["Crop"] = "大豆", ["Area"] = "3", ["OrderNo"] = "9",
                    ["PartBe"] = "2", ["PartName"] = "一号温室", ["LandType"] = "大田", ["LandColor"] = "#8B4513", ["Points"] = new JsonArray()
                });
            var list = await OpenLands();
            OpenLand(list, "待编辑地块", "编辑");
            await d.WaitPage<EditLandsInfoPage>();
            Assert.Equal("大豆", ((Entry)d.Beside("作物")).Text);

            d.Fill("地块名称", "已编辑地块");
            d.Fill("作物", "小麦");
            d.Tap("一号温室");
            await d.WaitPage<Vogadateform>();
            d.Tap("二号大田");
            await d.WaitPage<EditLandsInfoPage>();
            d.Tap("大田");
            await d.WaitPage<Vogadateform>();
            d.Tap("果园");
            await d.WaitPage<EditLandsInfoPage>();
            d.Tap("保存");

            await Driver.WaitFor(() => d.Page == list, "back to the list");
            var land = StoredLand("已编辑地块");
            Assert.Equal("小麦", land["Crop"]?.ToString());
            Assert.Equal("二号大田", land["PartName"]?.ToString());
            // The organisation id changes with the picked organisation, away from the seeded "2".
            Assert.Equal("3", land["PartBe"]?.ToString());
            Assert.Equal("果园", land["LandType"]?.ToString());
            // Editing renames the stored land in place; no copy remains under the old name.
            Assert.Null(StoredLand("待编辑地块"));
            await Driver.WaitFor(() => d.Texts().Contains("已编辑地块"), "the change in the list");
        }

        [Fact]
        public async Task LandDetailShowsFieldsAndPointValues()
        {
            string humidity, valve;
            lock (d.Store.Lock)
            {
                // The expected texts come from the store before the page opens. Humidity is the
                // raw value plus "%", and the valve shows 开 only when its value is "1" and 关
                // otherwise.
                humidity = d.Store.Find("points", 1002)["Value"] + "%";
                valve = d.Store.Find("points", 1003)["Value"]?.ToString() == "1" ? "开" : "关";
            }
            var list = await OpenLands();
            OpenLand(list, "示范一号地", "详情");
            var page = await d.WaitPage<LandDetailPage>();
            // The point values are bound to the page's first ListView, so the texts are read only
            // after its ItemsSource is set.
            await Driver.WaitFor(() => Ui.All<ListView>(page).First().ItemsSource != null, "the points");
            var texts = d.Texts();
            foreach (var text in new[] { "示范一号地", "番茄", "壤土", "5.5", "12%", "30%", "东区测点", "土壤墒情站", "土壤湿度", humidity, "东区阀门", "一号阀门", valve })
                Assert.Contains(text, texts);
        }
    }
}
