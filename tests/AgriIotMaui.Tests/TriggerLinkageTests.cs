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

        T Named<T>(string name) where T : Element => d.Page.FindByName<T>(name);

        /// <summary>Opens a picker by tapping its label and picks the given entry from the list it offers.</summary>
        async Task Pick(string label, string choice)
        {
            var shown = d.Dialogs.Count;
            d.Answers.Enqueue(choice);
            Ui.Tap(Named<Label>(label));
            await Driver.WaitFor(() => d.Dialogs.Count > shown, "picker " + label);
            await Task.Delay(100);
        }

        JsonObject Find(string coll, string key, string value)
        {
            lock (d.Store.Lock) return (JsonObject)d.Store.Items(coll).FirstOrDefault(o => o[key]?.ToString() == value)?.DeepClone();
        }

        async Task<T> Open<T>(string entry) where T : Page
        {
            await d.Home();
            d.Tap(entry);
            return await d.WaitPage<T>();
        }

        async Task WaitSaveEnabled() => await Driver.WaitFor(() => Named<Button>("btnSave").IsEnabled, "save enabled");

        [Fact]
        public async Task AddTriggerIsRefusedWithoutConditionThenSavedAndListed()
        {
            await Open<TriggerListPage>("预警设置");
            d.Tap("添加");
            await d.WaitPage<AddTriggerPage>();
            await WaitSaveEnabled();
            d.Tap("保存");
            await Driver.WaitFor(() => Driver.Toasts.LastOrDefault() == "当前预警无报警条件，请设置", "no-condition toast");
            Assert.IsType<AddTriggerPage>(d.Page);

            await Pick("drapdownControl", "一号温室");
            d.Type("输入名称", "测试预警甲");
            await Pick("lbl_DevicePoint", "土壤墒情站-土壤湿度");
            await Pick("lbl_Condition", "超限持续时间");
            Assert.Contains(",时间C=[1002]", d.Texts());
            Ui.Type(d.All<Entry>().First(e => e.Placeholder == "请输入值" && e.IsVisible), "15");
            await Pick("lbl_Level", "紧急");
            d.Type("输入报警内容", "湿度超限");
            Ui.Tap(Named<CheckBox>("check_mesg"));
            d.Tap("保存");
            await d.WaitPage<TriggerListPage>();
            await Driver.WaitFor(() => d.Texts().Contains("测试预警甲"), "listed");
            var rule = Find("triggers", "Name", "测试预警甲");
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
            lock (d.Store.Lock) d.Store.Coll(coll).Add(item);
        }

        async Task OpenRow(string name)
        {
            var list = d.All<ListView>().First();
            await Driver.WaitFor(() => Ui.Items(list).Cast<object>().Any(i => Ui.Texts(Ui.Realize(list, i)).Contains(name)), "row " + name);
            Ui.Select(list, Ui.Items(list).Cast<object>().ToList().FindIndex(i => Ui.Texts(Ui.Realize(list, i)).Contains(name)));
        }

        [Fact]
        public async Task TriggerDetailsChangeLevelAndValueThenDelete()
        {
            Seed("triggers", new JsonObject
            {
                ["ID"] = 901, ["OrgId"] = "2", ["Name"] = "详情预警乙", ["Condition"] = 5, ["StrCondition"] = "介于", ["ParamA"] = 10, ["ParamB"] = 20,
                ["Message"] = "旧内容", ["Level"] = 2, ["BMessage"] = false, ["PointId"] = "1001", ["DeviceName"] = "土壤墒情站", ["DeviceCode"] = "101", ["PointName"] = "土壤温度"
            });
            await Open<TriggerListPage>("预警设置");
            await OpenRow("详情预警乙");
            await d.WaitPage<TriggerDetailPage>();
            Assert.Equal("重要", Named<Label>("lbl_Level").Text);
            Assert.Contains("土壤墒情站[101]土壤温度", d.Texts());

            Ui.Type(Named<Entry>("lbl_entryName"), "");
            d.Tap("保存");
            await Driver.WaitFor(() => d.Texts().Contains("请输入预警策略名称"), "name popup");
            await d.Page.Navigation.PopModalAsync(false);

            Ui.Type(Named<Entry>("lbl_entryName"), "详情预警乙");
            await Pick("lbl_Level", "紧急");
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
            d.Tap("删除预警");
            await Driver.WaitFor(() => d.Texts().Contains("确定删除吗？"), "confirm popup");
            d.Tap("删除");
            await d.WaitPage<TriggerListPage>();
            Assert.Null(Find("triggers", "ID", "901"));
        }
    }
}
