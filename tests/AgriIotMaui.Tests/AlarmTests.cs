/*
 * UI tests that drive the alarm history page through the shared Driver. Each test starts from the
 * home page, opens 历史报警, sets the two date pickers and the keyword, then taps 查询 and waits for the
 * list to settle before asserting. The tests cover paging, filtering by category and level chosen
 * on separate selection pages, opening a result's device page, and reading a full alarm record.
 * Query is the common waiting step, and it returns the very list its condition accepted.
 */
using AgriIotMaui.Host;
using AgriIotMaui.Model;
using AgriIotMaui.Pages.Alarm;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Views;

namespace AgriIotMaui.Tests
{
    /// <summary>
    /// Test classes in the "app" collection do not run in parallel with each other, and the Driver
    /// arrives through the constructor, so all of them share one running app and one server state.
    /// </summary>
    [Collection("app")]
    public class AlarmTests
    {
        readonly Driver d;
        public AlarmTests(Driver driver) => d = driver;

        /// <summary>Opens 历史报警 and sets the date range and keyword.</summary>
        async Task<AlarmHistoryPage> OpenHistory(DateTime start, DateTime end, string keyword)
        {
            // Returning home first gives the 历史报警 tap a known starting page, whichever page the
            // previous test ended on.
            await d.Home();
            d.Tap("历史报警");
            var page = await d.WaitPage<AlarmHistoryPage>();
            // The first DatePicker on the page is taken as the start date and the second as the
            // end date, so this depends on their order in the layout.
            var dates = d.All<DatePicker>().ToList();
            dates[0].Date = start;
            dates[1].Date = end;
            d.Type("请输入报警关键词", keyword);
            return page;
        }

        /// <summary>
        /// Single throws unless the page shows exactly one CollectionView, so every use of List
        /// also checks that layout.
        /// </summary>
        CollectionView List => d.All<CollectionView>().Single();

        async Task<List<Alarms>> Query(Func<List<Alarms>, bool> done)
        {
            List<Alarms> items = null;
            // Each check stores the snapshot it tested in items, so the method returns the
            // snapshot that done last saw, which is the one it accepted.
            await Driver.WaitFor(() => done(items = Ui.Items(List).Cast<Alarms>().ToList()), "alarm list");
            return items;
        }

        async Task Choose<T>(int entry, string text) where T : AlarmSelectionPage
        {
            // Entry index 0 is used for the category and 1 for the level (see the calls below).
            // Focusing the entry is expected to open the selection page T, and picking text there
            // is expected to lead back to the history page.
            Ui.Focus(d.All<CustomEntry>().ElementAt(entry));
            await d.WaitPage<T>();
            d.Tap(text);
            await d.WaitPage<AlarmHistoryPage>();
        }

        [Fact]
        public async Task HistoryQueriesPagesFiltersAndOpensTheDevice()
        {
            await OpenHistory(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "");
            d.Tap("查询");
            // The first page holds 15 rows. The footer reports 18 in total, so the second page
            // must hold 18 − 15 = 3, which is what the next query waits for.
            var first = await Query(l => l.Count == 15);
            Assert.Equal("2026-12-01 08:01:00", first[0].createTime);
            await Driver.WaitFor(() => (List.Footer as Label)?.Text == "▼ 下一页 (共 18 个)", "next page link");
            Assert.Null(List.Header);

            Ui.Tap((Label)List.Footer);
            var second = await Query(l => l.Count == 3);
            Assert.Equal("2026-12-10 08:18:00", second[^1].createTime);
            // On the last page the next link is gone and a previous link appears in the header
            // instead.
            await Driver.WaitFor(() => List.Footer == null && (List.Header as Label)?.Text == "▲ 上一页 (共 18 个)", "previous page link");
            Ui.Tap((Label)List.Header);
            // Going back must show the first page again, starting at id 1.
            await Query(l => l.Count == 15 && l[0].id == 1);

            await Choose<AlarmCategorySelectionPage>(0, "阈值报警");
            await Choose<AlarmLevelSelectionPage>(1, "一般");
            Assert.Equal(new[] { "阈值报警", "一般" }, d.All<CustomEntry>().Select(e => e.Text));
            d.Tap("查询");
            // The category and level filters leave two alarms, ids 1 and 10. Two rows fit on one
            // page, so no footer link appears.
            var filtered = await Query(l => l.Count == 2);
            Assert.Equal(new long[] { 1, 10 }, filtered.Select(a => a.id));
            Assert.Null(List.Footer);

            // The category and level chosen above stay in their entries, so the keyword narrows
            // that filtered set to a single row.
            d.Type("请输入报警关键词", "第10次");
            d.Tap("查询");
            var one = await Query(l => l.Count == 1);
            Assert.Contains("阈值报警", d.Texts());
            Ui.Select(List, 0);
            var device = await d.WaitPage<HomeDetailPage>();
            // The device page fills its points after it opens, so the test waits for a known point
            // text before checking the device name.
            await Driver.WaitFor(() => d.Texts().Contains("土壤温度：21.5℃"), "device points");
            Assert.Contains(one[0].devName, d.Texts());
        }

