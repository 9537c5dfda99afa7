/*
 * Shows the current farm's sensor point devices, counts how many are online, and lets the user
 * send open or close commands to a chosen set of them. OnAppearing clears any selection state,
 * reloads the devices from GlobalValues and recounts their online state. Change_Tapped switches a
 * selection mode on and off. Only while that mode is on do the open and close handlers take the
 * codes of the items selected in ctvDevice and pass them to NetWork.SensorPointUploadAck. They
 * then report the result and leave selection mode. While selection mode is on, the back button is
 * consumed.
 */
using AgriIotMaui.ParamsModel;
using AgriIotMaui.Utils;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace AgriIotMaui.Pages.Device;

public partial class FarmSensorPointsPage : ContentPage
{
    /// <summary>
    /// 记录是否有进行条件选择的操作
    /// </summary>
    private bool _isSelect = false;

    /// <summary>
    /// 农场数据
    /// </summary>
    private ObservableCollection<FarmsModel> _farms;

    /// <summary>
    /// Read again from GlobalValues on every OnAppearing. When it is null the tap handlers only
    /// show a prompt, and Change_Tapped refuses to enter selection mode, so the open and close
    /// handlers cannot reach the request that reads its Code.
    /// </summary>
    private FarmsModel _currentFarm;
    /// <summary>
    /// Created once in the constructor and then refilled in place with ReplaceRange, so the same
    /// collection instance lives for the whole page; UpdatePageState counts from it.
    /// </summary>
    private ObservableRangeCollection<DeviceModel> _devices;

    /// <summary>
    /// Fallback colours; the constructor replaces both from the theme when one is returned. _black
    /// colours the check indicators while selection mode is on.
    /// </summary>
    private Color _black = Color.FromRgba("#000000");
    private Color _gray = Color.FromRgba("#ebebeb");

    /// <summary>
    /// 记录已经选择开启的数据
    /// </summary>
    private List<string> _openSensors = new List<string>();

    /// <summary>
    /// 记录已经选择关闭的数据
    /// </summary>
    private List<string> _closeSensors = new List<string>();

    /// <summary>
    /// 只是用于UI的相应数据
    /// 不做网络处理
    /// </summary>
    private ObservableRangeCollection<IrriExecutesModel> _irriExecutes;

    public FarmSensorPointsPage()
    {
        InitializeComponent();

        // The field has no initializer, so it is always null here and a new collection is always
        // created.
        if (_devices == null)
            _devices = new();
        // The page is its own binding context, so bindings on the page, such as one to
        // OnSelectIrriExecuteDetailFarmCommand, resolve against members of this class.
        this.BindingContext = this;
        // With no theme, both colours fall back to the same hex values as the field initializers;
        // otherwise they come from the theme's ItemColor and ItemBgColor.
        _black = GlobalValues.GetTheme() == null ? Color.FromRgba("#000000") : GlobalValues.GetTheme().ItemColor;
        _gray = GlobalValues.GetTheme() == null ? Color.FromRgba("#ebebeb") : GlobalValues.GetTheme().ItemBgColor;
    }

    /// <summary>
    /// 传感测点列表的条目模板
    /// </summary>
    private DataTemplate CreateDeviceItemTemplate()
    {
        // The factory builds a fresh Grid for each item. Every binding is given as a property name
        // string and is resolved against the item's binding context at runtime, so a misspelled
        // name shows nothing rather than failing to compile.
        return new DataTemplate(() =>
        {
            // Rows of 30, 25 and 25 hold the content and the last row of 11 holds the separator.
            // The columns are a fixed 60 for the image, a star column for the info and an auto
            // column on the right.
            var itemGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(25)),
                    new RowDefinition(new GridLength(25)),
                    new RowDefinition(new GridLength(11))),
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(60)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 10,
                RowSpacing = 0
            };

            // Every item uses the same handler, and that handler does not look at which item
            // raised the tap.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += Swichground_Tapped;
            itemGrid.GestureRecognizers.Add(tapGesture);

            // 设备图片和在线状态
            var imageGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            // The image block spans rows 0 to 2 of column 0, so it sits beside the name, code and
            // status rows.
            Grid.SetRow(imageGrid, 0);
            Grid.SetColumn(imageGrid, 0);
            Grid.SetRowSpan(imageGrid, 3);

            var devImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            devImage.SetBinding(Image.SourceProperty, "DevImage");
            imageGrid.Children.Add(devImage);

