/*
 * Runs UI tests of the cloud rotation programs (云端轮灌) opened from the home page: editing and
 * saving, the checks on required fields and times, confirmed deletion, and the details with
 * rounds, countdown, start, stop and reset. `Open` reaches a program's edit or details page by
 * queueing the action-sheet answer before the tap. `Answer` does the same for single prompts, and
 * `Control` waits for the reload after a start or stop. Stored programs are read as deep copies by
 * id from "rotatePrograms" under the store lock.
 */
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using AgriIotMaui.Pages.System.RotateProgram;
using AgriIotMaui.Pages.System.RoundPlans;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class RotateTests
    {
        readonly Driver d;
        public RotateTests(Driver driver) => d = driver;

        /// <summary>From HomePage: 云端轮灌, tap the program, answer the sheet (编辑/详情).</summary>
        async Task<T> Open<T>(string program, string action) where T : Page
        {
            await d.Home();
            d.Tap("云端轮灌");
            await Driver.WaitFor(() => d.Texts().Contains(program), "程序 " + program);
            d.Answers.Enqueue(action);
            d.Tap(program);
            return await WaitPage<T>();
        }

        /// <summary>Waits for a page; reading the shell's page while it pushes or pops can throw, that counts as not yet.</summary>
        async Task<T> WaitPage<T>() where T : Page
        {
            await Driver.WaitFor(() => { try { return d.Page is T; } catch (ArgumentOutOfRangeException) { return false; } }, typeof(T).Name);
            // The cast after the wait relies on the shell's page having settled as a T.
            return (T)d.Page;
        }

        List<Entry> Entries => d.All<Entry>().ToList(); // 程序名称, 最大开阀数, 循环次数
        /// <summary>
        /// Returns null when no stored program has that id, which the delete test relies on.
        /// </summary>
        JsonObject Program(int id) { lock (d.Store.Lock) return (JsonObject)d.Store.Find("rotatePrograms", id)?.DeepClone(); }
        /// <summary>
        /// The edit page must contain exactly one CollectionView, the groups list.
        /// </summary>
        CollectionView Groups => d.All<CollectionView>().Single();

        async Task Answer(string answer, string tap, Func<bool> done, string what)
        {
            // The answer must be queued before the tap, because the tap raises the prompt that
            // takes it.
            d.Answers.Enqueue(answer);
            d.Tap(tap);
            await Driver.WaitFor(done, what);
        }

        /// <summary>Waits for the details' first load to end: showing the countdown is its last step.</summary>
        Task Loaded() => Driver.WaitFor(() => (d.Page.BindingContext as RoundPlanModel)?.CountDownTitle?.Length > 0, "详情");

        /// <summary>Taps 启动/停止 and waits for the load that follows: the button's new text, then the group's valves shown anew.</summary>
        async Task Control(string tap, string shows, CollectionView valves, string what)
        {
            // The old ItemsSource is kept so the wait only ends once the reload sets a different
            // source. Text alone could match before the valves are shown again.
            var before = valves.ItemsSource;
            d.Tap(tap);
            await Driver.WaitFor(() => d.Texts().Contains(shows) && valves.ItemsSource != null && valves.ItemsSource != before, what);
        }

        void RemoveGroup(string name)
        {
            var row = Ui.Realize(Groups, Ui.Items(Groups).Cast<RotateGroupModel>().First(g => g.Name == name));
            // A group row's only ImageButton removes that group.
            Ui.Tap(Ui.All<ImageButton>(row).Single());
        }

        [Fact]
        public async Task EditSavesToServerAndDetailsShowIt()
        {
            var page = await Open<RotateInfoEditPage>("大田轮灌", "编辑");
            Ui.Type(Entries[0], "北坡轮灌13");
            Ui.Type(Entries[1], "3");
            Ui.Type(Entries[2], "100");
            // Starting yesterday puts the start in the past, so the details show a computed next
            // run rather than the start itself.
            var day = DateTime.Today.AddDays(-1);
            d.All<DatePicker>().Single().Date = day;
            // "7:30" is entered at the prompt of the shown "05:30" and is displayed padded as
            // "07:30".
            await Answer("7:30", "05:30", () => d.Texts().Contains("07:30"), "开始时间");
            await Answer("2", "1", () => d.Texts().Contains("2"), "间隔小时");
            // 2 hours and 15 minutes are stored as one Interval of 2·60 + 15 = 135 minutes.
            await Answer("15", "30", () => d.Texts().Contains("15"), "间隔分钟");
            await Answer("是", "否", () => d.Texts().Contains("是"), "联动水泵");
            await Answer("灌溉控制器-灌溉时长", "请选择", () => d.Texts().Contains("灌溉控制器-灌溉时长"), "水泵设备");
            d.Answers.Enqueue("东区轮灌组");
            // The add-group button is found by its image file name, and the queued answer picks
            // 东区轮灌组.
            Ui.Tap(d.All<ImageButton>().First(b => (b.Source as FileImageSource)?.File == "add_green.png"));
            await Driver.WaitFor(() => Ui.Items(Groups).Count == 2, "添加灌溉组");
            // With 东区 added and 南区 removed, only group id 1 remains, so GroupIds must be "[1]".
            RemoveGroup("南区轮灌组");

            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "保存成功");
            await WaitPage<RotateProgramListPage>();
            var p = Program(2);
            Assert.Equal("北坡轮灌13", p["Name"].ToString());
            Assert.Equal(day.ToString("yyyy-MM-dd") + " 07:30", $"{p["StartDate"]} {p["StartTime"]}");
            // PumpPointId 1004 comes from the pump device chosen at the prompt.
            Assert.Equal("3 100 135 1004", $"{p["MaxV"]} {p["CycleCount"]} {p["Interval"]} {p["PumpPointId"]}");
            Assert.True((bool)p["LinkPump"]);
            Assert.Equal("[1]", p["GroupIds"].ToJsonString());

            await Open<RoundInfoPage>("北坡轮灌13", "详情");
            await Driver.WaitFor(() => d.Texts().Contains("北坡轮灌13"), "详情");
            await Loaded();
            var start = day.AddHours(7.5);
            // The next run is the first whole multiple of 135 minutes after the start that isn't
            // earlier than now. For example, at 10:00 today the elapsed time since yesterday 07:30
            // is 1590 minutes; 1590 / 135 ≈ 11.8 rounds up to 12, and 12 · 135 = 1620 minutes
            // gives 10:30 today.
            var next = start.AddMinutes(135 * Math.Ceiling((DateTime.Now - start).TotalMinutes / 135));
            var texts = d.Texts();
            Assert.Contains(day.ToString("yyyy-MM-dd") + " 07:30", texts);
            Assert.Contains("135分钟", texts);
            Assert.Contains("东区轮灌组", texts);
            Assert.Contains(next.ToString("yyyy-MM-dd HH:mm:ss"), texts);
            Assert.Contains(texts, t => Regex.IsMatch(t, @"^0[0-2]:[0-5]\d:[0-5]\d$")); // countdown, under 135 minutes
        }

        [Fact]
        public async Task EditRefusesEmptyRequiredFieldsAndBadTime()
        {
            await Open<RotateInfoEditPage>("温室轮灌", "编辑");
            async Task Refused(string message)
            {
                d.Tap("保存");
                await d.WaitDialog(x => x.Message == message);
            }
            // The checks fire in a fixed order: name, max valves, cycle count (0 counts as
            // missing), pump device when linked, then groups. Each field is fixed before the next
            // one is tested.
            Ui.Type(Entries[0], "");
            await Refused("请输入程序的名称!");
            Ui.Type(Entries[0], "温室轮灌改13");
            Ui.Type(Entries[1], "");
            await Refused("请输入循环最大阀数,如最多启动5个阀,则这里输入5");
            Ui.Type(Entries[1], "2");
            Ui.Type(Entries[2], "0");
            await Refused("请输入最大循环次数,如首尾阀循环启动5圈,这里输入5");
            Ui.Type(Entries[2], "3");
            await Answer("是", "否", () => d.Texts().Contains("是"), "联动水泵");
            await Refused("请选择水泵设备");
            await Answer("否", "是", () => d.Texts().Contains("否"), "不联动");
            RemoveGroup("东区轮灌组");
            RemoveGroup("西区轮灌组");
            await Refused("请添加灌溉组");
            d.Answers.Enqueue("25:00");
            d.Tap("06:00");
            // A time of 25:00 is refused with the format message, and the old 06:00 stays shown.
            await d.WaitDialog(x => x.Message == "输入的时间格式错误,正确的格式为00:00");
            Assert.Contains("06:00", d.Texts());

            Assert.IsType<RotateInfoEditPage>(d.Page);
            // Every refused save leaves the stored program unchanged.
            Assert.Equal("温室轮灌", Program(1)["Name"].ToString());
            Assert.Equal("[1,2]", Program(1)["GroupIds"].ToJsonString());
        }

        [Fact]
        public async Task DeleteAsksFirst()
        {
            await Open<RotateInfoEditPage>("待删轮灌", "编辑");
            d.Answers.Enqueue("取消");
            d.Tap("删除程序");
            await d.WaitDialog(x => x.Message == "确定删除该程序?");
            // The short wait gives a wrongly performed delete time to reach the store before it is
            // checked.
            await Task.Delay(300);
            Assert.NotNull(Program(3));
            Assert.IsType<RotateInfoEditPage>(d.Page);

            d.Answers.Enqueue("确定");
            d.Tap("删除程序");
            await WaitPage<RotateProgramListPage>();
            Assert.Null(Program(3));
            await Driver.WaitFor(() => d.Texts().Contains("温室轮灌") && !d.Texts().Contains("待删轮灌"), "列表不再有待删轮灌");
        }

        [Fact]
        public async Task DetailsShowRoundsAndStartStopReset()
        {
            await Open<RoundInfoPage>("温室轮灌", "详情");
            await Driver.WaitFor(() => d.Texts().Contains("启动"), "详情");
            await Loaded();
            var texts = d.Texts();
            Assert.Contains("GW0001", texts);
            Assert.Contains("2030-01-01 06:00", texts);
            Assert.Contains("1440分钟", texts);
            Assert.Contains("2030-01-01 06:00:00", texts);
            Assert.Contains("0/30", texts);
            Assert.Contains(texts, t => Regex.IsMatch(t, @"^\d+天\d\d:\d\d:\d\d$"));
            // Before the program runs, the value after "当前组" is "-".
            Assert.Equal("-", texts[texts.IndexOf("当前组") + 1]);

            var groups = d.All<CollectionView>().First();
            // Selecting the first group shows its valves in the last CollectionView on the page.
            Ui.Select(groups, 0);
            var valves = d.All<CollectionView>().Last();
            Assert.Equal(new[] { "东一阀", "东二阀" }, Ui.Items(valves).Cast<RoundValveModel>().Select(v => v.Name));

            await Control("启动", "停止", valves, "运行中");
            // Starting moves the round count from 0/30 to 1/30 and makes 东区轮灌组 the current group.
            Assert.Contains("1/30", d.Texts());
            texts = d.Texts();
            Assert.Equal("东区轮灌组", texts[texts.IndexOf("当前组") + 1]);
            Assert.True((bool)Program(1)["Running"]);
            // 最大开阀数 1: only the first valve of the current group opens.
            Assert.Equal(new[] { "开启", "关闭" }, Ui.Items(valves).Cast<RoundValveModel>().Select(v => v.StatusDecs));

            await Control("停止", "启动", valves, "已停止");
            Assert.False((bool)Program(1)["Running"]);
            // Stopping keeps the round count at 1/30 but closes every valve.
            Assert.Contains("1/30", d.Texts());
            Assert.All(Ui.Items(valves).Cast<RoundValveModel>(), v => Assert.Equal("关闭", v.StatusDecs));

            d.Tap("重置");
            await Driver.WaitFor(() => d.Texts().Contains("0/30"), "已重置");
            // Reset puts the round count back to 0/30 and sets the stored CurrentCycle to 0.
            Assert.Equal(0, (int)Program(1)["CurrentCycle"]);
        }
    }
}
