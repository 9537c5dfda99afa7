/*
 * Drives the statistics page through the shared driver: a query with no type chosen must raise a
 * prompt, then a chosen type and two-day date range must fill the list with two items and show a
 * total.
 */
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Statistic;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class WfStatisticTests
    {
        readonly Driver d;
        public WfStatisticTests(Driver driver) => d = driver;

        [Fact]
        public async Task QueryListsRunsOfTypeInRangeWithTotal()
        {
            await d.OpenMachine("一号水肥机");
            d.Tap("统计");
            var page = await d.WaitPage<WaterFertilizerDataStatisticPage>();

            // Querying before any type is chosen is expected to be refused with a dialog.
            d.Tap("查询");
            await d.WaitDialog(x => x.Message == "请选择统计类型");

            d.Answers.Enqueue("阀门统计");
            d.Tap("请选择");
            await Driver.WaitFor(() => d.Texts().Contains("阀门统计"), "type chosen");
            var dates = d.All<DatePicker>().ToList();
            dates[0].Date = new DateTime(2026, 12, 1);
            dates[1].Date = new DateTime(2026, 12, 2);
            d.Tap("查询");

            // Waiting for the total text first lets the list be checked only after the query
            // result has been displayed.
            await Driver.WaitFor(() => d.Texts().Contains("22.25(m³)"), "total");
            var list = d.All<CollectionView>().First();
            Assert.Equal(2, Ui.Items(list).Count);
            Assert.Contains("12.25", Ui.Texts(list));
        }
    }
}
