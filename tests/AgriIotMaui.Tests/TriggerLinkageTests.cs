/*
 * UI tests for alert rules and linkage programs. Each test opens its page from home, fills it
 * through pickers, entries and point lists, taps 保存, then reads d.Store to check what was written.
 * A pick queues an answer in d.Answers before tapping a label, then waits until that label shows
 * it. The linkage edit helpers choose a device point in the page's popup and add or delete rows of
 * its point list. Seeded rows carry ids of their own, 901 and 902, and the tests that seed them
 * delete them. Store reads go through Find, which copies the match under the store's lock.
 */
using AgriIotMaui.Pages.System.Linkage;
using AgriIotMaui.Pages.System.Trigger;
using System.Text.Json.Nodes;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class TriggerLinkageTests
    {
        readonly Driver d;
        public TriggerLinkageTests(Driver driver) => d = driver;

        /// <summary>
        /// Looks the element up by its x:Name on whichever page is current.
        /// </summary>
        T Named<T>(string name) where T : Element => d.Page.FindByName<T>(name);

        /// <summary>The points the linkage edit page lists, as its rows show them.</summary>
        List<string> PointRows() => Ui.Texts(Named<CollectionView>("listview_points")).Where(t => t != "设备").ToList();

        /// <summary>
        /// The + sits in the list's header, which is treated as an element here, hence the cast.
        /// </summary>
        ImageButton AddButton() => Ui.All<ImageButton>((Element)Named<CollectionView>("listview_points").Header).First();

        /// <summary>On the linkage edit page: 触发设备, 选中 on the point, 确定.</summary>
        void ChoosePoint(int id)
        {
            // Tapping the device name opens the point chooser. The chooser must be visible before
            // a row's 选中 button can be tapped.
            Ui.Tap(Named<Label>("lbl_deviceName"));
            var points = Named<ListView>("more_point_listview");
            Assert.True(points.IsVisible);
            // Rows are matched by Id. Realize gives the row's view so its 选中 button can be found.
            var item = Ui.Items(points).Cast<AgriIotMaui.Models.EditPageConditionMetroItem>().First(p => p.Id == id);
            Ui.Tap(Ui.All<Button>(Ui.Realize(points, item)).First(b => b.Text == "选中"));
            d.Tap("确定");
        }

        /// <summary>Taps the delete image of the edit page's row for that point.</summary>
        void DeletePoint(int referenceId)
        {
            var list = Named<CollectionView>("listview_points");
            var point = Ui.Items(list).Cast<AgriIotMaui.Models.SeriaLinkageCmdView>().First(p => p.ReferenceId == referenceId);
            // Single: the row must hold exactly one image, and that image is tapped to delete.
            Ui.Tap(Ui.All<Image>(Ui.Realize(list, point)).Single());
        }

        /// <summary>Opens a picker by tapping its label and picks the given entry from the list it offers.</summary>
        async Task Pick(string label, string choice)
        {
            // The answer is queued before the tap so the list the label opens takes it. The wait
            // then holds until the label shows the choice.
            d.Answers.Enqueue(choice);
            Ui.Tap(Named<Label>(label));
            await Driver.WaitFor(() => Named<Label>(label).Text == choice, "picked " + choice);
        }

        JsonObject Find(string coll, string key, string value)
        {
            // A deep copy taken under the lock, or null when nothing matches.
            lock (d.Store.Lock) return (JsonObject)d.Store.Items(coll).FirstOrDefault(o => o[key]?.ToString() == value)?.DeepClone();
        }

        async Task<T> Open<T>(string entry) where T : Page
        {
            await d.Home();
            d.Tap(entry);
            return await d.WaitPage<T>();
        }

        /// <summary>
        /// The tests touch the form only once Save is enabled.
        /// </summary>
        async Task WaitSaveEnabled() => await Driver.WaitFor(() => Named<Button>("btnSave").IsEnabled, "save enabled");

        [Fact]
        public async Task AddTriggerIsRefusedWithoutConditionThenSavedAndListed()
        {
            await Open<TriggerListPage>("预警设置");
            d.Tap("添加");
            await d.WaitPage<AddTriggerPage>();
            await WaitSaveEnabled();
            await Pick("drapdownControl", "一号温室");
            d.Type("输入名称", "测试预警甲");
            // Point entries read as device-point.
            await Pick("lbl_DevicePoint", "土壤墒情站-土壤湿度");
            await Pick("lbl_Level", "紧急");
            d.Type("输入报警内容", "湿度超限");
            // Ticking this box is what makes BMessage true below.
            Ui.Tap(Named<CheckBox>("check_mesg"));
            d.Tap("保存");
            // With no condition picked, the save is refused with a toast and the page stays.
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "当前预警无报警条件，请设置", "no-condition toast");
            Assert.IsType<AddTriggerPage>(d.Page);

            await Pick("lbl_Condition", "超限持续时间");
            // The picked condition adds its rows, and one of them carries ,时间C=[1002].
            await Driver.WaitFor(() => d.Texts().Contains(",时间C=[1002]"), "condition rows");
            // A row listing a name, a phone and a mail address must show as well.
            Assert.Contains("张三  13800000001  zhangsan@example.com", d.Texts());
            // Only the visible value entry is typed into, and its 15 is stored as ParamC.
            Ui.Type(d.All<Entry>().First(e => e.Placeholder == "请输入值" && e.IsVisible), "15");
            d.Tap("保存");
            await d.WaitPage<TriggerListPage>();
            await Driver.WaitFor(() => d.Texts().Contains("测试预警甲"), "listed");
            var rule = Find("triggers", "Name", "测试预警甲");
            // Picked labels map to stored codes: 一号温室 is OrgId 2, 超限持续时间 is Condition 7 and 紧急 is
            // Level 3.
            Assert.Equal("2", rule["OrgId"].ToString());
            Assert.Equal("土壤湿度", rule["PointName"].ToString());
            Assert.Equal(7, (int)rule["Condition"]);
            Assert.Equal("15", rule["ParamC"].ToString());
            Assert.Equal(3, (int)rule["Level"]);
            Assert.Equal("湿度超限", rule["Message"].ToString());
            Assert.True((bool)rule["BMessage"]);
        }

        /// <summary>Puts one item of this test's own into the server's data.</summary>
        void Seed(string coll, JsonObject item)
        {
            // Added under the store's lock, like every other store access here.
            lock (d.Store.Lock) d.Store.Coll(coll).Add(item);
        }

        async Task OpenRow(string name)
        {
            var list = d.All<ListView>().First();
            // Waits until some row's realized view contains the name, then selects that row by
            // index.
            await Driver.WaitFor(() => Ui.Items(list).Cast<object>().Any(i => Ui.Texts(Ui.Realize(list, i)).Contains(name)), "row " + name);
            Ui.Select(list, Ui.Items(list).Cast<object>().ToList().FindIndex(i => Ui.Texts(Ui.Realize(list, i)).Contains(name)));
        }

        [Fact]
        public async Task TriggerDetailsChangeLevelAndValueThenDelete()
        {
            // Seeded with ID 901, Level 2, and the 介于 condition with A 10 and B 20.
            Seed("triggers", new JsonObject
            {
                ["ID"] = 901, ["OrgId"] = "2", ["Name"] = "详情预警乙", ["Condition"] = 5, ["StrCondition"] = "介于", ["ParamA"] = 10, ["ParamB"] = 20,
                ["Message"] = "旧内容", ["Level"] = 2, ["BMessage"] = false, ["PointId"] = "1001", ["DeviceName"] = "土壤墒情站", ["DeviceCode"] = "101", ["PointName"] = "土壤温度"
            });
            await Open<TriggerListPage>("预警设置");
            await OpenRow("详情预警乙");
            await d.WaitPage<TriggerDetailPage>();
            // Level 2 reads as 重要, and the point shows as device[code]point.
            Assert.Equal("重要", Named<Label>("lbl_Level").Text);
            Assert.Contains("土壤墒情站[101]土壤温度", d.Texts());
            // The first frame in the title view leads back to the list, where the row is opened
            // again.
            Ui.Tap(Ui.All<Frame>(NavigationPage.GetTitleView(d.Page)).First());
            await d.WaitPage<TriggerListPage>();
            await OpenRow("详情预警乙");
            await d.WaitPage<TriggerDetailPage>();

            // An empty name brings up a popup page, which the test closes with PopModalAsync
            // before going on.
            Ui.Type(Named<Entry>("lbl_entryName"), "");
            d.Tap("保存");
            await Driver.WaitFor(() => d.Texts().Contains("请输入预警策略名称"), "name popup");
            await d.Page.Navigation.PopModalAsync(false);

            Ui.Type(Named<Entry>("lbl_entryName"), "详情预警乙");
            Assert.True(Named<Entry>("entry_a").IsVisible); // 介于 shows its A and B
            // A non-numeric A is refused the same way, and the server keeps 10.
            Ui.Type(Named<Entry>("entry_a"), "abc");
            d.Tap("保存");
            await Driver.WaitFor(() => d.Texts().Contains("请输入正确的触发值"), "value popup");
            await d.Page.Navigation.PopModalAsync(false);
            Assert.Equal(10, (int)Find("triggers", "ID", "901")["ParamA"]);

            await Pick("lbl_Level", "紧急");
            // 12.5 is stored as a number and read back as a double.
            Ui.Type(Named<Entry>("entry_a"), "12.5");
            Ui.Type(Named<Editor>("lbl_alert_content"), "新内容");
            d.Tap("保存");
            await d.WaitPage<TriggerListPage>();
            var rule = Find("triggers", "ID", "901");
            Assert.Equal(3, (int)rule["Level"]);
            Assert.Equal(12.5, (double)rule["ParamA"]);
            Assert.Equal("新内容", rule["Message"].ToString());

            await OpenRow("详情预警乙");
            await d.WaitPage<TriggerDetailPage>();
            // Deleting asks first. The popup's 删除 confirms, and the rule leaves the server.
            d.Tap("删除预警");
            await Driver.WaitFor(() => d.Texts().Contains("确定删除吗？"), "confirm popup");
            d.Tap("删除");
            await d.WaitPage<TriggerListPage>();
            Assert.Null(Find("triggers", "ID", "901"));
        }

        /// <summary>Taps the + in the point list's header and picks the given point.</summary>
        async Task AddPoint(string choice)
        {
            var list = Named<CollectionView>("listview_points");
            // The row count taken before the tap lets the wait tell that the pick added a row.
            var count = Ui.Items(list).Count;
            d.Answers.Enqueue(choice);
            Ui.Tap(Ui.All<ImageButton>((Element)list.Header).First());
            await Driver.WaitFor(() => Ui.Items(list).Count > count, "point added");
        }

        [Fact]
        public async Task AddLinkageProgramIsSavedAndListed()
        {
            await Open<LinkageListPage>("联动控制");
            d.Tap("添加");
            await d.WaitPage<AddOneMorePage>();
            await WaitSaveEnabled();
            d.Tap("保存");
            // On an empty form, the first refusal asks for the organisation.
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "请选择所属组织", "org toast");

            await Pick("drapdownControl", "二号大田");
            d.Type("输入名称", "联动程序丙");
            // 介于 needs both A and B. With only A the save asks for B, and with no points it asks
            // for rows.
            await Pick("lbl_Linkage", "介于");
            await Pick("lbl_DeviePoint", "土壤墒情站-土壤温度");
            d.Type("输入A", "10");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "参数B不能为空,请填充", "B toast");
            d.Type("输入B", "20");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "为空保存记录,请填充", "points toast");
            await AddPoint("灌溉控制器-一号阀门");
            await AddPoint("灌溉控制器-灌溉时长");
            d.Tap("保存");
            await d.WaitPage<LinkageListPage>();
            await Driver.WaitFor(() => d.Texts().Contains("联动程序丙"), "listed");
            var program = Find("linkages", "Name", "联动程序丙");
            // 二号大田 is OrgId 3 and the 土壤温度 point is ReferenceId 1001. Linked points keep the order
            // in which they were added.
            Assert.Equal("3", program["OrgId"].ToString());
            Assert.Equal("介于", program["StrLinkageLogic"].ToString());
            Assert.Equal(1001, (int)program["ReferenceId"]);
            Assert.Equal("20", program["ParamB"].ToString());
            Assert.Equal(new[] { 1003, 1004 }, ((JsonArray)program["LinkagePoints"]).Select(p => (int)p["ReferenceId"]));
        }

        [Fact]
        public async Task EditLinkageProgramSendsCommandRefusesEmptyAThenDeletes()
        {
            // Seeded with Sid 902: condition > on point 1002 with A 5, and one linked point 1003.
            Seed("linkages", JsonNode.Parse("""
                { "Sid": 902, "Name": "编辑程序丁", "OrgId": "2", "StrLinkageLogic": ">", "ReferenceId": 1002, "DeviceName": "土壤墒情站", "DeviceCode": "101",
                  "PointName": "土壤湿度", "ParamA": "5", "ParamB": "", "MeasureType": 1,
                  "LinkagePoints": [ { "ReferenceId": 1003, "DeviceId": "灌溉控制器-一号阀门", "PointName": "一号阀门", "ParamA": "5", "MeasureType": 1 } ] }
                """).AsObject());
            await Open<LinkageListPage>("联动控制");
            await OpenRow("编辑程序丁");
            await d.WaitPage<OneMoreInfoEditPage>();
            // The shell shows the page before its OnAppearing fills the form; showing A is its last step.
            await Driver.WaitFor(() => Named<Entry>("entry_a").IsVisible, "form filled");
            Assert.Equal("编辑程序丁", Named<Entry>("entry_entryName").Text);
            Assert.True(Named<Entry>("entry_a").IsVisible);
            Assert.Equal("5", Named<Entry>("entry_a").Text);

            Ui.Type(Named<Entry>("entry_entryName"), "编辑程序丁改");
            // A cleared A refuses the save with a toast, and A is then set to 8.
            Ui.Type(Named<Entry>("entry_a"), "");
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "参数A不能为空,请填充", "A toast");
            Ui.Type(Named<Entry>("entry_a"), "8");

            // Choosing 1004 sets the page's selection. The first + adds it, and the second is
            // refused with a toast and no new row.
            ChoosePoint(1004);
            Assert.False(Named<StackLayout>("bgStack").IsVisible); // nothing covers the page once the popup closes
            Ui.Tap(AddButton());
            Ui.Tap(AddButton());
            Assert.Equal("此测点灌溉时长已经添加,请重新选择", Driver.Toasts.Last());
            Assert.Equal(new[] { "灌溉控制器-一号阀门", "灌溉控制器-灌溉时长" }, PointRows());
            d.Tap("保存");
            await d.WaitPage<LinkageListPage>();
            var program = Find("linkages", "Sid", "902");
            Assert.Equal("编辑程序丁改", program["Name"].ToString());
            Assert.Equal("8", program["ParamA"].ToString());
            Assert.Equal(new[] { 1003, 1004 }, ((JsonArray)program["LinkagePoints"]).Select(p => (int)p["ReferenceId"]));
            // Saving from the edit page also writes a command record for Sid 902 to
            // linkageCommands.
            Assert.Equal(18, (int)Find("linkageCommands", "Sid", "902")["ControlType"]);

            await OpenRow("编辑程序丁改");
            await d.WaitPage<OneMoreInfoEditPage>();
            // On reopening, the page lists both saved rows before the test changes them.
            await Driver.WaitFor(() => PointRows().Count == 2, "the saved points listed");
            DeletePoint(1004); // a row the page holds no choice for
            // With 1004's row gone, 1005 is chosen and added by +.
            ChoosePoint(1005);
            Ui.Tap(AddButton());
            DeletePoint(1003); // the row holding the choice gives it up: + asks for a point again
            // Once the row holding the choice is gone, + has nothing to add and asks for a point,
            // so only 运行模式 (1005) remains.
            Ui.Tap(AddButton());
            Assert.Equal("请先选择一个测点", Driver.Toasts.Last());
            Assert.Equal(new[] { "灌溉控制器-运行模式" }, PointRows());
            d.Tap("保存");
            await d.WaitPage<LinkageListPage>();
            Assert.Equal(new[] { 1005 }, ((JsonArray)Find("linkages", "Sid", "902")["LinkagePoints"]).Select(p => (int)p["ReferenceId"]));

            await OpenRow("编辑程序丁改");
            await d.WaitPage<OneMoreInfoEditPage>();
            // Waits for the single saved row, then deletes the whole program, which removes it
            // from the server.
            await Driver.WaitFor(() => PointRows().SequenceEqual(new[] { "灌溉控制器-运行模式" }), "the point left listed");
            d.Tap("删除程序");
            await d.WaitPage<LinkageListPage>();
            Assert.Null(Find("linkages", "Sid", "902"));
        }
    }
}
