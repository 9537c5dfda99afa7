/*
 * UI tests for timed irrigation programs. Each test drives the list, add, info and edit pages
 * through the shared Driver, then checks the server's data in d.Store. Seed writes a program
 * straight into the store. List and Open walk from home to the list or to one program's info page.
 * The small helpers fill the span and point popups that the add and edit pages share, and confirm
 * saves. Store reads take the store's lock and return a deep copy, so assertions never see live
 * nodes change.
 */
using System.Text.Json.Nodes;
using AgriIotMaui.Models;
using AgriIotMaui.Pages.System.Timing;

namespace AgriIotMaui.Tests
{
    /// <summary>
    /// The "app" collection makes xUnit run these tests one at a time with the other classes in it,
    /// with the Driver arriving through the constructor.
    /// </summary>
    [Collection("app")]
    public class TimingTests
    {
        readonly Driver d;
        public TimingTests(Driver driver) => d = driver;

        JsonObject Stored(string name)
        {
            // Returns a copy of the first program with that name, or null when none matches.
            lock (d.Store.Lock) return (JsonObject)d.Store.Items("progTimings").FirstOrDefault(p => p["name"]?.ToString() == name)?.DeepClone();
        }

        /// <summary>A program of one's own on the server, one span (08:00, 20) and one point (一号阀门).</summary>
        void Seed(string name)
        {
            // The id comes from NextId for the collection. The seeded program has one 08:00 span
            // of 20 and one point, 1003, which the edit test later swaps out.
            lock (d.Store.Lock)
                d.Store.Coll("progTimings").Add(JsonNode.Parse($$"""
                    { "id": {{d.Store.NextId("progTimings", "id")}}, "name": "{{name}}", "groupId": 2, "groupName": "一号温室", "startDate": "2026-10-01T00:00:00", "endDate": "2026-12-31T00:00:00", "mode": 2,
                      "spans": [ { "startTime": "08:00", "duration": "20" } ], "points": [ { "pointId": 1003, "devName": "灌溉控制器", "devCpName": "一号阀门" } ] }
                    """));
        }

        async Task<TimingSetPage> List()
        {
            await d.Home();
            d.Tap("定时程序");
            var page = await d.WaitPage<TimingSetPage>();
            // The list fills after the page shows, so waiting for a first item keeps later lookups
            // from seeing it empty.
            await Driver.WaitFor(() => Ui.Items(Ui.All<ListView>(page).First()).Count > 0, "timing list");
            return page;
        }

        async Task<TimingInfoPage> Open(string name)
        {
            var page = await List();
            var list = Ui.All<ListView>(page).First();
            // Selects the row by its index among the list's TimingModel items.
            Ui.Select(list, Ui.Items(list).Cast<TimingModel>().ToList().FindIndex(m => m.Name == name));
            var info = await d.WaitPage<TimingInfoPage>();
            // Holds until the program's name is on screen before the test reads or taps anything.
            await Driver.WaitFor(() => d.Texts().Contains(name), "program loaded");
            return info;
        }

        /// <summary>
        /// Counted among image buttons showing add_green.png: index 0 adds a span and index 1 adds
        /// a point, as these tests use them.
        /// </summary>
        static void AddButton(Page page, int nth)
            => Ui.Tap(Ui.All<ImageButton>(page).Where(b => (b.Source as FileImageSource)?.File == "add_green.png").ElementAt(nth));

        /// <summary>
        /// Searches only inside the named container, so a 确定 in one popup is never taken for
        /// another's.
        /// </summary>
        static void Button(Page page, string container, string text)
            => Ui.Tap(Ui.All<Button>(page.FindByName<View>(container)).First(b => b.Text == text));

        /// <summary>Fills the span popup (start minute, length) and confirms it.</summary>
        static void Span(Page page, string start, string length)
        {
            AddButton(page, 0);
            Ui.Type(page.FindByName<Entry>("time_point"), start);
            Ui.Type(page.FindByName<Entry>("time_len"), length);
            Button(page, "pop_timelen_view", "确定");
        }

