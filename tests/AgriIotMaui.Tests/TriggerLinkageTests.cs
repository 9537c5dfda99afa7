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
    }
}
