/*
 * Builds, in code, the whole visual tree of an irrigation rotation rule editor and wires its taps
 * and clicks to handlers. InitializeComponent fills the navigation title view with a back tap area
 * and a save button, then stacks a form grid, a group header with an add button, a group list and
 * a delete frame inside a ScrollView. The form grid alternates star rows holding fields with
 * one-unit rows holding separator StackLayouts, and the pump device row is sized automatically.
 * Most inputs bind to BindingContext paths such as Name, StartDate, MaxV and GroupModels. The
 * static helpers below keep placement, tap wiring and repeated control styles consistent.
 */
using System;
using AgriIotMaui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.System.RotateProgram;

/// <summary>
/// 云端轮灌规则编辑页面（界面布局）。
/// </summary>
public partial class RotateInfoEditPage : ContentPage
{
    /// <summary>
    /// 分隔线颜色
    /// </summary>
    private static readonly Color SeparatorColor = Color.FromRgb(234, 235, 235);

    /// <summary>
    /// 保存按钮文字颜色
    /// </summary>
    private static readonly Color SaveTextColor = Color.FromRgb(50, 172, 56);

    /// <summary>
    /// 程序名称输入框
    /// </summary>
    private ClearEntry entry_name;

    /// <summary>
    /// 开始日期选择
    /// </summary>
    private ClearDatePicker new_datetime;

    /// <summary>
    /// 开始时间显示
    /// </summary>
    private Label drapdownTime;

    /// <summary>
    /// 最大开阀数输入框
    /// </summary>
    private ClearEntry entry_maxv;

    /// <summary>
    /// 循环次数输入框
    /// </summary>
    private ClearEntry lbl_cycleCount;

    /// <summary>
    /// 联动水泵显示
    /// </summary>
    private Label lbl_Link;

    /// <summary>
    /// 水泵设备标题
    /// </summary>
    private Label lbl_linkPump;

    /// <summary>
    /// 水泵设备箭头
    /// </summary>
    private Image imgArrow_linkPump;

    /// <summary>
    /// 水泵设备选择框
    /// </summary>
    private Frame linkDevicePoint_Frame;

    /// <summary>
    /// 水泵设备显示
    /// </summary>
    private Label lbl_LinkDevicePoint;

    /// <summary>
    /// 灌溉组列表
    /// </summary>
    private CollectionView listview_groups;