        async Task Save(AddTimingPage page, string message)
        {
            // Taps 保存, confirms in the customView popup, then waits for the expected message,
            // which is either success or the first validation refusal.
            d.Tap("保存");
            Button(page, "customView", "确定");
            await d.WaitDialog(x => x.Message == message);
        }

        [Fact]
        public async Task AddSavesTheProgramAndTheListShowsIt()
        {
            await List();
            d.Tap("添加");
            var page = await d.WaitPage<AddTimingPage>();
            // Queued before the tap, so the organisation picker the tap opens is answered with
            // 一号温室.
            d.Answers.Enqueue("一号温室");
            d.Tap("请选择");
            await Driver.WaitFor(() => page.FindByName<Label>("drapdown_org").Text == "一号温室", "organisation");
            d.Type("请输入名称", "定时测试甲");
            // The entry found by 0 gets 3, which the stored mode must equal below.
            d.Type("0", "3");
            // Start minutes become times of day: 90 is stored as 01:30 and 600 as 10:00, each with
            // its length.
            Span(page, "90", "30");
            Span(page, "600", "15");
            d.Answers.Enqueue("灌溉控制器 一号阀门");
            AddButton(page, 1);
            await Driver.WaitFor(() => d.Texts().Contains("一号阀门"), "point row");
            await Save(page, "保存成功");

            var list = await d.WaitPage<TimingSetPage>();
            await Driver.WaitFor(() => d.Texts().Contains("定时测试甲"), "listed");
            var stored = Stored("定时测试甲");
            Assert.Equal("一号温室", stored["groupName"]?.ToString());
            Assert.Equal(3, stored["mode"]?.GetValue<int>());
            // Spans keep their order, joined as start|duration, giving 01:30|30 then 10:00|15.
            Assert.Equal("01:30|30,10:00|15", string.Join(",", stored["spans"].AsArray().Select(s => s["startTime"] + "|" + s["duration"])));
            Assert.Equal(1003, stored["points"][0]["pointId"]?.GetValue<long>());
        }

        [Fact]
        public async Task AddRefusesOverlapMissingNameOrganisationAndDatesOutsideTheQuarter()
        {
            await List();
            d.Tap("添加");
            var page = await d.WaitPage<AddTimingPage>();
            // The first span covers minutes 60 to 120, so 100 to 110 falls inside it and is
            // refused.
            Span(page, "60", "60");
            Span(page, "100", "10");
            await d.WaitDialog(x => x.Message == "该时段已有程序,编排失败");
            // 30 plus 40 ends at 70, past the start at 60, so this span is refused too. The wait
            // needs the second such message because the first already matches.
            Span(page, "30", "40");
            await d.WaitDialog(x => x.Message == "该时段已有程序,编排失败" && d.Dialogs.Count(y => y.Message == x.Message) == 2);
            Assert.Single(page.BindingContext is TimingModel m ? m.Spans : null);
            // 130 starts after 120, so it is accepted, and the model then holds two spans.
            Span(page, "130", "10");
            Assert.Equal(2, ((TimingModel)page.BindingContext).Spans.Count);

            // Each refused save names the first missing piece, in the order name, organisation,
            // then date range.
            await Save(page, "请填写程序名称。");
            d.Type("请输入名称", "定时测试乙");
            await Save(page, "请选择组织。");
            // Three months back always lands in the previous quarter, for example a day in May
            // moves to February.
            page.FindByName<DatePicker>("dpStartDate").Date = DateTime.Today.AddMonths(-3);
            await Save(page, "选择的日期不在当前季度范围内。");
            // None of the refused saves reached the server.
            Assert.Null(Stored("定时测试乙"));
        }

        [Fact]
        public async Task PhoneBackOnAddGoesHomeAndIsHandledThere()
        {
            await List();
            d.Tap("添加");
            await d.WaitPage<AddTimingPage>();
            // The phone's back key: the shell asks the page; a press left unhandled the platform also acts on.
            Assert.True(Shell.Current.SendBackButtonPressed());
            await d.WaitPage<AgriIotMaui.Pages.Home.HomePage>();
        }

