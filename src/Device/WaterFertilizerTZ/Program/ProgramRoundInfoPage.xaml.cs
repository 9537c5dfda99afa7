/*
 * Shows a rotational irrigation program read-only and lets the user send valve command batches
 * from it. Every value control binds by path to the page's BindingContext. Selecting a row in
 * either list either opens a menu page (DeviceProgramControl rows) or sends six commands for a
 * device valve. The commands run off the UI thread, and each result's text goes to a red label.
 * Both list paths share that label and its spinner. Tapping the label starts the permission and
 * password flow for editing the program.
 */
using AgriIotMaui.Extensions;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;
using AgriIotMaui.Services;
using AgriIotMaui.ViewModels;
using AgriIotMaui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static AgriIotMaui.Extensions.CommonExtension;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramRoundInfoPage : ContentPage
{
    /// <summary>
    /// Kept as fields because the handlers read them: entry_condition's text picks the timestamp
    /// format and the volume source, entry_maxv feeds the valve-rate command, and lbl_command with
    /// indicator_command show batch progress and results.
    /// </summary>
    ClearEntry entry_name;
    Label dpStartDate;
    StackLayout start_layout;
    Label start_label;
    Label entry_peifang;
    ClearEntry lbl_interval;
    ClearEntry entry_cycle;
    ClearEntry entry_maxv;
    ClearEntry entry_condition;
    Grid grig_start_stop;
    Entry entry_open;
    /// <summary>
    /// Both lists share LvwOperation_ItemSelected, which tells them apart first by item type and
    /// then by StyleId, so these StyleId strings must stay as they are.
    /// </summary>
    CollectionView lvwPoint;
    CollectionView lvwDevices;
    Label lbl_command;
    ActivityIndicator indicator_command;

    /// <summary>
    /// Builds the whole UI in code and hides the default back button so the custom control in the
    /// title view takes its place.
    /// </summary>
    public ProgramRoundInfoPage()
    {
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);
    }

    /// <summary>
    /// Stacks the title view, a five-row info grid, the start-value row, the two lists and the
    /// command row in a zero-spacing StackLayout. In each grid, star rows alternate with 1-unit
    /// rows for separators. AddSeparator's default height of -1 leaves HeightRequest unset, so the
    /// separator fills its 1-unit row. The title view lays a transparent Frame over the back
    /// ImageButton in the same cell to catch taps. The spinner sits in the same cell as
    /// lbl_command, on top of it.
    /// </summary>
    void InitializeComponent()
    {
        Color separatorColor = Color.FromArgb("#EAEBEB");

        Label Caption(string text) => new Label { Text = text, TextColor = Colors.Gray, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };

        void AddSeparator(Grid grid, int row, int columnSpan, double height = -1)
        {
            var separator = new StackLayout { BackgroundColor = separatorColor, HeightRequest = height };
            grid.Add(separator, 0, row);
            Grid.SetColumnSpan(separator, columnSpan);
        }

        NavigationPage.SetHasBackButton(this, false);

        //标题栏
        var titleView = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions = { new ColumnDefinition(new GridLength(60)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(60)) }
        };
        var backGrid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star) } };
        backGrid.Add(new ImageButton { Source = ImageSource.FromFile("back_white.png"), Aspect = Aspect.AspectFit, Scale = 0.6, Margin = new Thickness(-10, 0, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center }, 0, 0);
        titleView.Add(backGrid, 0, 0);
        var backFrame = new Frame { BackgroundColor = Colors.Transparent };
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleView.Add(backFrame, 0, 0);
        titleView.Add(new Label { Text = "轮灌程序", TextColor = Colors.White, FontSize = 15, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center }, 1, 0);
        NavigationPage.SetTitleView(this, titleView);

        var root = new StackLayout { Spacing = 0 };

        //程序信息
        var infoGrid = new Grid
        {
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 240,
            RowSpacing = 0,
            ColumnSpacing = 5,
            BackgroundColor = Colors.White,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1))
            },
            ColumnDefinitions = { new ColumnDefinition(new GridLength(70)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(70)), new ColumnDefinition(GridLength.Star) }
        };

        infoGrid.Add(Caption("程序名称"), 0, 0);
        entry_name = new ClearEntry { IsReadOnly = true, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_name.SetBinding(Entry.TextProperty, "Name");
        infoGrid.Add(entry_name, 1, 0);
        Grid.SetColumnSpan(entry_name, 2);
        AddSeparator(infoGrid, 1, 4);

        infoGrid.Add(Caption("开始日期"), 0, 2);
        dpStartDate = new Label { TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.FillAndExpand, FontSize = 14 };
        dpStartDate.SetBinding(Label.TextProperty, new Binding("DtStartDate", stringFormat: "{0:yyyy-MM-dd}"));
        infoGrid.Add(dpStartDate, 1, 2);
        infoGrid.Add(Caption("开启时间"), 2, 2);
        start_layout = new StackLayout { HorizontalOptions = LayoutOptions.Center };
        start_label = new Label { FontSize = 14, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand };
        start_label.SetBinding(Label.TextProperty, "StrStartTime");
        start_layout.Children.Add(start_label);
        infoGrid.Add(start_layout, 3, 2);
        AddSeparator(infoGrid, 3, 4);

        var recipeCaption = Caption("关联配方");
        recipeCaption.HeightRequest = 45;
        infoGrid.Add(recipeCaption, 0, 4);
        entry_peifang = new Label { TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, FontSize = 14 };
        infoGrid.Add(entry_peifang, 1, 4);
        infoGrid.Add(Caption("循环间隔\n (分钟)"), 2, 4);
        lbl_interval = new ClearEntry { IsReadOnly = true, FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        lbl_interval.SetBinding(Entry.TextProperty, "CycleInterval");
        infoGrid.Add(lbl_interval, 3, 4);
        AddSeparator(infoGrid, 5, 4);

        infoGrid.Add(Caption("循环次数"), 0, 6);
        entry_cycle = new ClearEntry { FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, IsReadOnly = true };
        entry_cycle.SetBinding(Entry.TextProperty, "CycleCount");
        infoGrid.Add(entry_cycle, 1, 6);
        var maxValveCaption = Caption("最大开阀数");
        infoGrid.Add(maxValveCaption, 2, 6);
        Grid.SetColumnSpan(maxValveCaption, 2);
        entry_maxv = new ClearEntry { IsReadOnly = true, FontSize = 14, HorizontalTextAlignment = TextAlignment.Center };
        entry_maxv.SetBinding(Entry.TextProperty, "MaxV");
        infoGrid.Add(entry_maxv, 3, 6);
        AddSeparator(infoGrid, 7, 4);

        infoGrid.Add(Caption("开启条件"), 0, 8);
        entry_condition = new ClearEntry { IsReadOnly = true, Margin = new Thickness(0, 3, 0, 3), FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_condition.SetBinding(Entry.TextProperty, "StrTriggerModel");
        infoGrid.Add(entry_condition, 1, 8);
        infoGrid.Add(Caption("程序状态"), 2, 8);
        var statusLabel = new Label { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        statusLabel.SetBinding(Label.TextProperty, "AllExecStatus");
        infoGrid.Add(statusLabel, 3, 8);
        AddSeparator(infoGrid, 9, 4);
        root.Children.Add(infoGrid);

        //启动值
        grig_start_stop = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            BackgroundColor = Colors.White,
            Padding = new Thickness(10, 0),
            HeightRequest = 50,
            RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        grig_start_stop.Add(Caption("启动值"), 0, 0);
        entry_open = new Entry { IsReadOnly = true, FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_open.SetBinding(Entry.TextProperty, "StartValue");
        grig_start_stop.Add(entry_open, 1, 0);
        AddSeparator(grig_start_stop, 1, 2);
        root.Children.Add(grig_start_stop);

        //关联测点
        lvwPoint = new CollectionView
        {
            StyleId = "lvwPoint",
            BackgroundColor = Colors.White,
            MinimumHeightRequest = 200,
            IsGrouped = false,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.Single
        };
        lvwPoint.SelectionChanged += LvwOperation_ItemSelected;
        var pointHeader = new Grid
        {
            ColumnSpacing = 0,
            HeightRequest = 80,
            MinimumHeightRequest = 80,
            Padding = new Thickness(10, 0),
            RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1)) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        var pointTitle = new Label { Text = "关联测点", TextColor = Colors.Gray, FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
        pointHeader.Add(pointTitle, 0, 0);
        Grid.SetColumnSpan(pointTitle, 2);
        pointHeader.Add(new Label { Text = "设备", TextColor = Colors.Gray, FontSize = 14, VerticalOptions = LayoutOptions.Center }, 0, 1);
        pointHeader.Add(new Label { Text = "控制点", TextColor = Colors.Gray, FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Start }, 1, 1);
        pointHeader.Add(new Label { Text = "测点", TextColor = Colors.Gray, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center }, 2, 1);
        AddSeparator(pointHeader, 2, 3, 1);
        lvwPoint.Header = pointHeader;
        lvwPoint.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1, VerticalItemSpacing = 0, HorizontalItemSpacing = 0 };
        lvwPoint.ItemTemplate = new DataTemplate(CreatePointItemView);
        root.Children.Add(lvwPoint);

        //分组
        lvwDevices = new CollectionView
        {
            StyleId = "lvwDevices",
            IsGrouped = false,
            BackgroundColor = Colors.White,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.Single
        };
        lvwDevices.SelectionChanged += LvwOperation_ItemSelected;
        var devicesHeader = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 0, 0),
            RowDefinitions = { new RowDefinition(new GridLength(50)), new RowDefinition(new GridLength(1)) },
            HeightRequest = 50,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        devicesHeader.Add(new Label { Text = "分组名称", TextColor = Colors.Gray, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start }, 0, 0);
        devicesHeader.Add(new Label { Text = "开启时长", TextColor = Colors.Gray, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start }, 1, 0);
        devicesHeader.Add(new Label { Text = "压力（MPa）", TextColor = Colors.Gray, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center }, 2, 0);
        AddSeparator(devicesHeader, 1, 3, 1);
        lvwDevices.Header = devicesHeader;
        lvwDevices.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1, VerticalItemSpacing = 0, HorizontalItemSpacing = 0 };
        lvwDevices.ItemTemplate = new DataTemplate(CreateDeviceItemView);
        root.Children.Add(lvwDevices);

        //指令结果
        var commandGrid = new Grid
        {
            HeightRequest = 50,
            Margin = new Thickness(0, 5, 0, 0),
            RowSpacing = 0,
            ColumnSpacing = 10,
            BackgroundColor = Colors.Transparent,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        lbl_command = new Label { BackgroundColor = Colors.White, FontSize = 15, TextColor = Colors.Red, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
        var modifyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        modifyTap.Tapped += Modify_Program_Tapped;
        lbl_command.GestureRecognizers.Add(modifyTap);
        commandGrid.Add(lbl_command, 0, 0);
        indicator_command = new ActivityIndicator { BackgroundColor = Colors.Transparent, Color = Color.FromArgb("#32AC38"), IsVisible = false, IsRunning = false };
        commandGrid.Add(indicator_command, 0, 0);
        root.Children.Add(commandGrid);

        Content = root;
    }

    /// <summary>
    /// Pops this page off the navigation stack.
    /// </summary>
    async void IbtnBack_Click(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }

    async void LvwOperation_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // Clearing SelectedItem further down raises this event again, and that second call
            // stops at the null check.
            var selectedItem = ((CollectionView)sender).SelectedItem;
            // Clearing the selection raises this event again with nothing selected: that must not wipe the results.
            if (selectedItem == null) return;
            // Checked before the StyleId tests, so a DeviceProgramControl row takes this path
            // whichever list it came from.
            if (selectedItem is DeviceProgramControl)
            {
                //先判断目标设备在不在，如果不在提示不再
                if (!((DeviceProgramControl)selectedItem).is_equipment_exist)
                {
                    ((CollectionView)sender).SelectedItem = null;
                    ((CollectionView)sender).Focus();
                    // The selection is cleared before the alert so the same row can be tapped
                    // again.
                    await DisplayAlert("警告", "目标设备不存在，该循环程序不能立即启动！", "确定");
                    return;
                }
                CommonExtension.FlashList parameter;
                CustomMenuViewModel customMenuViewModel;
                // The branch depends on the row's menu item name.
                string strName = ((DeviceProgramControl)selectedItem).MenuItem.Name.ToString();
                if (strName == "手动开阀")
                {
                    // For manual valve opening, the row's own program is passed on, along with an
                    // empty pump tuple and a sub-valve layout size of 5.
                    parameter = new() { DeviceName = ((DeviceProgramControl)selectedItem).DevName, Sn = ((DeviceProgramControl)selectedItem).SerialNumber, CurrentPump = new Tuple<string, string, int, string>("", "", 0, ""), CurrentProgram = ((DeviceProgramControl)selectedItem).Program, SubValveLayoutSize = 5 };
                    customMenuViewModel = new CustomMenuViewModel();
                    // Navigates only if CustomMenuViewModel has an entry with the same name. If
                    // none matches, nothing happens and the row stays selected.
                    if (customMenuViewModel.MenuViewItems.Where(t => t.Name.ToLower() == strName.ToLower()).Any())
                    {
                        ((CollectionView)sender).SelectedItem = null;
                        ((CollectionView)sender).Focus();
                        // A matching entry that targets TerminalControlPage gets the page without
                        // the FlashList parameter; any other target gets it with the parameter.
                        if (customMenuViewModel.MenuViewItems.Where(t => t.Name.ToLower() == strName.ToLower()).FirstOrDefault()?.TargetType == typeof(TerminalControlPage))
                        {
                            await Navigation.PushAsync(MenuListViewItem.ObtainMenuItem(((DeviceProgramControl)selectedItem).MenuItem!), false);
                        }
                        else
                        {
                            await Navigation.PushAsync(MenuListViewItem.ObtainMenuItem(((DeviceProgramControl)selectedItem).MenuItem!, parameter), false);
                        }
                    }
                }
                else
                {
                    string strDevTypeCode = string.Empty;
                    // Maps the row's DevType, matched against EnumName, to its EnumCode. If no
                    // enum entry matches, strDevTypeCode stays empty.
                    foreach (var keyValue in EnumOperation.GetEnumInfos<WaterFertilizerDeviceType>())
                    {
                        if (((DeviceProgramControl)selectedItem).DevType == keyValue.EnumName)
                        {
                            strDevTypeCode = keyValue.EnumCode; break;
                        }
                    }
                    // The parameter carries a new program info object that holds only the device
                    // type code.
                    parameter = new() { DeviceName = ((DeviceProgramControl)selectedItem).DevName, Sn = ((DeviceProgramControl)selectedItem).SerialNumber, CurrentPump = new Tuple<string, string, int, string>("", "", 0, ""), CurrentProgram = new WaterFertilizerProgramInfo { DevType = strDevTypeCode } };
                    customMenuViewModel = new CustomMenuViewModel();
                    // Looks up the fixed "查看设备流量" menu entry. ToLower leaves this Chinese literal
                    // unchanged.
                    if (customMenuViewModel.MenuViewItems.Where(t => t.Name.ToLower() == "查看设备流量").Any())
                    {
                        ((CollectionView)sender).SelectedItem = null;
                        ((CollectionView)sender).Focus();
                        // The parameter is passed only when that entry targets FlashListPage. This
                        // is the reverse of the TerminalControlPage check above.
                        if (customMenuViewModel.MenuViewItems.Where(t => t.Name.ToLower() == "查看设备流量").FirstOrDefault()?.TargetType == typeof(FlashListPage))
                        {
                            await Navigation.PushAsync(MenuListViewItem.ObtainMenuItem(((DeviceProgramControl)selectedItem).MenuItem!, parameter), false);
                        }
                        else
                        {
                            await Navigation.PushAsync(MenuListViewItem.ObtainMenuItem(((DeviceProgramControl)selectedItem).MenuItem!), false);
                        }
                    }
                    else
                    {
                        ((CollectionView)sender).SelectedItem = null;
                        ((CollectionView)sender).Focus();
                        // With no such menu entry, the row's menu page still opens, without a
                        // parameter.
                        await Navigation.PushAsync(MenuListViewItem.ObtainMenuItem(((DeviceProgramControl)selectedItem).MenuItem!), false);
                    }
                }
            }
            else if (((CollectionView)sender).StyleId.Equals("lvwPoint"))
            {
                try
                {
                    // A row that is not a PointOperationStatus fails this cast and ends in the
                    // inner catch.
                    var eventName = ((PointOperationStatus)(((CollectionView)sender).SelectedItem)).EventName.ToString();
                    var valve_dev_sn = ((PointOperationStatus)(((CollectionView)sender).SelectedItem)).DeviceSn.ToString();
                    // Takes the largest value over all points: ExecuteVol when the condition reads
                    // "流量开启", otherwise Volume. For example, "3", "12.5" and "7" give 12.5. A null
                    // string converts to 0, an empty list gives 0, and non-numeric text throws.
                    var volume = entry_condition.Text.Equals("流量开启") ? lvwPoint.ItemsSource.Cast<PointOperationStatus>().Select(pointOperation => Convert.ToDouble(pointOperation.ExecuteVol)).OrderByDescending(_ => _).FirstOrDefault() : lvwPoint.ItemsSource.Cast<PointOperationStatus>().Select(pointOperation => Convert.ToDouble(pointOperation.Volume)).OrderByDescending(_ => _).FirstOrDefault();

                    // An empty serial number skips the batch, but the selection is still cleared
                    // below.
                    if (valve_dev_sn is not null && !valve_dev_sn.Equals(""))
                    {
                        //调节设备退水阀
                        lbl_command.Text = "";
                        // The spinner shows while the batch runs, and is turned off before the
                        // results are written.
                        indicator_command.IsRunning = true;
                        indicator_command.IsVisible = true;
                        // All six commands go to the same device and the same address prefix, and
                        // are added in a fixed order.
                        List<CommandParameter> command = new();

                        // Looks up the device config by serial number. "主机启动滞后" selects
                        // HostsBackwardValve; any other event selects FertBackwardValve. The value
                        // is split as "prefix,number": with "12,3", every address starts "12_" and
                        // the …08 command sends 3-1 = "2". If no config matches, the value is
                        // null, Split throws, and the inner catch runs. For the …07 command, MaxV
                        // "250" gives floor(2.5) = "2". Every CurrentTime is either the current
                        // time to the second or StartTime with its seconds forced to ":00".
                        var equipment_backward_valve = eventName.Equals("主机启动滞后") ? DevicesConfig.DeviceConfigInfos.Where(a => a.SerialNumber == valve_dev_sn).Select(a => a.HostsBackwardValve).FirstOrDefault() : DevicesConfig.DeviceConfigInfos.Where(a => a.SerialNumber == valve_dev_sn).Select(a => a.FertBackwardValve).FirstOrDefault();
                        //自动模式
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330001", Value = "1", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        //开阀到最大开阀率
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330007", Value = Math.Floor(Convert.ToDouble(entry_maxv.Text) / 100).ToString(), CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        //开阀
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330004", Value = "2000", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        //遥调方式
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330008", Value = (Convert.ToInt16(equipment_backward_valve.Split(",")[1]) - 1).ToString(), CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        //telecontrolmodeset
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330009", Value = "0", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        //toremote
                        command.Add(new CommandParameter { SerialNumber = valve_dev_sn, CommandType = "cmd_24", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330009", Value = "2", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                        // BatchCommand runs off the UI thread and returns one result per command.
                        // Each result's text becomes one line of the red result label.
                        List<KeyValuePair<bool, string>> dicBatch = await Task.Run(() => Common.CommandCommonModel.BatchCommand(command));
                        lbl_command.Text = "";
                        StringBuilder sbCommandResult = new();
                        // The spinner stops before the results are written.
                        indicator_command.IsRunning = false;
                        indicator_command.IsVisible = false;
                        foreach (KeyValuePair<bool, string> resultInfo in dicBatch)
                        {
                            // AppendLine puts each result on its own line, including a trailing
                            // newline after the last one.
                            sbCommandResult.AppendLine(resultInfo.Value);
                        }
                        lbl_command.Text = sbCommandResult.ToString();
                    }
                    ((CollectionView)sender).SelectedItem = null;
                    ((CollectionView)sender).Focus();

                    // Waits one second after clearing the selection before the handler returns.
                    await Task.Delay(1000);
                }
                catch (Exception)
                {
                    // A failed cast, lookup or conversion lands here. The selection-clearing steps
                    // above were skipped, so the row stays selected.
                    indicator_command.IsRunning = false;
                    indicator_command.IsVisible = false;
                    lbl_command.Text = "指令发送失败";
                }
            }
            else if (((CollectionView)sender).StyleId.Equals("lvwDevices"))
            {
                // Clears any earlier result before the batch for the tapped group row.
                lbl_command.Text = "";
                var dev_sn = ((BackwardEquipmentAction)(((CollectionView)sender).SelectedItem)).EquipmentSn.ToString();
                var eventName = ((BackwardEquipmentAction)(((CollectionView)sender).SelectedItem)).EventName.ToString();
                // Unlike the point path, the volume comes from this row alone rather than the
                // largest value across the list.
                double volume = Convert.ToDouble(((BackwardEquipmentAction)(((CollectionView)sender).SelectedItem)).Volume);

                // An empty serial number skips the batch, and the spinner is not started.
                if (dev_sn is not null && !dev_sn.Equals(""))
                {
                    //调节设备退水阀
                    indicator_command.IsRunning = true;
                    indicator_command.IsVisible = true;
                    List<CommandParameter> command = new();

                    // The valve string comes from the row itself, not from a config lookup. It is
                    // split into "prefix,number" the same way as in the point path.
                    var equipment_backward_valve = eventName.Equals("主机启动滞后") ? ((BackwardEquipmentAction)(((CollectionView)sender).SelectedItem)).BackwardValve : ((BackwardEquipmentAction)(((CollectionView)sender).SelectedItem)).FertBackwardValve;
                    //自动模式
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330001", Value = "1", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //开阀到最大开阀率
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330007", Value = Math.Floor(Convert.ToDouble(entry_maxv.Text) / 100).ToString("00"), CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //开阀
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330004", Value = "2000", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //遥调方式
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330008", Value = (Convert.ToInt16(equipment_backward_valve.Split(",")[1]) - 1).ToString(), CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //此时telecontrolmodeset值为0，如果modeset=1,telecontrolmodeset=1,此时telecontrolmodeset执行单次遥控
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_23", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330009", Value = "0", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //此时telecontrolmodeset值为2
                    command.Add(new CommandParameter { SerialNumber = dev_sn, CommandType = "cmd_24", PointAddress = $"{equipment_backward_valve.Split(",")[0]}_06_00330009", Value = "2", CurrentTime = entry_condition.Text.Equals("流量开启") ? string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) : $"{string.Format("{0:yyyy-MM-dd HH:mm}", StartTime)}:00", Volume = volume });
                    //遍历指令
                    List<KeyValuePair<bool, string>> dicBatch = await Task.Run(() => Common.CommandCommonModel.BatchCommand(command));
                    lbl_command.Text = "";
                    StringBuilder sbCommandResult = new();
                    // The spinner stops before the results are written.
                    indicator_command.IsRunning = false;
                    indicator_command.IsVisible = false;
                    foreach (KeyValuePair<bool, string> resultInfo in dicBatch)
                    {
                        sbCommandResult.AppendLine(resultInfo.Value);
                    }
                    lbl_command.Text = sbCommandResult.ToString();
                }
                ((CollectionView)sender).SelectedItem = null;
                ((CollectionView)sender).Focus();
            }
        }
        catch (Exception)
        {
            // Catches failures from the navigation and group-row paths. Errors in the point path
            // are handled by its own catch and never reach here.
            indicator_command.IsRunning = false;
            indicator_command.IsVisible = false;
            lbl_command.Text = "操作失败";
        }
    }

    /// <summary>
    /// Editing takes three gates in order: the permission check, a confirmation, then a password.
    /// </summary>
    async void Modify_Program_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Without the permission, the user sees an alert and nothing else happens.
            if (new UserPermission().GetPermission("开启修改轮灌程序") == false)
            {
                await DisplayAlert("警告", "无操作权限", "确定");
                return;
            }
            // Answering "否" returns false and ends the flow silently.
            if (await DisplayAlert("警告", "程序正在运行，修改立即生效，确定要修改程序？", "是", "否"))
            {
                // Cancelling the prompt returns null, which IsNullOrEmpty catches. Cancelling
                // therefore shows the wrong-password alert.
                string value = (await DisplayPromptAsync("警告", "管理员密码", "确认", "取消", "请输入"))!;
                // The entered text must equal the fixed literal exactly, with an ordinal,
                // case-sensitive comparison.
                if (!string.IsNullOrEmpty(value) && string.Equals(value, "ADMIN_PASSWORD_PLACEHOLDER"))
                {
                    // Editing targets the machine's row (DeviceProgramControl) in lvwDevices, which
                    // carries the program, whichever row was tapped before (a tap clears the selection).
                    var machine = lvwDevices.ItemsSource?.OfType<DeviceProgramControl>().FirstOrDefault();
                    // If lvwDevices has no ItemsSource or holds no DeviceProgramControl row,
                    // machine is null and the user is asked to set the program parameters.
                    if (machine is not null)
                    {
                        // Hands the whole row, which carries the program, to the modify page.
                        await Navigation.PushAsync(new ModifyRoundsIrrigationPage(machine), false);
                    }
                    else
                    {
                        lvwDevices.Focus();
                        await DisplayAlert("警告", "请设置程序参数！", "确认");
                    }
                }
                else
                {
                    // Shown for a wrong password, an empty password or a cancelled prompt.
                    await DisplayAlert("警告", "密码错误！", "确认");
                }
            }
        }
        catch (Exception) { }
    }
}