    /// <summary>
    /// 构建页面界面
    /// </summary>
    private void InitializeComponent()
    {
        // 资源
        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });

        var pointDataTemplate = new DataTemplate(CreatePointDataTemplate);
        var conditionTemplate = new DataTemplate(CreateConditionTemplate);
        var pointDataSelector = new RotateProgramTemplateSelector
        {
            ConditionTemplateSel = conditionTemplate,
            PointTemplateSel = pointDataTemplate,
        };

        var resources = new ResourceDictionary();
        resources.Add(labelStyle);
        resources.Add("pointdataTemp", pointDataTemplate);
        resources.Add("conditionTemp", conditionTemplate);
        resources.Add("pointDataSelector", pointDataSelector);

        NavigationPage.SetHasBackButton(this, false);

        Resources.Add("BasePopupTemplate", new DataTemplate(CreateBasePopupTemplate));
        Resources.Add("DevicePointPopupTemplate", new DataTemplate(CreateDevicePointPopupTemplate));
        Resources.Add("GroupPopupTemplate", new DataTemplate(CreateGroupPopupTemplate));
        Resources.Add(resources);

        // 标题栏
        var titleGrid = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(60)),
            },
        };

        var backIconGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
        };
        var backIcon = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
        };
        PlaceInGrid(backIconGrid, backIcon, 0, 0);
        PlaceInGrid(titleGrid, backIconGrid, 0, 0);

        var backFrame = new Frame { BackgroundColor = new Color(0, 0, 0, 0) };
        AddTap(backFrame, IbtnBack_Click);
        PlaceInGrid(titleGrid, backFrame, 0, 0);

        var titleLabel = new Label
        {
            Text = "云端轮灌编辑",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
        };
        PlaceInGrid(titleGrid, titleLabel, 0, 1);

        var saveButton = new Button
        {
            Text = "保存",
            FontSize = 14,
            WidthRequest = 60,
            HeightRequest = 36,
            TextColor = SaveTextColor,
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };
        saveButton.Clicked += BtnSave_Click;
        PlaceInGrid(titleGrid, saveButton, 0, 2);

        NavigationPage.SetTitleView(this, titleGrid);

        // 主体
        var mainStack = new StackLayout
        {
            BackgroundColor = Colors.White,
            Spacing = 0,
        };

        var formGrid = new Grid
        {
            Padding = new Thickness(10, 0),
            HeightRequest = 360,
            MinimumHeightRequest = 360,
            RowSpacing = 0,
            ColumnSpacing = 3,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Auto),
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(70)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(70)),
                new ColumnDefinition(GridLength.Star),
            },
        };

        // 程序名称
        PlaceInGrid(formGrid, CreateFieldLabel("程序名称"), 0, 0, 2);
        entry_name = new ClearEntry
        {
            MaxLength = 16,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
        };
        entry_name.SetBinding(Entry.TextProperty, "Name");
        PlaceInGrid(formGrid, entry_name, 0, 1, 2);
        PlaceInGrid(formGrid, new StackLayout { BackgroundColor = SeparatorColor }, 1, 0, 4);

        // 所属组织
        PlaceInGrid(formGrid, CreateFieldLabel("所属组织"), 2, 0);
        var groupNameLabel = new Label
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
        };
        groupNameLabel.SetBinding(Label.TextProperty, "GroupName");
        PlaceInGrid(formGrid, groupNameLabel, 2, 1, 2);
        PlaceInGrid(formGrid, new StackLayout { BackgroundColor = SeparatorColor }, 3, 0, 4);

        // 开始时间
        PlaceInGrid(formGrid, CreateFieldLabel("开始时间"), 4, 0);
        var startTimeGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 10,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
            },
        };
        new_datetime = new ClearDatePicker
        {
            Format = "yyyy-MM-dd",
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
        };
        new_datetime.SetBinding(DatePicker.DateProperty, "StartDate");
        PlaceInGrid(startTimeGrid, new_datetime, 0, 0);
        drapdownTime = new Label
        {
            TextColor = Colors.Black,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center,
        };
        drapdownTime.SetBinding(Label.TextProperty, "StrStartTime");
        AddTap(drapdownTime, dropdownControl_openTimeEvent);
        PlaceInGrid(startTimeGrid, drapdownTime, 0, 1);
        PlaceInGrid(formGrid, startTimeGrid, 4, 1, 2);
        PlaceInGrid(formGrid, new StackLayout { BackgroundColor = SeparatorColor }, 5, 0, 4);

        // 最大开阀数、循环次数
        PlaceInGrid(formGrid, CreateFieldLabel("最大开阀数"), 6, 0, 2);
        entry_maxv = new ClearEntry
        {
            FontSize = 14,
            Keyboard = Keyboard.Numeric,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
        };
        entry_maxv.SetBinding(Entry.TextProperty, "MaxV");
        PlaceInGrid(formGrid, entry_maxv, 6, 1);
        PlaceInGrid(formGrid, CreateFieldLabel("循环次数"), 6, 2);
        lbl_cycleCount = new ClearEntry
        {
            Keyboard = Keyboard.Numeric,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
        };
        lbl_cycleCount.SetBinding(Entry.TextProperty, "CycleCount");
        PlaceInGrid(formGrid, lbl_cycleCount, 6, 3);
        PlaceInGrid(formGrid, new StackLayout { BackgroundColor = SeparatorColor }, 7, 0, 4);

        // 循环间隔
        PlaceInGrid(formGrid, CreateFieldLabel("循环间隔"), 8, 0);
        PlaceInGrid(formGrid, CreateArrowImage(), 8, 3);
        var intervalGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        var intervalHoursLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
        };
        intervalHoursLabel.SetBinding(Label.TextProperty, "IntervalHours");
        AddTap(intervalHoursLabel, drapIntervaldownHour_openPickerEvent);
        PlaceInGrid(intervalGrid, intervalHoursLabel, 0, 0);
        PlaceInGrid(intervalGrid, CreateFieldLabel("小时"), 0, 1);
        var intervalMinutesLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
        };
        intervalMinutesLabel.SetBinding(Label.TextProperty, "StrIntervalMinutes");
        AddTap(intervalMinutesLabel, drapdownIntervalMinutes_openPickerEvent);
        PlaceInGrid(intervalGrid, intervalMinutesLabel, 0, 2);
        PlaceInGrid(intervalGrid, CreateFieldLabel("分钟"), 0, 3);
        PlaceInGrid(formGrid, intervalGrid, 8, 1, 2);
        PlaceInGrid(formGrid, new StackLayout { HeightRequest = 1, BackgroundColor = SeparatorColor }, 9, 0, 4);

        // 联动水泵
        PlaceInGrid(formGrid, CreateFieldLabel("联动水泵"), 10, 0);
        PlaceInGrid(formGrid, CreateArrowImage(), 10, 3);
        lbl_Link = CreateFieldLabel("请选择");
        var linkFrame = CreatePickerFrame(lbl_Link);
        AddTap(linkFrame, drapdownLink_openPickerEvent);
        PlaceInGrid(formGrid, linkFrame, 10, 1, 3);
        PlaceInGrid(formGrid, new StackLayout { HeightRequest = 1, BackgroundColor = SeparatorColor }, 11, 0, 4);

        // 水泵设备
        lbl_linkPump = CreateFieldLabel("水泵设备");
        lbl_linkPump.HeightRequest = 50;
        PlaceInGrid(formGrid, lbl_linkPump, 12, 0);
        imgArrow_linkPump = CreateArrowImage();
        PlaceInGrid(formGrid, imgArrow_linkPump, 12, 3);
        lbl_LinkDevicePoint = CreateFieldLabel("请选择");
        linkDevicePoint_Frame = CreatePickerFrame(lbl_LinkDevicePoint);
        AddTap(linkDevicePoint_Frame, drapdownLinkDevicePoint_openPickerEvent);
        PlaceInGrid(formGrid, linkDevicePoint_Frame, 12, 1, 3);

        mainStack.Children.Add(formGrid);
        mainStack.Children.Add(new StackLayout { HeightRequest = 6, BackgroundColor = SeparatorColor });

        // 灌溉组标题
        var groupHeaderGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            BackgroundColor = Colors.White,
            Padding = new Thickness(10, 0),
            RowDefinitions = { new RowDefinition(new GridLength(50)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
            },
        };
        var groupHeaderLabel = new Label
        {
            Text = "灌溉组",
            TextColor = Colors.Gray,
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(10, 0, 0, 0),
        };
        PlaceInGrid(groupHeaderGrid, groupHeaderLabel, 0, 1);
        var addButton = new ImageButton
        {
            WidthRequest = 50,
            Padding = new Thickness(3),
            HorizontalOptions = LayoutOptions.End,
            Source = ImageSource.FromFile("add_green.png"),
            Scale = 0.8,
            Aspect = Aspect.AspectFit,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent,
        };
        addButton.Clicked += AddPoint_Click;
        PlaceInGrid(groupHeaderGrid, addButton, 0, 2);
        mainStack.Children.Add(groupHeaderGrid);

        // 灌溉组列表
        listview_groups = new CollectionView
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            BackgroundColor = new Color(0, 0, 0, 0),
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 1,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0,
            },
            ItemTemplate = new DataTemplate(CreateGroupItemTemplate),
        };
        listview_groups.SetBinding(ItemsView.ItemsSourceProperty, "GroupModels");
        AutomationProperties.SetIsInAccessibleTree(listview_groups, false);
        mainStack.Children.Add(listview_groups);

        // 删除程序
        var removeFrame = new Frame
        {
            HeightRequest = 50,
            MinimumHeightRequest = 50,
            Padding = new Thickness(0),
            HasShadow = true,
            BorderColor = Colors.LightGrey,
            BackgroundColor = Colors.White,
            Content = new Label
            {
                Text = "删除程序",
                FontSize = 15,
                TextColor = Colors.Red,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            },
        };
        AddTap(removeFrame, Remove_Tapped);
        mainStack.Children.Add(removeFrame);

        Content = new ScrollView { Content = mainStack };
    }

    /// <summary>
    /// 将控件放入网格指定位置
    /// </summary>
    private static void PlaceInGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
    {
        // Row and column are set as attached properties before the view is added to the grid.
        Grid.SetRow(view, row);
        Grid.SetColumn(view, column);
        // A span is set only above 1, so separators pass 4 to stretch across all four form
        // columns.
        if (columnSpan > 1)
        {
            Grid.SetColumnSpan(view, columnSpan);
        }
        grid.Children.Add(view);
    }

    /// <summary>
    /// 为控件添加单击手势
    /// </summary>
    private static void AddTap(View view, EventHandler<TappedEventArgs> handler)
    {
        // A new recognizer is created on each call, so calling this twice on one view fires the
        // handler twice per tap.
        var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        tap.Tapped += handler;
        view.GestureRecognizers.Add(tap);
    }

    /// <summary>
    /// 创建表单标题文本
    /// </summary>
    private static Label CreateFieldLabel(string text)
    {
        // Besides field titles, this also makes the "请选择" placeholder labels that picker frames
        // wrap.
        return new Label
        {
            Text = text,
            FontSize = 14,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center,
        };
    }

    /// <summary>
    /// 创建右侧箭头图标
    /// </summary>
    private static Image CreateArrowImage()
    {
        return new Image
        {
            Source = ImageSource.FromFile("arrow_right.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Scale = 1,
            Aspect = Aspect.AspectFill,
            HeightRequest = 15,
            WidthRequest = 15,
        };
    }

    /// <summary>
    /// 创建下拉选择框
    /// </summary>
    private static Frame CreatePickerFrame(Label content)
    {
        // Zero padding and a white border keep the frame visually flush with the page while still
        // giving AddTap a full-width tap target.
        return new Frame
        {
            BorderColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HasShadow = false,
            Padding = new Thickness(0),
            Content = content,
        };
    }
}
