/*
 * Runs UI tests of a water-fertilizer machine's timed-irrigation programs: tab filtering and
 * starting from the list, adding, editing and deleting common and rotation programs, and the
 * rotation details that send valve commands and guard editing behind a confirmation, a password
 * and a user right. `OpenList` and `OpenRound` bring each test to its screen. `d.Answers` is
 * filled before every tap that raises a prompt, since each prompt takes the next queued answer in
 * order. Stored programs, valve states, device configs and rights are read or changed only under
 * `d.Store.Lock`. Tests that change shared records put them back in `finally`, so later tests in
 * the collection see the seeded data.
 */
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
            // The list only counts as loaded once it has at least one program, so the seeded data
            // must hold one for this machine.
            await Driver.WaitFor(() => Ui.Items(List(page)).Count > 0, "programs");
            return page;
        }

        /// <summary>
        /// The program list is matched either by its StyleId or by its template selector type,
        /// whichever the page carries.
        /// </summary>
        static CollectionView List(Page page) => Ui.All<CollectionView>(page).First(c => c.StyleId == "lvw_program" || c.ItemTemplate is ProgramDataTemplateSelector);

        JsonObject Program(string name)
        {
            // Returns a deep copy of the stored program with that name, or null when there is
            // none.
            lock (d.Store.Lock) return (JsonObject)d.Store.Items("sfjPrograms").FirstOrDefault(p => p["Name"]?.ToString() == name)?.DeepClone();
        }

        [Fact]
        public async Task ListFiltersByTabAndStatusTapStartsAndStops()
        {
            var page = await OpenList();
            var tabs = Ui.All<Plugin.Maui.SegmentedControl.SegmentedControl>(page).Single();
            Ui.Tap(Ui.All<Label>(tabs).First(l => l.Text == "轮灌程序"));
            // On the rotation tab every listed program must have ProgramType 0.
            Assert.All(Ui.Items(List(page)).Cast<SfjProgramModel>(), p => Assert.Equal(0, p.ProgramType));
            Ui.Tap(Ui.All<Label>(tabs).First(l => l.Text == "普通程序"));
            var program = Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "早间灌溉");
            // Ui.Realize builds the row view for this item, so its texts can be read although it
            // may not be on screen.
            Assert.Contains("已停止", Ui.Texts(Ui.Realize(List(page), program)));

            var row = Ui.Realize(List(page), program);
            // The row's last view that has a tap gesture is the status control, and tapping it
            // starts the program.
            Ui.Tap(Ui.Walk(row).OfType<View>().Last(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
            // The store is checked first, then the list, which must refresh its item to show
            // Running as well.
            await Driver.WaitFor(() => Program("早间灌溉")["Running"].GetValue<bool>(), "program started");
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "早间灌溉").Running, "list shows it running");
        }

        [Fact]
        public async Task CommonProgramIsAddedEditedAndDeleted()
        {
            var page = await OpenList();
            d.Tap("轮灌程序");
            d.Tap("普通程序");
            // The page's last Frame opens the add page for the tab now selected.
            Ui.Tap(Ui.All<Frame>(page).Last());
            var add = await d.WaitPage<AddProgramPageTz>();
            d.Type("请输入启动值", "25");
            Ui.Type(Ui.All<Entry>(add).First(), "夜间滴灌");
            // "保存" is queued for the prompt that comes when saving. The save is then refused
            // because no point is linked yet.
            d.Answers.Enqueue("保存");
            Ui.Tap(Ui.All<Button>(add).First(b => b.Text == "保存"));
            await d.WaitDialog(x => x.Message == "请添加关联测点!");

            d.Answers.Enqueue("灌溉控制器-灌溉时长");
            // The second ImageButton adds a linked point, and the queued answer picks it. The
            // third button adds a start time in the same way.
            Ui.Tap(Ui.All<ImageButton>(add).ElementAt(1));
            await Driver.WaitFor(() => d.Texts().Contains("灌溉时长"), "point added");
            d.Answers.Enqueue("18:30");
            Ui.Tap(Ui.All<ImageButton>(add).ElementAt(2));
            await Driver.WaitFor(() => d.Texts().Contains("18:30"), "time added");
            d.Answers.Enqueue("15");
            d.Tap("运行时长设置");
            // A duration of 15 entered in the prompt is shown with its unit, as "15分钟".
            await Driver.WaitFor(() => d.Texts().Contains("15分钟"), "duration set");
            d.Answers.Enqueue("通用配方");
            d.Tap("请选择配方");
            await Driver.WaitFor(() => d.Texts().Contains("通用配方"), "recipe chosen");
            Ui.Tap(Ui.All<Button>(add).First(b => b.Text == "保存"));
            await d.WaitPage<ProgramSetingPage>();
            var saved = Program("夜间滴灌");
            Assert.Equal("18:30", saved["Times"][0].ToString());
            // The duration is stored on the first linked point as a number, not as text.
            Assert.Equal(15, saved["Points"][0]["Duration"].GetValue<int>());
            Assert.Equal("通用配方", saved["Recipe"].ToString());
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>().Any(p => p.Name == "夜间滴灌"), "list shows the new program");

            // The row is opened by selecting its index in the list's items, looked up by name.
            Ui.Select(List(page), Ui.Items(List(page)).IndexOf(Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "夜间滴灌")));
            var info = await d.WaitPage<ProgramCommonInfoPage>();
            Ui.Type(Ui.All<Entry>(info).First(), "夜间滴灌二");
            Ui.Tap(Ui.All<Button>(info).First(b => b.Text == "保存"));
            await d.WaitPage<ProgramSetingPage>();
            Assert.NotNull(Program("夜间滴灌二"));

            Ui.Select(List(page), Ui.Items(List(page)).IndexOf(Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == "夜间滴灌二")));
            info = await d.WaitPage<ProgramCommonInfoPage>();
            d.Answers.Enqueue("删除");
            // Deleting asks first, and the queued "删除" confirms it.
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
            // The start value is left empty. Even so, the first refusal is about the missing
            // recipe, so that check comes before the interval check at the later save.
            d.Type("请输入启动值", "");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "请选择关联到的配方!(请确认配方是否订阅到该设备)");

            // Queued for the prompt that the recipe label raises before the recipe page opens.
            d.Answers.Enqueue("m1");
            Ui.Tap(Ui.All<Label>(add).First(l => l.StyleId == "lbl_PeiFang"));
            var recipes = await d.WaitPage<FunctionWater20ProgramPlanCheckRelationPage>();
            // The recipe page offers two recipes, and the first one is 番茄配方.
            await Driver.WaitFor(() => Ui.Items(Ui.All<CollectionView>(recipes).Single()).Count == 2, "recipes");
            Ui.Select(Ui.All<CollectionView>(recipes).Single(), 0);
            await d.WaitPage<AddTurnIrrigationWaterProgramPageTz>();
            Assert.Contains("番茄配方", d.Texts());

            // The add-point button is told apart from the others by its image source containing
            // "add_green".
            Ui.Tap(Ui.All<ImageButton>(add).First(b => b.Source.ToString().Contains("add_green")));
            var pool = await d.WaitPage<FunctionP2020GroupPoolsPage>();
            await Driver.WaitFor(() => Ui.Items(Ui.All<CollectionView>(pool).Single()).Count == 3, "control points");
            // The pool offers three control points. Picking the one at index 1 is what stores
            // PointMark "M2" below.
            Ui.Select(Ui.All<CollectionView>(pool).Single(), 1);
            await d.WaitPage<AddTurnIrrigationWaterProgramPageTz>();
            var points = Ui.All<ListView>(add).Single();
            await Driver.WaitFor(() => Ui.Items(points).Count == 1, "point list refreshed");
            // The value is typed into the first Entry of the realized row of the only point.
            Ui.Type(Ui.All<Entry>(Ui.Realize(points, Ui.Items(points)[0])).First(), "35");
            await Task.Delay(1500);
            Assert.Contains("35", Ui.Texts(points));

            d.Tap("保存");
            // With a recipe and a point in place, the empty start value now gets refused as an
            // interval of 0 minutes. Typing 40 then lets the save go through.
            await d.WaitDialog(x => x.Message == "开启的间隔时间必须大于0分钟!");
            d.Type("请输入启动值", "40");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "保存成功");
            var saved = Program("轮灌二区");
            // ProgramType 0 is the type the rotation tab filters on.
            Assert.Equal(0, saved["ProgramType"].GetValue<int>());
            Assert.Equal("番茄配方", saved["Recipe"].ToString());
            Assert.Equal("M2", saved["PointMarks"][0]["PointMark"].ToString());

            await add.Navigation.PopAsync();
            // Back on the list, which stays on the rotation tab, the new program appears and only
            // rotation programs are shown.
            await Driver.WaitFor(() => Ui.Items(List(page)).Cast<SfjProgramModel>() is var shown && shown.Any(p => p.Name == "轮灌二区")
                && shown.All(p => p.ProgramType == 0), "the rotation tab shows it, and rotation programs only");
        }

        async Task<ProgramRoundInfoPage> OpenRound(string name)
        {
            var page = await OpenList();
            d.Tap("轮灌程序");
            Ui.Select(List(page), Ui.Items(List(page)).IndexOf(Ui.Items(List(page)).Cast<SfjProgramModel>().Single(p => p.Name == name)));
            var info = await d.WaitPage<ProgramRoundInfoPage>();
            // The details count as loaded once the lvwDevices list has rows.
            await Driver.WaitFor(() => Ui.Items(Lvw(info, "lvwDevices")).Count > 0, "details loaded");
            return info;
        }

        /// <summary>
        /// Single requires exactly one CollectionView with that StyleId on the page.
        /// </summary>
        static CollectionView Lvw(Page page, string id) => Ui.All<CollectionView>(page).Single(c => c.StyleId == id);

        JsonObject Valve(string address)
        {
            // Reads a deep copy of the valve state for that point address on the fixed serial
            // number. Single throws if there is no such record or more than one.
            lock (d.Store.Lock) return (JsonObject)d.Store.Items("sfjValveState").Single(v => v["SerialNumber"].ToString() == "B1C2D3E4F5A6" && v["PointAddress"].ToString() == address).DeepClone();
        }

        [Fact]
        public async Task RotationProgramDetailsSendValveCommandsForPointAndGroup()
        {
            var info = await OpenRound("轮灌一区");
            var texts = d.Texts();
            Assert.Contains("通用配方", texts);
            Assert.Contains("07:30", texts);
            Assert.Contains("一区电磁阀", texts);
            Assert.Contains("600秒", texts);

            // Selecting the first point row sends its valve commands. Each result appears as text
            // starting with the point address and the outcome.
            Ui.Select(Lvw(info, "lvwPoint"), 0);
            await Driver.WaitFor(() => d.Texts().Any(t => t.StartsWith("02_06_00330001 写入1 成功")), "point results");
            // The result block for the point is one text whose non-empty lines must number exactly
            // 6.
            Assert.Equal(6, d.Texts().Single(t => t.StartsWith("02_06_00330001")).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
            // The commands also change the stored valve states, here the value of another address
            // on the same device.
            Assert.Equal("2", Valve("02_06_00330008")["Value"].ToString());
            Assert.Equal("2026-12-01 07:30:00", Valve("02_06_00330001")["CurrentTime"].ToString());

            // Selecting the group row at index 1 sends the group's commands.
            Ui.Select(Lvw(info, "lvwDevices"), 1);
            await Driver.WaitFor(() => d.Texts().Any(t => t.StartsWith("01_06_00330001 写入1 成功")), "group results");
            // The short wait gives the remaining group results time to show after the first one
            // arrives.
            await Task.Delay(200);
            Assert.Contains(d.Texts(), t => t.Contains("01_06_00330009 遥控2 成功"));
            Assert.Equal("1", Valve("01_06_00330008")["Value"].ToString());

            // After a group row's commands, the program still opens for editing behind the password.
            d.Answers.Enqueue("是");
            d.Answers.Enqueue("ADMIN_PASSWORD_PLACEHOLDER");
            // The edit link is the one red label with a gesture recognizer. Tapping it raises the
            // confirmation and then the password prompt, which take the two queued answers.
            Ui.Tap(Ui.All<Label>(info).Single(l => l.GestureRecognizers.Count > 0 && l.TextColor == Colors.Red));
            await d.WaitPage<ModifyRoundsIrrigationPage>();
        }

        [Fact]
        public async Task PointWhoseValveConfigHasNoModeShowsTheFailure()
        {
            JsonNode valve;
            lock (d.Store.Lock)
            {
                // The device config is changed under the lock for this test only. Its old value is
                // deep-cloned so that `finally` can put it back.
                var config = d.Store.Find("sfjDeviceConfigs", "B1C2D3E4F5A6", "SerialNumber");
                valve = config["FertBackwardValve"].DeepClone();
                config["FertBackwardValve"] = "02";
            }
            try
            {
                var info = await OpenRound("轮灌一区");
                Ui.Select(Lvw(info, "lvwPoint"), 0);
                // The failing command ends in the text "指令发送失败" rather than in result lines.
                await Driver.WaitFor(() => d.Texts().Contains("指令发送失败"), "the failure shown");
                // The busy indicator must be stopped after the failure.
                Assert.False(Ui.All<ActivityIndicator>(info).Single().IsRunning);
            }
            finally
            {
                lock (d.Store.Lock) d.Store.Find("sfjDeviceConfigs", "B1C2D3E4F5A6", "SerialNumber")["FertBackwardValve"] = valve;
            }
        }

        async Task<ProgramRoundInfoEditPage> Modify(ProgramRoundInfoPage info, string password)
        {
            // The machine's row stays selected: this user's device menus don't open a page for it.
            Ui.Select(Lvw(info, "lvwDevices"), 0);
            d.Answers.Enqueue("是");
            d.Answers.Enqueue(password);
            Ui.Tap(Ui.All<Label>(info).Single(l => l.GestureRecognizers.Count > 0 && l.TextColor == Colors.Red));
            // A wrong password returns null at once, and the caller then waits for the refusal
            // dialog itself.
            if (password != "ADMIN_PASSWORD_PLACEHOLDER") return null;
            return await d.WaitPage<ModifyRoundsIrrigationPage>();
        }

        [Fact]
        public async Task RotationProgramIsEditedBehindThePasswordThenDeleted()
        {
            var info = await OpenRound("轮灌三区");
            // A wrong password is refused with "密码错误！" and leaves the details page open.
            await Modify(info, "123");
            await d.WaitDialog(x => x.Message == "密码错误！");
            var edit = await Modify(info, "ADMIN_PASSWORD_PLACEHOLDER");

            var name = Ui.All<Entry>(edit).First();
            // An empty name is refused on save.
            Ui.Type(name, "");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "请输入程序的名称!");
            Ui.Type(name, "轮灌三区改");
            d.Answers.Enqueue("19:15");
            // Tapping the shown start time opens a prompt, and the queued "19:15" replaces it.
            d.Tap("18:00");
            await Driver.WaitFor(() => d.Texts().Contains("19:15"), "start time");
            d.Answers.Enqueue("二区电磁阀");
            // The header of each list holds its single add button, which takes the queued answers
            // for the new row.
            Ui.Tap(Ui.All<ImageButton>((Element)Lvw(edit, "lvwPoint").Header).Single());
            await Driver.WaitFor(() => Ui.Items(Lvw(edit, "lvwPoint")).Count == 2, "point added");
            Ui.Select(Lvw(edit, "lvwPoint"), 0);
            // Selecting a point row opens a menu page, so the wait is for the page to change away
            // from the editor.
            await Driver.WaitFor(() => d.Page != edit, "row menu");
            d.Tap("删除");
            // Removing the first row leaves only the point just added. That is why the saved
            // program holds PointMark "M2" alone.
            await Driver.WaitFor(() => d.Page == edit && Ui.Items(Lvw(edit, "lvwPoint")).Count == 1, "point removed");
            d.Answers.Enqueue("三区二组");
            d.Answers.Enqueue("300");
            d.Answers.Enqueue("0.25");
            // Adding a group takes three queued answers in order: the name, the seconds (300) and
            // a further value (0.25).
            Ui.Tap(Ui.All<ImageButton>((Element)Lvw(edit, "lvwDevices").Header).Single());
            await Driver.WaitFor(() => Ui.Items(Lvw(edit, "lvwDevices")).Count == 2, "group added");
            d.Tap("保存");
            await d.WaitDialog(x => x.Message == "保存成功");
            await d.WaitPage<ProgramRoundInfoPage>();
            var saved = Program("轮灌三区改");
            Assert.Equal("19:15", saved["StrStartTime"].ToString());
            Assert.Equal("M2", saved["PointMarks"].AsArray().Single()["PointMark"].ToString());
            // The new group is stored second, after the existing one, with its seconds as a
            // number.
            Assert.Equal(300, saved["Groups"][1]["TimeGroupSecond"].GetValue<int>());
            await Driver.WaitFor(() => d.Texts().Contains("二区电磁阀") && d.Texts().Contains("三区二组"), "details show the changes");

            edit = await Modify(info, "ADMIN_PASSWORD_PLACEHOLDER");
            d.Answers.Enqueue("删除");
            d.Tap("删除程序");
            await d.WaitPage<ProgramSetingPage>();
            Assert.Null(Program("轮灌三区改"));
        }

        [Fact]
        public async Task RotationProgramEditNeedsTheRight()
        {
            JsonNode granted;
            lock (d.Store.Lock)
            {
                // The admin user's permissions are emptied for this test, and the old list is
                // deep-cloned for the `finally` restore.
                var rights = d.Store.Find("sfjUserRights", "admin", "UserName");
                granted = rights["Permissions"].DeepClone();
                rights["Permissions"] = new JsonArray();
            }
            try
            {
                var info = await OpenRound("轮灌一区");
                Ui.Tap(Ui.All<Label>(info).Single(l => l.GestureRecognizers.Count > 0 && l.TextColor == Colors.Red));
                await d.WaitDialog(x => x.Message == "无操作权限");
                // Without the right, the password prompt never appears and the details page stays
                // open.
                Assert.DoesNotContain(d.Dialogs, x => x.Message == "管理员密码");
                Assert.Same(info, d.Page);
            }
            finally
            {
                lock (d.Store.Lock) d.Store.Find("sfjUserRights", "admin", "UserName")["Permissions"] = granted;
            }
        }
    }
}
