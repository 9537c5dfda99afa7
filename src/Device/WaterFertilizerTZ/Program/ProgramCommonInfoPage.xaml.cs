/*
 * Builds the program edit page in code: a title bar with back and save, bound fields for name and
 * start value, a points list, weekday and time grids, recipe and max-valve settings, and tap
 * targets wired to handlers.
 */
using AgriIotMaui.Services;
using AgriIotMaui.Views;
using Plugin.Maui.SegmentedControl;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramCommonInfoPage : CommonProgramFormPage, IDataReturnBack
{
    private Label lbl_title;
    private ClearEntry entry_name;
    private Label lbl_Condition;
    private Grid grig_start_stop;
    private ClearEntry entry_open;
    private StackLayout grid_aboutpoint;
    private ListView lvwPoint;
    private StackLayout stack_weekDay;
    private Plugin.Maui.SegmentedControl.SegmentedControl SegmentedControl;
    private CollectionView cg_collview;
    /// <summary>
    /// Starts hidden with text "0" and shares grid row 1 with the weekday grid.
    /// </summary>
    private Label stack_jiange;
    private CollectionView time_collection;
    private Label lbl_PeiFang;
    private Entry entry_maxv;

    private void InitializeComponent()
    {
        Color lineColor = Color.FromArgb("#EAEBEB");

        NavigationPage.SetHasBackButton(this, false);

        var titleGrid = new Grid()
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(new GridLength(60)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(60))
                }
        };

        var backGrid = new Grid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition(GridLength.Star) }
        };
        backGrid.Add(new ImageButton()
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
        }, 0, 0);
        titleGrid.Add(backGrid, 0, 0);

        var tap_Back = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
        tap_Back.Tapped += IbtnBack_Click;
        titleGrid.Add(new Frame() { BackgroundColor = Colors.Transparent, GestureRecognizers = { tap_Back } }, 0, 0);

        lbl_title = new Label() { Text = "", TextColor = Colors.White, FontSize = 15, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        titleGrid.Add(lbl_title, 1, 0);

        var btn_save = new Button() { Text = "保存", FontSize = 14, WidthRequest = 60, HeightRequest = 36, TextColor = Color.FromArgb("#32AC38"), BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand };
        btn_save.Clicked += BtnSave_Click;
        titleGrid.Add(btn_save, 2, 0);

        NavigationPage.SetTitleView(this, titleGrid);

        this.Resources.Add("BasePopupTemplate", new DataTemplate(LoadBasePopupTemplate));
        this.Resources.Add("DevicePointPopupTemplate", new DataTemplate(LoadDevicePointPopupTemplate));

        StackLayout stackLayout = new StackLayout() { Spacing = 0 };

        var grid_program = new Grid()
        {
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 110,
            RowSpacing = 0,
            ColumnSpacing = 0,
            BackgroundColor = Colors.White,
            RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(new GridLength(1)),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(new GridLength(1))
                    },
            ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(100)),
                        new ColumnDefinition(GridLength.Star)
                    }
        };
        grid_program.Add(new Label() { Text = "程序名称", TextColor = Colors.Black, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center }, 0, 0);

        entry_name = new ClearEntry() { Placeholder = "请输入名称", PlaceholderColor = Colors.Gray, MaxLength = 16, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_name.SetBinding(Entry.TextProperty, "Name");
        grid_program.Add(entry_name, 1, 0);

        grid_program.AddWithSpan(new StackLayout() { BackgroundColor = lineColor }, 1, 0, 1, 2);

        grid_program.Add(new Label() { Text = "开启条件", TextColor = Colors.Black, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center }, 0, 2);

        var drapdownCondition_openPicker = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
        drapdownCondition_openPicker.Tapped += drapdownCondition_openPickerEvent;
        lbl_Condition = new Label() { Text = "请选择", TextColor = Colors.Black, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
        grid_program.AddWithSpan(new Frame()
        {
            Padding = new Thickness(0, 0, 0, 0),
            BorderColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HasShadow = false,
            GestureRecognizers = { drapdownCondition_openPicker },
            Content = lbl_Condition
        }, 2, 1, 1, 2);

        grid_program.AddWithSpan(new StackLayout() { BackgroundColor = lineColor }, 3, 0, 1, 2);
        stackLayout.Children.Add(grid_program);

        grig_start_stop = new Grid()
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            BackgroundColor = Colors.White,
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 50,
            RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(new GridLength(1))
                    },
            ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(100)),
                        new ColumnDefinition(GridLength.Star)
                    }
        };
        grig_start_stop.Add(new Label() { Text = "启动值", TextColor = Colors.Black, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start }, 0, 0);

        entry_open = new ClearEntry() { FontSize = 14, Placeholder = "请输入启动值", PlaceholderColor = Colors.Gray, HorizontalTextAlignment = TextAlignment.Start, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_open.SetBinding(Entry.TextProperty, "StartValue");
        grig_start_stop.Add(entry_open, 1, 0);

        grig_start_stop.AddWithSpan(new StackLayout() { BackgroundColor = lineColor }, 1, 0, 1, 2);
        stackLayout.Children.Add(grig_start_stop);

        grid_aboutpoint = new StackLayout() { Spacing = 0, BackgroundColor = Colors.White };

        var grid_pointTitle = new Grid()
        {
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 15, 0),
            BackgroundColor = Colors.White,
            RowDefinitions =
                    {
                        new RowDefinition(new GridLength(40)),
                        new RowDefinition(new GridLength(40))
                    },
            ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(50))
                    }
        };
        grid_pointTitle.Add(new Label() { Text = "关联测点", TextColor = Colors.Black, FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand }, 0, 0);

        var btn_addPoint = new ImageButton() { Padding = new Thickness(3), Source = ImageSource.FromFile("add_green.png"), Scale = 0.9, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, BackgroundColor = Colors.Transparent };
        btn_addPoint.Clicked += AddPoint_Click;
        grid_pointTitle.Add(btn_addPoint, 2, 0);

        grid_pointTitle.Add(new Label() { Text = "设备", TextColor = Colors.Black, FontSize = 14, VerticalOptions = LayoutOptions.Center }, 0, 1);
        grid_pointTitle.Add(new Label() { Text = "控制点", TextColor = Colors.Black, FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Start }, 1, 1);
        grid_pointTitle.Add(new Label() { Text = "操作", TextColor = Colors.Black, FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center }, 2, 1);
        grid_aboutpoint.Children.Add(grid_pointTitle);

        grid_aboutpoint.Children.Add(new StackLayout() { HeightRequest = 1, BackgroundColor = lineColor, Margin = new Thickness(10, 0, 0, 0) });

        lvwPoint = new ListView()
        {
            RowHeight = 50,
            SelectionMode = ListViewSelectionMode.Single,
            HeightRequest = 150,
            BackgroundColor = Colors.White,
            ItemTemplate = new DataTemplate(LoadPointItemTemplate)
        };
        grid_aboutpoint.Children.Add(lvwPoint);

        grid_aboutpoint.Children.Add(new StackLayout() { HeightRequest = 1, BackgroundColor = lineColor });
        stackLayout.Children.Add(grid_aboutpoint);

        stack_weekDay = new StackLayout() { Spacing = 0, BackgroundColor = Colors.White };

        var grid_openTime = new Grid()
        {
            Margin = new Thickness(0, 0, 6, 0),
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions =
                    {
                        new RowDefinition(new GridLength(45))
                    },
            ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(40)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(50))
                    }
        };
        grid_openTime.Add(new Label() { Text = "开启时间", TextColor = Colors.Black, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);

        var btn_addTime = new ImageButton() { Source = ImageSource.FromFile("add_green.png"), Scale = 0.8, Aspect = Aspect.AspectFit, BackgroundColor = Colors.Transparent, HorizontalOptions = LayoutOptions.EndAndExpand };
        btn_addTime.Clicked += dropdownControl_openTimeEvent;
        grid_openTime.Add(btn_addTime, 2, 0);
        stack_weekDay.Children.Add(grid_openTime);

        var grid_week = new Grid()
        {
            Padding = new Thickness(0),
            ColumnSpacing = 0,
            RowSpacing = 0,
            RowDefinitions =
                    {
                        new RowDefinition(new GridLength(50)),
                        new RowDefinition(GridLength.Auto)
                    }
        };

        SegmentedControl = new Plugin.Maui.SegmentedControl.SegmentedControl()
        {
            TintColor = Color.FromArgb("#40B8EC"),
            TextColor = Colors.Black,
            SelectedTextColor = Colors.White,
            BackgroundColor = Colors.White,
            WidthRequest = 450,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(5)
        };
        SegmentedControl.SetBinding(Plugin.Maui.SegmentedControl.SegmentedControl.SelectedSegmentProperty, "TimingModeIndex");
        SegmentedControl.ValueChanged += Handle_ValueChanged;
        grid_week.Add(SegmentedControl, 0, 0);

        cg_collview = new CollectionView()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 7,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            },
            ItemTemplate = new DataTemplate(LoadWeekDayItemTemplate)
        };
        cg_collview.SetBinding(ItemsView.ItemsSourceProperty, "WeekDayModels");
        grid_week.Add(cg_collview, 0, 1);

        stack_jiange = new Label()
        {
            IsVisible = false,
            Text = "0",
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black
        };
        grid_week.Add(stack_jiange, 0, 1);
        stack_weekDay.Children.Add(grid_week);

        time_collection = new CollectionView()
        {
            Margin = new Thickness(10, 0, 10, 0),
            HeightRequest = 120,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 3,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            },
            ItemTemplate = new DataTemplate(LoadTimeItemTemplate)
        };
        time_collection.SetBinding(ItemsView.ItemsSourceProperty, "Items");
        stack_weekDay.Children.Add(time_collection);

        stack_weekDay.Children.Add(new StackLayout() { HeightRequest = 1, Margin = new Thickness(0, 10, 0, 0), BackgroundColor = lineColor });
        stackLayout.Children.Add(stack_weekDay);

        var grid_base = new Grid()
        {
            Padding = new Thickness(10, 0, 10, 0),
            ColumnSpacing = 5,
            RowSpacing = 15,
            BackgroundColor = Colors.White,
            HeightRequest = 140,
            ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(60)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(60)),
                        new ColumnDefinition(GridLength.Star)
                    },
            RowDefinitions =
                    {
                        new RowDefinition(new GridLength(40)),
                        new RowDefinition(new GridLength(45)),
                        new RowDefinition(new GridLength(50))
                    }
        };
        grid_base.AddWithSpan(new BoxView() { CornerRadius = new CornerRadius(2), Color = Colors.White }, 0, 0, 2, 4);
        grid_base.AddWithSpan(new Label() { Text = "基础设置", FontSize = 14, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center }, 0, 0, 1, 4);
        grid_base.Add(new Label() { Text = "关联配方", VerticalTextAlignment = TextAlignment.Center, TextColor = Colors.Gray, FontSize = 13 }, 0, 1);

        var popup_DropdownPeiFang = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
        popup_DropdownPeiFang.Tapped += drapdownPeiFang_openPickerEvent;
        lbl_PeiFang = new Label() { Text = "请选择配方", TextColor = Colors.Black, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
        grid_base.Add(new Frame()
        {
            BorderColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = new Thickness(0),
            HasShadow = false,
            GestureRecognizers = { popup_DropdownPeiFang },
            Content = lbl_PeiFang
        }, 1, 1);

        grid_base.Add(new Label() { Text = "最大开阀", VerticalTextAlignment = TextAlignment.Center, TextColor = Colors.Gray, FontSize = 13 }, 2, 1);

        entry_maxv = new Entry() { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
        entry_maxv.SetBinding(Entry.TextProperty, "MaxV");
        grid_base.Add(entry_maxv, 3, 1);

        var TimeLen_Set_TapGesture = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
        TimeLen_Set_TapGesture.Tapped += TimeLen_Set_Tapped;
        var stack_timeLen = new StackLayout() { Margin = new Thickness(40, 3, 40, 0), BackgroundColor = Color.FromArgb("#00A0E9"), GestureRecognizers = { TimeLen_Set_TapGesture } };
        stack_timeLen.Children.Add(new Label() { Text = "运行时长设置", VerticalTextAlignment = TextAlignment.Center, HeightRequest = 45, HorizontalTextAlignment = TextAlignment.Center, TextColor = Colors.White, FontSize = 14 });
        grid_base.AddWithSpan(stack_timeLen, 2, 0, 1, 4);
        stackLayout.Children.Add(grid_base);

        var Delete_Program_TapGesture = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
        Delete_Program_TapGesture.Tapped += Delete_Program_Tapped;
        stackLayout.Children.Add(new Frame()
        {
            HeightRequest = 50,
            MinimumHeightRequest = 50,
            Padding = new Thickness(0),
            HasShadow = true,
            VerticalOptions = LayoutOptions.EndAndExpand,
            BorderColor = Colors.LightGrey,
            BackgroundColor = Colors.White,
            GestureRecognizers = { Delete_Program_TapGesture },
            Content = new Label() { Text = "删除程序", FontSize = 15, TextColor = Colors.Red, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand }
        });

        this.Content = stackLayout;
    }
}