            // A 10 by 10 box with a corner radius of 5 is drawn as a circle. It is placed at the
            // top right of the image, and its colour is bound to the item's online colour.
            var onlineBox = new BoxView
            {
                CornerRadius = new CornerRadius(5),
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            onlineBox.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            imageGrid.Children.Add(onlineBox);
            itemGrid.Children.Add(imageGrid);

            // 设备名称
            var nameLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // The name spans columns 1 and 2, so a long name can use the full width before it is
            // truncated.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            itemGrid.Children.Add(nameLabel);

            // 设备编号
            var comCodeLabel = new Label
            {
                FontSize = 14,
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(comCodeLabel, 1);
            Grid.SetColumn(comCodeLabel, 1);
            comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
            itemGrid.Children.Add(comCodeLabel);

            // 测点名称和数值
            var pointGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 20
            };
            // Point name and value share row 1 with the code label, placed in the auto column on
            // the right.
            Grid.SetRow(pointGrid, 1);
            Grid.SetColumn(pointGrid, 2);

            var pointNameLabel = new Label
            {
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(pointNameLabel, 0);
            pointNameLabel.SetBinding(Label.TextProperty, "PointName");
            pointGrid.Children.Add(pointNameLabel);

            var rainLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromRgba("#32AC38"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(rainLabel, 1);
            rainLabel.SetBinding(Label.TextProperty, "Rain");
            pointGrid.Children.Add(rainLabel);
            itemGrid.Children.Add(pointGrid);

            // 更新时间
            var updateTimeLabel = new Label
            {
                TextColor = Colors.Black,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(updateTimeLabel, 2);
            Grid.SetColumn(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            itemGrid.Children.Add(updateTimeLabel);

            // 电量和信号
            var stateGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(22)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(17)),
                    new ColumnDefinition(GridLength.Auto))
            };
            // The icon columns are fixed at 22 and 17 wide, and the auto columns beside them fit
            // the power and signal text.
            Grid.SetRow(stateGrid, 2);
            Grid.SetColumn(stateGrid, 1);

            var powerImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            stateGrid.Children.Add(powerImage);

            var powerLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(powerLabel, 1);
            powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
            stateGrid.Children.Add(powerLabel);

            var signalImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            stateGrid.Children.Add(signalImage);

            var signalLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(signalLabel, 3);
            signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
            stateGrid.Children.Add(signalLabel);
            itemGrid.Children.Add(stateGrid);

            // 分隔线
            var separator = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.FromRgba("#EAEBEB")
            };
            // In the 11 high last row the top margin of 10 leaves about one unit of the background
            // colour visible, which forms a thin line across all three columns.
            Grid.SetRow(separator, 3);
            Grid.SetColumnSpan(separator, 3);
            itemGrid.Children.Add(separator);

            return itemGrid;
        });
    }

    /// <summary>
    /// Returning true while in selection mode consumes the back press, so the page stays open until
    /// selection mode ends through Change_Tapped or through a finished open or close request.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (_isSelect)
        {
            return true;
        }

        return base.OnBackButtonPressed();
    }

    protected override void OnAppearing()
    {
        // Selection mode and the pending code lists are reset on every appearance, so nothing
        // chosen on an earlier visit is sent later.
        _isSelect = false;
        close.IsVisible = false;
        check.Color = Colors.Gray;
        check1.Color = Colors.Gray;
        close1.IsVisible = false;

        _openSensors.Clear();
        _closeSensors.Clear();

        _currentFarm = GlobalValues.GetCurrentFarm();

        // With no current farm, _devices keeps whatever it held before, and the online counts are
        // not refreshed.
        if (_currentFarm != null)
        {
            _devices.ReplaceRange(GlobalValues.FarmDevices);
            UpdatePageState();
        }

        base.OnAppearing();
    }

    /// <summary>
    /// A new Command is created on each read of the property, and its handler does nothing.
    /// </summary>
    public Command OnSelectIrriExecuteDetailFarmCommand => new Command<object>(OnSelectIrriExecuteDetailFarm);

    private void OnSelectIrriExecuteDetailFarm(object arg)
    {

    }

    /// <summary>
    /// Any IsOnline value other than "01", null included, counts as not connected. For example,
    /// values "01", "00" and null give 1 online and 2 not connected.
    /// </summary>
    private void UpdatePageState()
    {
        int onlineTotal = 0;

        int unConnectTotal = 0;

        for (int i = 0; i < _devices.Count; i++)
        {
            if (_devices[i].IsOnline == "01")
            {
                onlineTotal++;
            }
            else
            {
                unConnectTotal++;
            }
        }

        this.tosLabel.NumberOnline = onlineTotal;
        this.tosLabel.NumberUnConn = unConnectTotal;

        UpdatePageState1();
    }

    void UpdatePageState1()
    {
    }

    private void Swichground_Tapped(object sender, TappedEventArgs e)
    {
        // The control page is opened only when a farm is set; otherwise the user is asked to
        // choose one.
        if (_currentFarm == null)
            AutoUtils.ShowMessage("请选择农场");
        else
            ControlTopPageUtils.EnterControlPage(11); // 跳转到农场页面
    }

    /// <summary>
    /// Each tap toggles selection mode and clears the current selection in both directions, so
    /// every round starts empty. Turning the mode off also greys the checks and hides close1.
    /// </summary>
    private void Change_Tapped(object sender, TappedEventArgs e)
    {
        if (_currentFarm != null)
        {
            AutoUtils.ShowMessage("点击切换按钮");
            _isSelect = !_isSelect;
            close.IsVisible = _isSelect;
            ctvDevice.SelectedItems.Clear();
            if (_isSelect)
            {
                check.Color = _black;
                check1.Color = _black;
            }
            else
            {
                check.Color = Colors.Gray;
                check1.Color = Colors.Gray;
                close1.IsVisible = false;
            }
        }
        else
        {
            AutoUtils.ShowMessage("请选择农场");
        }
    }

    /// <summary>
    /// Selection mode is required. The codes are copied from ctvDevice.SelectedItems, and an empty
    /// selection stops with a prompt before any network work.
    /// </summary>
    private async void OpenSensorPointAll_Tapped(object sender, EventArgs e)
    {
        if (!_isSelect)
        {
            AutoUtils.ShowMessage("请点击切换");
            return;
        }

        _openSensors.Clear();
        foreach (DeviceModel device in ctvDevice.SelectedItems)
        {
            _openSensors.Add(device.Code);
        }

        if (_openSensors.Count == 0)
        {
            AutoUtils.ShowMessage("请选择传感测点");

            return;
        }

        await IsConnectedToTheInternet();

        // The count is checked again after the connectivity await. An empty list returns here,
        // before the busy indicator is shown or a request is made.
        if (_openSensors.Count == 0) 
            return;

        this.busyIndicator.IsRunning = true;
        this.busyIndicator.IsVisible = true;

        // The codes are already in _openSensors, so clearing the on-screen selection here does not
        // change what gets sent.
        ctvDevice.SelectedItems.Clear();

        // The third argument, "01", is the only argument that differs from the close handler,
        // which passes "00".
        var result = await NetWork.SensorPointUploadAck(_currentFarm.Code, "01", "01", this._openSensors);

        this.busyIndicator.IsRunning = false;
        this.busyIndicator.IsVisible = false;

        // Success needs both a non-null result and Code 200. A null result, or any other code,
        // shows the failure message.
        if (result != null && result.Code == 200)
        {
            AutoUtils.ShowMessage("控制成功");
        }
        else
        {
            AutoUtils.ShowMessage("控制失败");
        }

        // Selection mode ends whether the request succeeded or failed, leaving the page in the
        // same state OnAppearing sets up.
        _openSensors.Clear();
        _isSelect = false;
        close.IsVisible = false;
        check.Color = Colors.Gray;
        check1.Color = Colors.Gray;
        close1.IsVisible = false;
    }

    /// <summary>
    /// Mirrors the open handler step for step. It fills _closeSensors instead and passes "00" as
    /// the third argument to SensorPointUploadAck.
    /// </summary>
    private async void CloseSensorPointAll_Tapped(object sender, EventArgs e)
    {
        if (!_isSelect)
        {
            AutoUtils.ShowMessage("请点击切换");
            return;
        }

        _closeSensors.Clear();
        foreach (DeviceModel device in ctvDevice.SelectedItems)
        {
            _closeSensors.Add(device.Code);
        }

        if (_closeSensors.Count == 0)
        {
            AutoUtils.ShowMessage("请选择传感测点");

            return;
        }

        await IsConnectedToTheInternet();

        // As with opening, an empty list after the connectivity await returns without a request
        // and without showing the busy indicator.
        if (_closeSensors.Count == 0) 
            return;

        this.busyIndicator.IsRunning = true;
        this.busyIndicator.IsVisible = true;

        ctvDevice.SelectedItems.Clear();

        var result = await NetWork.SensorPointUploadAck(_currentFarm.Code, "01", "00", this._closeSensors);

        this.busyIndicator.IsRunning = false;
        this.busyIndicator.IsVisible = false;

        if (result != null && result.Code == 200)
        {
            AutoUtils.ShowMessage("控制成功");
        }
        else
        {
            AutoUtils.ShowMessage("控制失败");
        }

        // The list and the selection mode are reset after every attempt, so a repeated tap has to
        // select its points again.
        _closeSensors.Clear();
        _isSelect = false;
        close.IsVisible = false;
        check.Color = Colors.Gray;
        check1.Color = Colors.Gray;
        close1.IsVisible = false;
    }
}
