/*
 * Runs a paged alarm history search for the current department. The query comes from the date
 * pickers, the category, level and keyword entries, and the page index. GetAlarmDataAsync runs the
 * search off the UI thread and replaces the page's alarm list. BuildPaginator then uses the total
 * count to add previous and next links to the list header and footer. Tapping an alarm opens its
 * device detail page, and while the page is shown it listens for date range and department
 * messages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AgriIotMaui.Control;
using AgriIotMaui.Model;
using AgriIotMaui.Services;
using AgriIotMaui.Views;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmHistoryPage
{
    /// <summary>
    /// Maps category keys to the display names shown in the category entry; the query and the
    /// selection page use it to turn a shown name back into its key.
    /// </summary>
    public IDictionary<string, string> AlarmCategorySource { get; set; }

    /// <summary>
    /// Maps numeric level keys to display names. When an entry's text matches no name, lookups here
    /// yield the int default 0.
    /// </summary>
    public IDictionary<int, string> AlarmLevelSource { get; set; }

    /// <summary>
    /// One-based page number sent as PageIndex. Reset sets it to 1 and the paging links move it by
    /// one.
    /// </summary>
    private int _pageIndex = 1;

    private AlarmQuery _query;

    /// <summary>
    /// Holds only the current page. Each successful fetch clears it and refills it on the UI
    /// thread.
    /// </summary>
    private readonly ObservableCollection<Alarms> _alarms = new();

    public AlarmHistoryPage()
    {
        InitializeComponent();

        // Reset runs before the first fetch, so the list starts empty at page 1 with no paging
        // links.
        Reset();
        InitCardList();
    }

    private void Reset()
    {
        // Clearing the header and footer drops the paging links of the previous search before a
        // new one starts.
        lvw_alarms.Header = null;
        lvw_alarms.Footer = null;
        _pageIndex = 1;
        _query = AlarmQuery.Default("全部");
        _alarms.Clear();
    }

    private async void BtnSave_Clicked(object sender, EventArgs e)
    {
        // A new search always starts again from page 1, because Reset sets the index before the
        // query is built.
        Reset();
        indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = true;
        // The fetch runs off the UI thread; its own indicator and alert updates are sent back
        // through the page's Dispatcher.
        await Task.Run(async () => await GetAlarmDataAsync());
        indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = false;
    }

    protected override void OnAppearing()
    {
        try
        {
            // Uses the first and last dates of the selected range as the start and end pickers'
            // values.
            MessagingCenter.Subscribe<RangeDateSelector, List<DateTime>>(this, "DatesSelected", (sender, selected) =>
            {
                DateTime start = selected[0];
                DateTime end = selected[^1];
                dpStartDate.Date = start;
                dpEndDate.Date = end;
            });

            // Removing any earlier handler first keeps repeated appearances from registering the
            // department handler twice.
            MessagingCenter.Unsubscribe<DeptSelectControl, SDept>(this, "SelectDept");

            MessagingCenter.Subscribe<DeptSelectControl, SDept>(this, "SelectDept", (sender, item) =>
            {
                try
                {
                    UIAlert.Toast($"选择 {item.nm} 区域");
                }
                catch (Exception ex)
                {
                    Dispatcher.Dispatch(async () =>
                        await DisplayAlert($"{AppReportService.AppName} 提示", $"区域列表错误！{ex.Message}", "确定"));
                }
            });
        }
        catch (Exception e)
        {
            Dispatcher.Dispatch(async () => await DisplayAlert("提示", $"初始化失败！{e.Message}", "确定"));
        }
    }

    protected override void OnDisappearing()
    {
        // Both subscriptions added in OnAppearing are removed here, so a hidden page stops
        // reacting to these messages.
        MessagingCenter.Unsubscribe<RangeDateSelector, List<DateTime>>(this, "DatesSelected");
        MessagingCenter.Unsubscribe<DeptSelectControl, SDept>(this, "SelectDept");
    }

    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    private async void CategoryEntry_Focused(object sender, FocusEventArgs e)
    {
        if (sender is CustomEntry entry)
        {
            string title = "报警类别";
            // Text that parses as an int, or reads 全部, is passed on as is. Any other text is
            // treated as a display name and mapped to its key; if no name matches, Selected is
            // empty.
            string value = ((int.TryParse(entry.Text, out _) || entry.Text == "全部") ? entry.Text : null)
                               ?? AlarmCategorySource.FirstOrDefault(a => a.Value == entry.Text).Key;

            await Shell.Current.GoToAsync(
                $"AlarmCategorySelectionPage?Title={title}&Selected={value}");
        }
    }

    private async void LevelEntry_Focused(object sender, FocusEventArgs e)
    {
        if (sender is CustomEntry entry)
        {
            string title = "报警级别";
            // Unlike the category lookup, an unmatched name here gives the default int key, so
            // Selected becomes "0".
            string value = (int.TryParse(entry.Text, out _) || entry.Text == "全部")
                ? entry.Text
                : AlarmLevelSource.FirstOrDefault(a => a.Value == entry.Text).Key.ToString();

            await Shell.Current.GoToAsync(
                $"AlarmLevelSelectionPage?Title={title}&Selected={value}");
        }
    }

    /// <summary>
    ///     获取报警数据
    /// </summary>
    private async Task GetAlarmDataAsync(bool isDefault = false)
    {
        try
        {
            Dispatcher.Dispatch(() => indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = true);

            DeptRecords.DeptRecord dept = DeptRecords.GetCurrentDept();

            // The query is built from the current control values before the isDefault check, which
            // can then replace it with the preset query.
            AlarmHistoryQuery query = BuildHistoryQuery(dept);

            if (isDefault)
            {
                query = AlarmHistoryQuery.Default();
            }

            PostResult resp = await App.IotAngelClient.GetAlarmHistorys4PageAsync(query);

            // A null response or any nonzero Code counts as failure: the indicator is hidden, an
            // alert is shown, and the list keeps its previous contents.
            if (resp is not { Code: 0 })
            {
                Dispatcher.Dispatch(() => indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = false);
                Dispatcher.Dispatch(async () => await DisplayAlert("提示", "获取数据失败 !", "确定"));
                return;
            }

            List<Alarms> alarms = resp.Data["list"].ToObject<List<Alarms>>();
            if (resp.Data["total"] is not null)
            {
                // The total is only updated when the response carries one; otherwise the previous
                // value is kept for paging.
                _total = Convert.ToInt32(resp.Data["total"].ToString());
            }

            // A null list is treated as an empty page. The bound list and its paging links change
            // on the UI thread.
            Dispatcher.Dispatch(() =>
            {
                _alarms.Clear();
                foreach (Alarms item in alarms ?? [])
                {
                    _alarms.Add(item);
                }

                // The paginator is rebuilt after the list is filled, so the links match the new
                // page index and total.
                BuildPaginator();
            });

            Dispatcher.Dispatch(() => indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = false);
        }
        catch (Exception e)
        {
            Dispatcher.Dispatch(() => indicator.IsEnabled = indicator.IsVisible = indicator.IsRunning = false);
            Dispatcher.Dispatch(async () => await DisplayAlert("提示", $"查询失败 {e.Message} !", "确定"));
        }
    }

    /// <summary>
    /// With a page size of 15, a total of 40 gives page 1 a footer only. Page 2 (30 &lt; 40) gets
    /// both links, and page 3 (45 ≥ 40) gets only a header.
    /// </summary>
    private async void BuildPaginator()
    {
        // 如果总部数小于15
        if (_total <= 15)
        {
            lvw_alarms.Header = null;
            lvw_alarms.Footer = null;
            return;
        }

        // 如果第一页则底运栏显示向下翻页按钮
        if (_pageIndex == 1)
        {
            lvw_alarms.Header = null;

            await CreateFooter();

            return;
        }

        // 如果最后页则顶栏显示向上按钮，底运栏不存在
        if (_pageIndex * 15 >= _total)
        {
            lvw_alarms.Footer = null;

            await CreateHeader();

            return;
        }

        // 只要到了中间页，则底运都是显示向下翻页按钮
        await CreateFooter();

        await CreateHeader();
    }

    /// <summary>
    /// Total result count from the last response that carried one. BuildPaginator and both link
    /// labels read it.
    /// </summary>
    private int _total = 0;

    private async Task CreateHeader()
    {
        Label upAlarm = new()
        {
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.End,
            HorizontalTextAlignment = TextAlignment.Center,
            Padding = new Thickness(0, 10, 0, 10),
            TextDecorations = TextDecorations.Underline,
            Text = $"▲ 上一页 (共 {_total} 个)",
            TextColor = Colors.Blue,
            GestureRecognizers =
            {
                new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        // The index is lowered before the fetch, so the query built inside
                        // GetAlarmDataAsync asks for the previous page.
                        _pageIndex -= 1;
                        await Task.Run(async () => await GetAlarmDataAsync());
                    })
                }
            }
        };

        lvw_alarms.Header = upAlarm;
    }

    private async Task CreateFooter()
    {
        Label downAlarm = new()
        {
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.End,
            HorizontalTextAlignment = TextAlignment.Center,
            Padding = new Thickness(0, 10, 0, 10),
            TextColor = Colors.Blue,
            TextDecorations = TextDecorations.Underline,
            Text = $"▼ 下一页 (共 {_total} 个)",
            GestureRecognizers =
            {
                new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        // The index is raised before the fetch, so the query asks for the next
                        // page, and BuildPaginator then sees the new index.
                        _pageIndex += 1;
                        await Task.Run(async () => await GetAlarmDataAsync());
                    })
                }
            }
        };

        lvw_alarms.Footer = downAlarm;
    }

    private async void Alarm_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only a selection of exactly one Alarms item continues; a cleared or empty selection
        // returns.
        if (e.CurrentSelection is not [Alarms alarms])
        {
            return;
        }

        string deviceKey = alarms.devEui;
        string imei = alarms.devImei;
        string devName = alarms.devName;
        DeptRecords.DeptRecord dept = DeptRecords.GetCurrentDept();
        Groups gp = dept.Group;
        Groups dp = dept.CurrentDepartment;

        // The group and department are passed as JSON strings and the alarm object itself is
        // passed under Alarm. Back names this page as the return target.
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "Key", deviceKey },
            { "DevMon", $"{alarms.devMon}" },
            { "DevType", $"{alarms.devType}" },
            { "Imei", imei },
            { "Name", devName },
            { "Alert", "true" },
            { "DeptName", JsonConvert.SerializeObject(gp) },
            { "DepartmentName", JsonConvert.SerializeObject(dp) },
            { "Back", "AlarmHistoryPage" },
            { "Alarm", alarms },
        };

        await Shell.Current.GoToAsync("HomeDetailPage", parameters);
    }

    private AlarmHistoryQuery BuildHistoryQuery(DeptRecords.DeptRecord dept)
    {
        const int pageSize = 15;

        string startDate = default;

        if (!string.IsNullOrEmpty(dpStartDate.Date.ToAtStartOfDay()))
        {
            startDate = dpStartDate.Date.ToAtStartOfDay();
        }

        string endDate = default;

        if (!string.IsNullOrEmpty(dpStartDate.Date.ToAtEndOfDay()))
        {
            endDate = dpEndDate.Date.ToAtEndOfDay();
        }

        // Filters by the selected department when one is set, otherwise by the group id.
        long deptId = dept.CurrentDepartment?.id ?? dept.Group.id;

        // The category key is converted to an int, and if no name matches, the entry text itself
        // is used. The level takes the matching key, or 0 if no name matches. Results are sorted
        // by createTime in ascending order.
        return new AlarmHistoryQuery
        {
            DeptId = deptId,
            PageIndex = _pageIndex,
            PageSize = pageSize,
            GroupId = dept.Group.id,
            Sorter = "createTime",
            AlarmCategory = Convert.ToInt32(AlarmCategorySource.Where(a => a.Value == entry_category.Text)
                                .Select(a => a.Key)
                                .FirstOrDefault() ??
                            entry_category.Text),
            AlarmLevel = AlarmLevelSource.Where(a => a.Value == entry_level.Text).Select(a => a.Key).FirstOrDefault(),
            StartDate = startDate,
            EndDate = endDate,
            Ascending = true,
            SearchText = entry_key.Text,
        };
    }
}