        [Fact]
        public async Task NoMatchShowsEmptyAndBadRangeFails()
        {
            await OpenHistory(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "没有这种报警");
            d.Tap("查询");
            // With no matches, the item count never changes, so the wait is on the busy indicator
            // stopping instead.
            await Driver.WaitFor(() => !d.All<ActivityIndicator>().Single().IsRunning, "query");
            Assert.Empty(Ui.Items(List));
            Assert.Equal("暂无查询数据", List.EmptyView);

            var dates = d.All<DatePicker>().ToList();
            // A start date after the end date must bring up the failure dialog and leave the list
            // empty.
            dates[0].Date = new DateTime(2026, 12, 20);
            dates[1].Date = new DateTime(2026, 12, 2);
            d.Type("请输入报警关键词", "");
            d.Tap("查询");
            await d.WaitDialog(x => x.Message == "获取数据失败 !");
            Assert.Empty(Ui.Items(List));

            // A category typed by hand that is neither a known name nor a number fails the query.
            dates[0].Date = new DateTime(2026, 12, 1);
            // The start date was put back just above, so the range is valid again and only the
            // hand-typed category can cause the "查询失败" dialog.
            d.All<CustomEntry>().First().Text = "某类";
            d.Tap("查询");
            await d.WaitDialog(x => x.Message?.StartsWith("查询失败 ") == true);
        }

        [Fact]
        public async Task AlarmRecordShowsItsFieldsHandlingAndStars()
        {
            // A one-day range with the keyword 第3次 narrows the query to one alarm, whose device
            // page then leads to its record.
            await OpenHistory(new DateTime(2026, 12, 2), new DateTime(2026, 12, 2), "第3次");
            d.Tap("查询");
            await Query(l => l.Count == 1);
            Ui.Select(List, 0);
            await d.WaitPage<HomeDetailPage>();
            d.Tap("报警记录详情");
            var page = await d.WaitPage<AlarmRecordDetailPage>();
            var texts = d.Texts();
            foreach (var t in new[] { "灌溉控制器", "2026-12-02 08:03:00", "灌溉控制器设备离线第3次", "设备离线", "报警(重要)", "已评价",
                                      "管理员", "2026-12-02 09:00:00", "已检修", "2026-12-02 11:00:00" })
                Assert.Contains(t, texts);
            var lists = d.All<CollectionView>().ToList();
            // The first list holds the record's image addresses, built from
            // AppSettings.BaseAddress plus a relative path.
            Assert.Equal(new[] { AppSettings.BaseAddress + "images/alarm3.jpg" }, Ui.Items(lists[0]).Cast<string>());
            // The second list shows five star images in order: four full, then one empty.
            Assert.Equal(new[] { "star_full.png", "star_full.png", "star_full.png", "star_full.png", "star_empty.png" }, Ui.Items(lists[1]).Cast<string>());
        }
    }
}
