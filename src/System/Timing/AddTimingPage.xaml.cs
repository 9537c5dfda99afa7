/*
 * Collects a timed program's schedule, name, organization, controller and points, checks them,
 * submits them through AddTimingViewModel and then navigates back to TimingSetPage.
 * ConfirmButton_Clicked stops at the first failed check with an alert, and a save counts as
 * successful only when the view model reports result 1. Every navigation this page starts itself
 * first sets the static isBackNavigation flag, which OnDisappearing reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Irrigation;
using AgriIotMaui.ViewModels.Irrigation;
using Newtonsoft.Json;
namespace AgriIotMaui.Pages.System.Timing;

public partial class AddTimingPage : ContentPage
{
    /// <summary>
    /// Replaced with a new instance before each navigation to TimingSetPage, and its token is
    /// passed as the "Cancel" parameter.
    /// </summary>
    CancellationTokenSource _cancellationTokenSource;
    static string itemNameTest = "";
    /// <summary>
    /// Static, so its value is shared by every instance of this page and persists after this one is
    /// gone.
    /// </summary>
    static new bool isBackNavigation = false;
    static string[] itemDeviceTest = new[] { "控制器:---"};
    static string[] itemNamePoint = new[] { "----" };
    public AddTimingPage()
	{
		InitializeComponent();
        // A tap on an item in localpoints goes to OnPointTapped, which keeps that item as the one
        // selected entry.
        localpoints.ItemTapped += OnPointTapped;
        BindingContext = timing;
        // Both list views share the pointItems collection, so a selection change on one item shows
        // in both.
        localpoints.ItemsSource = lvw_points.ItemsSource = pointItems;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }
    private async void ConfirmButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            // 获取当前季度
            int currentQuarter = GetCurrentQuarter();

            // 检查用户选择的日期是否在当前季度范围内
            if (!IsInCurrentQuarter(dpStartDate.Date, currentQuarter))
            {
                await Application.Current.MainPage.DisplayAlert("提示", "选择的日期不在当前季度范围内。", "ok");
                return;
            }
            if (!IsInCurrentQuarter(dpEndDate.Date, currentQuarter))
            {
                await Application.Current.MainPage.DisplayAlert("提示", "选择的日期不在当前季度范围内。", "确定");
                return;
            }
            if (string.IsNullOrEmpty(time_point.Text))
            {
                // Each failed check below toggles bgStack before it shows its alert.
                bgStack.IsVisible = !bgStack.IsVisible;
                await Application.Current.MainPage.DisplayAlert("提示", "请选择开启的时间点。", "确定");
                return;
            }
            if (new_timepicker.Time.Value == null )
            {
                bgStack.IsVisible = !bgStack.IsVisible;
                await Application.Current.MainPage.DisplayAlert("提示", "请选择开启的时间点。", "确定");
                return;
            }

            if (string.IsNullOrEmpty(time_len.Text))
            {
                bgStack.IsVisible = !bgStack.IsVisible;
                await Application.Current.MainPage.DisplayAlert("提示", "请填写时长。", "确定");
                return;
            }

            // Trimming first means a name made only of spaces fails the empty check that follows.
            if (entry_name.Text != null)
            {
                entry_name.Text = entry_name.Text.Trim();
            }

            if (string.IsNullOrEmpty(entry_name.Text))
            {
                bgStack.IsVisible = !bgStack.IsVisible;
                await Application.Current.MainPage.DisplayAlert("提示", "请填写程序名称。", "确定");
                return;
            }

            // "请选择" is the drop-down's prompt text; if it is still shown, no organization was
            // picked.
            if (drapdown_org.Text == "请选择")
            {
                bgStack.IsVisible = !bgStack.IsVisible;
                await Application.Current.MainPage.DisplayAlert("提示", "请选择组织。", "确定");
                return;
            }
            // The stored controller MAC becomes MainNo, and an empty string is used when none is
            // stored.
            string mac = await SecureStorage.GetAsync("controllermac") ?? "";
            AddTimingViewModel addTiming = new AddTimingViewModel();
            // SetTiming runs before any Address field is set, so the assignments below are made
            // after it.
            addTiming.SetTiming();
            addTiming.Address.ProgramName = entry_name.Text;
            addTiming.Address.StartTime = dpStartDate.Date;
            addTiming.Address.EndTime = dpEndDate.Date;
            addTiming.Address.GroupNo = selectOrgId;
            addTiming.Address.MainNo = mac;
            // Convert.ToInt32 throws on non-numeric text and returns 0 for null; the catch below
            // logs it and shows the failure alert.
            addTiming.Address.Interval = Convert.ToInt32(entry_model.Text);
            // The whole point list is sent, whatever each item's IsSelected value is.
            addTiming.Address.EquipmentInfoItems = localpoints.ItemsSource.Cast<PointItem>().ToList();
            addTiming.Address.Spans = timing.Spans.ToList();

            await addTiming.TimingAddAsync();
            // Only result 1 counts as success; any other value shows the failure alert and leaves
            // this page open.
            if(addTiming.Address.result == 1)
            {
                await Application.Current.MainPage.DisplayAlert("提示", "保存成功", "确定");
                _cancellationTokenSource = new CancellationTokenSource();
                isBackNavigation = true;
                 // The "///" route is absolute, and the parameters go to TimingSetPage with the
                 // new token.
                 await Shell.Current.GoToAsync("///TimingSetPage", new Dictionary<string, object>
                 {
                     { "Gasprotection", "active" },
                     { "Cancel",  _cancellationTokenSource.Token },
                 });
            }
           else
            {
                await Application.Current.MainPage.DisplayAlert("提示", "保存失败", "确定");
            }
            
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            await Application.Current.MainPage.DisplayAlert("提示", "保存失败", "确定");
        }
    }

  

    private void OnPointTapped(object sender, ItemTappedEventArgs e)
    {
        // 获取被点击的项
        var tappedPoint = e.Item as PointItem;

        // A tapped item that is not a PointItem is ignored.
        if (tappedPoint != null)
        {
            // 清除DataSource中所有项的IsSelected为false
            foreach (var point in pointItems)
            {
                point.IsSelected = false;
            }
            // 将被点击的项的IsSelected设为true
            tappedPoint.IsSelected = true;
            // 显示检测结果信息
            mianview.IsVisible = true;

            ratview.IsVisible = true;
        }
    }


    async void IbtnBack_Click(object sender, TappedEventArgs e)
    {

        // Set before navigating so that OnDisappearing does not also request a pop.
        isBackNavigation = true;
        await Shell.Current.GoToAsync("//TimingSetPage");

    }

    protected override bool OnBackButtonPressed()
    {
        // The override must return a bool straight away, so it blocks on the storage read instead
        // of awaiting it.
        string proControl = SecureStorage.GetAsync("ProControl").GetAwaiter().GetResult();
        isBackNavigation = true;
        // If a ProControl value is stored, the press leads to TimingSetPage with parameters; if
        // not, it leads to HomePage.
        if (proControl != null)
        {

            _cancellationTokenSource = new CancellationTokenSource();
            // The navigation is not awaited; true is returned below before it completes, marking
            // the press handled so the platform does not go back as well.
            Shell.Current.GoToAsync("///TimingSetPage", new Dictionary<string, object>
                 {
                     { "Gasprotection", "active" },
                     { "Cancel",  _cancellationTokenSource.Token },
                 });

        }
        else
        {
            Shell.Current.GoToAsync("///HomePage");
        }

        return true;
    }
    protected override void OnDisappearing()
    {
        // Not awaited; "inactive" is written on every disappearance, while navigation to
        // TimingSetPage passes "active" as a parameter.
        SecureStorage.SetAsync("Gasprotection", "inactive");
        // Until a page has been left through its own navigation (back or save), which sets the
        // shared flag, leaving it also requests a pop to the previous page.
        if (!isBackNavigation)
        {
            Shell.Current.GoToAsync(".."); // 使用 GoToAsync 返回到前一个页面
        }
        base.OnDisappearing();
    }
}
