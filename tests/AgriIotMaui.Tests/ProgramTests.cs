using System.Text.Json.Nodes;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class ProgramTests
    {
        readonly Driver d;
        public ProgramTests(Driver driver) => d = driver;

        async Task<ProgramSetingPage> OpenList()
        {
            await d.OpenMachine("一号水肥机");
            d.Tap("定时灌溉");
            var page = await d.WaitPage<ProgramSetingPage>();
            await Driver.WaitFor(() => Ui.Items(List(page)).Count > 0, "programs");
            return page;
        }

        static CollectionView List(Page page) => Ui.All<CollectionView>(page).First(c => c.StyleId == "lvw_program" || c.ItemTemplate is ProgramDataTemplateSelector);

        JsonObject Program(string name)
        {
            lock (d.Store.Lock) return (JsonObject)d.Store.Items("sfjPrograms").FirstOrDefault(p => p["Name"]?.ToString() == name)?.DeepClone();
        }

        [Fact]
        public async Task ListFiltersByTabAndStatusTapStartsAndStops()
        {
            var page = await OpenList();
            var tabs = Ui.All<Plugin.Maui.SegmentedControl.SegmentedControl>(page).Single();
            Ui.Tap(Ui.All<Label>(tabs).First(l => l.Text == "轮灌程序"));
            Assert.All(Ui.Items(List(page)).Cast<SfjProgramModel>(), p => Assert.Equal(0, p.ProgramType));
            Ui.Tap(Ui.All<Label>(tabs).First(l => l.Text == "普通程序"));
            var program = Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "早间灌溉");
            Assert.Contains("已停止", Ui.Texts(Ui.Realize(List(page), program)));

            var row = Ui.Realize(List(page), program);
            Ui.Tap(Ui.Walk(row).OfType<View>().Last(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
            await Driver.WaitFor(() => Program("早间灌溉")["Running"].GetValue<bool>(), "program started");
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "早间灌溉").Running, "list shows it running");
        }

        [Fact]
        public async Task CommonProgramIsAddedEditedAndDeleted()
        {
            var page = await OpenList();
            d.Tap("轮灌程序");
            d.Tap("普通程序");
            Ui.Tap(Ui.All<Frame>(page).Last());
            var add = await d.WaitPage<AddProgramPageTz>();
            d.Type("请输入启动值", "25");
            Ui.Type(Ui.All<Entry>(add).First(), "夜间滴灌");
            d.Answers.Enqueue("保存");
            Ui.Tap(Ui.All<Button>(add).First(b => b.Text == "保存"));
            await d.WaitDialog(x => x.Message == "请添加关联测点!");

            d.Answers.Enqueue("灌溉控制器-灌溉时长");
            Ui.Tap(Ui.All<ImageButton>(add).ElementAt(1));
            await Driver.WaitFor(() => d.Texts().Contains("灌溉时长"), "point added");
            d.Answers.Enqueue("18:30");
            Ui.Tap(Ui.All<ImageButton>(add).ElementAt(2));
            await Driver.WaitFor(() => d.Texts().Contains("18:30"), "time added");
            d.Answers.Enqueue("15");
            d.Tap("运行时长设置");
            await Driver.WaitFor(() => d.Texts().Contains("15分钟"), "duration set");
            d.Answers.Enqueue("通用配方");
            d.Tap("请选择配方");
            await Driver.WaitFor(() => d.Texts().Contains("通用配方"), "recipe chosen");
            Ui.Tap(Ui.All<Button>(add).First(b => b.Text == "保存"));
            await d.WaitPage<ProgramSetingPage>();
            var saved = Program("夜间滴灌");
            Assert.Equal("18:30", saved["Times"][0].ToString());
            Assert.Equal(15, saved["Points"][0]["Duration"].GetValue<int>());
            Assert.Equal("通用配方", saved["Recipe"].ToString());
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>().Any(p => p.Name == "夜间滴灌"), "list shows the new program");

            Ui.Select(List(page), Ui.Items(List(page)).IndexOf(Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "夜间滴灌")));
            var info = await d.WaitPage<ProgramCommonInfoPage>();
            Ui.Type(Ui.All<Entry>(info).First(), "夜间滴灌二");
            Ui.Tap(Ui.All<Button>(info).First(b => b.Text == "保存"));
            await d.WaitPage<ProgramSetingPage>();
            Assert.NotNull(Program("夜间滴灌二"));

            Ui.Select(List(page), Ui.Items(List(page)).IndexOf(Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "夜间滴灌二")));
            info = await d.WaitPage<ProgramCommonInfoPage>();
            d.Answers.Enqueue("删除");
            d.Tap("删除程序");
            await d.WaitPage<ProgramSetingPage>();
            Assert.Null(Program("夜间滴灌二"));
        }
    
        [Fact]
        public async Task RotationProgramIsAddedWithRecipeAndPoints()
        {
            var page = await OpenList();
            d.Tap("轮灌程序");
            Ui.Tap(Ui.All<Frame>(page).Last());
            var add = await d.WaitPage<AddTurnIrrigationWaterProgramPageTz>();
            Ui.Type(Ui.All<Entry>(add).First(), "轮灌二区");
            d.Type("请输入启动值", "");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "请选择关联到的配方!(请确认配方是否订阅到该设备)");

            d.Answers.Enqueue("m1");
            Ui.Tap(Ui.All<Label>(add).First(l => l.StyleId == "lbl_PeiFang"));
            var recipes = await d.WaitPage<FunctionWater20ProgramPlanCheckRelationPage>();
            await Driver.WaitFor(() => Ui.Items(Ui.All<CollectionView>(recipes).Single()).Count == 2, "recipes");
            Ui.Select(Ui.All<CollectionView>(recipes).Single(), 0);
            await d.WaitPage<AddTurnIrrigationWaterProgramPageTz>();
            Assert.Contains("番茄配方", d.Texts());

            Ui.Tap(Ui.All<ImageButton>(add).First(b => b.Source.ToString().Contains("add_green")));
            var pool = await d.WaitPage<FunctionP2020GroupPoolsPage>();
            await Driver.WaitFor(() => Ui.Items(Ui.All<CollectionView>(pool).Single()).Count == 3, "control points");
            Ui.Select(Ui.All<CollectionView>(pool).Single(), 1);
            await d.WaitPage<AddTurnIrrigationWaterProgramPageTz>();
            var points = Ui.All<ListView>(add).Single();
            await Driver.WaitFor(() => Ui.Items(points).Count == 1, "point list refreshed");

            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "开启的间隔时间必须大于0分钟!");
            d.Type("请输入启动值", "40");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "保存成功");
            var saved = Program("轮灌二区");
            Assert.Equal(0, saved["ProgramType"].GetValue<int>());
            Assert.Equal("番茄配方", saved["Recipe"].ToString());
            Assert.Equal("M2", saved["PointMarks"][0]["PointMark"].ToString());

            await add.Navigation.PopAsync();
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>().Any(p => p.Name == "轮灌二区"), "list shows it");
        }
    }
}