        [Fact]
        public async Task ViewShowsTheProgramAsTheServerHoldsIt()
        {
            // 温室早晚灌溉 is already in the store and is not seeded here. The dates are compared as
            // DateTime text in the current culture.
            await Open("温室早晚灌溉");
            var texts = d.Texts();
            foreach (var t in new[] { "一号温室", "06:00", "30", "灌溉控制器", "一号阀门", "隔 1 天", new DateTime(2026, 10, 1).ToString(), new DateTime(2026, 12, 31).ToString() })
                Assert.Contains(t, texts);
        }

        [Fact]
        public async Task EditSavesNameDatesSpansAndPoints()
        {
            Seed("定时测试丙");
            await Open("定时测试丙");
            d.Tap("编辑");
            var page = await d.WaitPage<TimingEditPage>();
            var name = page.FindByName<Entry>("entry_name");
            // An empty name is refused with a toast, and the page stays.
            Ui.Type(name, "");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请输入名称", "name refused");

            Ui.Type(name, "定时测试丙改");
            page.FindByName<DatePicker>("dpEndDate").Date = new DateTime(2026, 12, 20);
            // 1200 minutes is 20:00.
            Span(page, "1200", "45");
            var spans = page.FindByName<ListView>("lvw_timespans");
            // The first row is the seeded 08:00 span. Tapping its image button removes it, so only
            // 20:00 is stored.
            Ui.Tap(Ui.All<ImageButton>(Ui.Realize(spans, Ui.Items(spans)[0])).First());
            var points = page.FindByName<ListView>("lvw_points");
            // This likewise drops the seeded 一号阀门 point before 灌溉时长 is picked through the point
            // add button.
            Ui.Tap(Ui.All<ImageButton>(Ui.Realize(points, Ui.Items(points)[0])).First());
            d.Answers.Enqueue("灌溉控制器 灌溉时长");
            AddButton(page, 1);
            await Driver.WaitFor(() => Ui.Items(points).Count == 1 && ((TimingPointModel)Ui.Items(points)[0]).DevCpName == "灌溉时长", "point swapped");
            d.Tap("保存");

            await d.WaitPage<TimingInfoPage>();
            await Driver.WaitFor(() => d.Texts().Contains("定时测试丙改") && d.Texts().Contains("20:00"), "info shows the change");
            var stored = Stored("定时测试丙改");
            // Only the date part of endDate is checked.
            Assert.StartsWith("2026-12-20", stored["endDate"]?.ToString());
            Assert.Equal("20:00", string.Join(",", stored["spans"].AsArray().Select(s => s["startTime"])));
            Assert.Equal("灌溉时长", stored["points"].AsArray().Single()["devCpName"]?.ToString());
        }

        [Fact]
        public async Task DeleteAfterConfirmingLeavesListAndServerFromInfoOrEditPage()
        {
            Seed("定时测试丁");
            await Open("定时测试丁");
            // Cancelling the confirmation, whose message names the program, must leave the program
            // on the server.
            d.Answers.Enqueue("取消");
            d.Tap("删除程序");
            await d.WaitDialog(x => x.Message.Contains("定时测试丁"));
            Assert.NotNull(Stored("定时测试丁"));

            d.Answers.Enqueue("确定");
            d.Tap("删除程序");
            // Confirming deletes the program and returns to the list, where the other program
            // still shows.
            await d.WaitPage<TimingSetPage>();
            Assert.Null(Stored("定时测试丁"));
            await Driver.WaitFor(() => d.Texts().Contains("温室早晚灌溉") && !d.Texts().Contains("定时测试丁"), "left the list");

            // The same delete button works from the edit page too.
            Seed("定时测试戊");
            await Open("定时测试戊");
            d.Tap("编辑");
            await d.WaitPage<TimingEditPage>();
            d.Answers.Enqueue("确定");
            d.Tap("删除程序");
            await d.WaitPage<TimingSetPage>();
            Assert.Null(Stored("定时测试戊"));
        }
    }
}
