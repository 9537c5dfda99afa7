/*
 * Lists a device's points and lets the user edit one through a popup made of three layers:
 * groupView, pop_view and bgStack. Selecting a point sets the popup up from its PointType and
 * keeps it in the selecks field. A confirm button then writes the entered value through setCom and
 * clears selecks, values and stringDatas. Refresh hides the popup, shows the loading indicator and
 * calls GetData. The More menu offers a sync through SynPointData. Each handler catches its own
 * exceptions and shows them in an alert.
 */
using AgriIotMaui.Modles;
using AgriIotMaui.Pages.Home.Basic;
using System.Text.RegularExpressions;
namespace AgriIotMaui.Pages.Device.DeviceInfo;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SlideValveInfoPage : ContentPage
{
    public SlideValveInfoPage()
    {
        InitializeComponent();
    }
    /// <summary>
    /// 返回页
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void IbtnBack_Click(object sender, EventArgs e)
    {
        try
        {
            // IsBack is set before the pop starts, so it already reads true while navigation runs.
            IsBack = true;
            await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            // The exception is shown in an alert rather than left to escape this async void
            // handler.
            await DisplayAlert("温馨提示", $"返回上个页面时发生异常，异常原因：{ex.Message}", "确定");
        }
    }

    private void SlBackground_Tapped(object sender, TappedEventArgs e)
    {
        // A background tap only refreshes while the indicator is running. Otherwise it does
        // nothing.
        if (indicator.IsRunning)
        {
            // Passing nulls is fine here, because the refresh handler never reads sender or e.
            BtnRefresh_Clicked(null, null);
        }
    }
    /// <summary>
    /// 刷新 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BtnRefresh_Clicked(object sender, EventArgs e)
    {
        try
        {
            // All three popup layers close before loading starts, so a half-edited popup can't
            // stay over the reloaded list.
            groupView.IsVisible = false;
            pop_view.IsVisible = false;
            bgStack.IsVisible = false;
            indicator.IsRunning = true;
            lvwPoints.IsVisible = true;
            GetData();
        }
        catch (Exception ex)
        {
            // The alert is not awaited, so the handler returns while the alert is still showing.
            DisplayAlert("温馨提示", $"刷新列表时发生异常，异常原因：{ex.Message}", "确定");
        }
    }
    /// <summary>
    /// 选择事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eventArgs"></param>
    public void Device_SelectionChanged(object sender, SelectionChangedEventArgs eventArgs)
    {
        try
        {
            // The popup opens before the point is checked. The branches below close it again when
            // the selected point can't be edited.
            Entry_Number.Text = "";
            groupView.IsVisible = true;
            pop_view.IsVisible = true;
            bgStack.IsVisible = true;
            values = null;
            if (eventArgs.CurrentSelection != null)
            {
                if (eventArgs.CurrentSelection.FirstOrDefault() is PointModel point)
                {
                    if (point != null)
                    {
                        // A point with the no-data text, or with PointControl 0 or 4, closes the
                        // popup. In that case selecks keeps whatever point it held before.
                        if (point.PropertyValue == "【无数据】" ||
                            point.PointControl == 0 ||
                            point.PointControl == 4)
                        {
                            groupView.IsVisible = false;
                            pop_view.IsVisible = false;
                            bgStack.IsVisible = false;
                        }
                        else
                        {
                            // The point is stored so the confirm handler knows which point to
                            // write.
                            selecks = point;
                            // PointType 2 shows view 1 for choosing a calibration method. Types 6,
                            // 7 and 8 show the numeric view 2 with their own range and step. Any
                            // other type shows view 2 and keeps its existing Min, Max and Step.
                            switch (point.PointType)
                            {
                                case 2:
                                    point.Show = "选择校准方式";
                                    point.ShowView = 1;
                                    break;
                                case 6:
                                    // The pattern accepts digits with an optional decimal part,
                                    // such as "12" or "3.5", but not "-1", ".5" or an empty
                                    // string. A null PropertyValue makes IsMatch throw, and the
                                    // catch below turns that into an alert.
                                    if (Regex.IsMatch(point.PropertyValue, @"^\d+(\.\d+)?$"))
                                    {
                                        point.Show = "设置有效位数：";
                                        point.ShowView = 2;
                                        point.Min = 0;
                                        point.Max = 5;
                                        point.Step = 1;
                                        // The current reading is replaced by a start value, here
                                        // "1" within the range 0 to 5 in steps of 1.
                                        point.PropertyValue = "1";
                                    }
                                    else
                                    {
                                        groupView.IsVisible = false;
                                        pop_view.IsVisible = false;
                                        bgStack.IsVisible = false;
                                    }
                                    break;
                                case 7:
                                    if (Regex.IsMatch(point.PropertyValue, @"^\d+(\.\d+)?$"))
                                    {
                                        point.Show = "设置重载时间：";
                                        point.ShowView = 2;
                                        point.Min = 50;
                                        point.Max = 100;
                                        point.Step = 1;
                                        // The start value "50" equals Min, in a range of 50 to 100
                                        // in steps of 1.
                                        point.PropertyValue = "50";
                                    }
                                    else
                                    {
                                        groupView.IsVisible = false;
                                        pop_view.IsVisible = false;
                                        bgStack.IsVisible = false;
                                    }
                                    break;
                                case 8:
                                    if (Regex.IsMatch(point.PropertyValue, @"^\d+(\.\d+)?$"))
                                    {
                                        point.Show = "设置比例差值报警值：";
                                        point.ShowView = 2;
                                        point.Min = 0;
                                        point.Max = 10;
                                        // A step of 0.1 over 0 to 10 gives 101 possible values,
                                        // and the start value is "0.0".
                                        point.Step = 0.1;
                                        point.PropertyValue = "0.0";
                                    }
                                    else
                                    {
                                        groupView.IsVisible = false;
                                        pop_view.IsVisible = false;
                                        bgStack.IsVisible = false;
                                    }
                                    break;
                                default:
                                    // Types not matched above go straight to the numeric view with
                                    // no format check on PropertyValue.
                                    point.Show = "设置数值：";
                                    point.ShowView = 2;
                                    break;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DisplayAlert("温馨提示", $"选择项发生异常，异常原因：{ex.Message}", "确定");
        }

    }
    /// <summary>
    /// 更多
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void IbtnMore_Click(object sender, EventArgs e)
    {
        try
        {
            // The popup layers close while the menu shows, and the indicator keeps running until
            // the user answers.
            indicator.IsRunning = true;
            lvwPoints.IsVisible = true;
            groupView.IsVisible = false;
            pop_view.IsVisible = false;
            bgStack.IsVisible = false;
            // The callback syncs only on confirm. Cancelling stops the indicator and leaves the
            // list visible as set just above.
            new NormalFunction().ShowMenu(this, "节点操作", "请选择你要进行的操作:", "点击按钮同步数据库", "返 回", (confirm) =>
            {
                if (confirm)
                {
                    lvwPoints.IsVisible = false;
                    indicator.IsRunning = false;
                    SynPointData();
                }
                else indicator.IsRunning = false;
            });
        }
        catch (Exception ex)
        {
            DisplayAlert("温馨提示", $"点击更多项发生异常，异常原因：{ex.Message}", "确定");
        }
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Only MyButton children of the popup are collected. These are the buttons whose
            // colours the loop below resets.
            List<MyButton> buttons = pop_view.Children.OfType<MyButton>().ToList();
            // Cancel closes the popup and writes nothing.
            if (sender == Entry_Cancel)
            {
                groupView.IsVisible = pop_view.IsVisible = bgStack.IsVisible = false;
                return;
            }
            // The empty check looks at the entry text before values is copied into it further
            // down.
            if (string.IsNullOrEmpty(Entry_Number.Text))
            {
                DisplayAlert("温馨提示", $"请确认当前所选择数值无误再进行操作", MessageResource.Yes);
                return;
            }

            // Every button except the clicked one is reset to blue with white text. The clicked
            // button keeps its colours, and Entry_Number is given the text in values. The cast
            // throws if the sender is not a MyButton, and the catch reports that.
            foreach (var button in buttons)
            {
                if (button != (MyButton)sender)
                {
                    button.BackgroundColor = Colors.Blue;
                    button.TextColor = Colors.White;
                }
                else
                {
                    if (sender == Entry_Cancel)
                    {
                        selecks = null;
                        sender = Entry_Confirm;
                    }
                    else
                    {
                        Entry_Number.Text = values;
                    }
                }
            }

            // The point data is written first, and then a point DTO carrying the point's Id, the
            // entered text and its ControlStatus. Both calls use the same selecks and entry text.
            setCom.SetPointDataIsClrea(Entry_Number.Text, selecks);
            setCom.SetPointAndPropertyIsClrea(new PointOrPropertyDTO
            {
                IsPoint = true,
                PropertyId = selecks.Id,
                PropertyProperty = Entry_Number.Text,
                ControlStatus = selecks.ControlStatus
            });
            // Shared state is cleared after the write so that the next selection starts from an
            // empty selection and value.
            selecks = null;
            values = null;
            stringDatas.Clear();
            groupView.IsVisible = false;
            pop_view.IsVisible = false;
            bgStack.IsVisible = false;
        }
        catch (Exception ex)
        {
            // Errors in this handler use the message-resource title and button texts, not the
            // literal strings used elsewhere in the page.
            DisplayAlert(MessageResource.WarmReminder, $"选择按钮后操作发生异常，异常原因：{ex.Message}", MessageResource.Yes);
        }
    }
}
