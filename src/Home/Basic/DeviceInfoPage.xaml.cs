/*
 * Builds the page in code: a title bar, a grouped three-column list whose cells a template
 * selector picks, and hidden overlays for number entry and enum choice.
 */
using AgriIotMaui.Views;
using Microsoft.Maui.Layouts;

namespace AgriIotMaui.Pages.Home.Basic;

public partial class DeviceInfoPage : ContentPage
{
    Label lbl_title;
    ActivityIndicator indicator;
    CollectionView lvw_devices;
    StackLayout bgStack;
    BoxView groupView;
    StackLayout pop_view;
    CustomEntry Entry_Number;
    Button Entry_Confirm;
    Button Entry_Cancel;
    StackLayout popenum_view;
    Label lbl_num_title;
    CollectionView lvw_enums;
    Button Enum_Cancel;

    /// <summary>
    /// Overlays are added after the list so they draw above it.
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);

        #region 标题栏
        var titleGrid = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(60)),
            }
        };

        var backGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        var btnBack = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
        };
        backGrid.Add(btnBack, 0, 0);
        titleGrid.Add(backGrid, 0, 0);

        var backFrame = new Frame { BackgroundColor = Colors.Transparent };
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Add(backFrame, 0, 0);

        lbl_title = new Label
        {
            Text = "",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
        };
        titleGrid.Add(lbl_title, 1, 0);

        var moreStack = new StackLayout();
        var moreTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        moreTap.Tapped += IbtnMore_Click;
        moreStack.GestureRecognizers.Add(moreTap);
        moreStack.Children.Add(new Image
        {
            Source = ImageSource.FromFile("more.png"),
            Scale = 0.7,
            Margin = new Thickness(0, 10, 0, 0),
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        });
        titleGrid.Add(moreStack, 2, 0);

        NavigationPage.SetTitleView(this, titleGrid);
        #endregion

        #region 资源
        Resources.Add(new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = 14d },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
            }
        });
        Resources.Add(new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent },
            }
        });

        var digitalReadTemplate = new DataTemplate(LoadDigitalReadTemplate);
        Resources.Add("digitalReadTemplate", digitalReadTemplate);
        var digtalWriteTemplate = new DataTemplate(LoadDigitalWriteTemplate);
        Resources.Add("digtalWriteTemplate", digtalWriteTemplate);
        var analogReadTemplate = new DataTemplate(LoadAnalogReadTemplate);
        Resources.Add("analogReadTemplate", analogReadTemplate);
        var analogWriteTemplate = new DataTemplate(LoadAnalogWriteTemplate);
        Resources.Add("analogWriteTemplate", analogWriteTemplate);
        var plcReadTemplate = new DataTemplate(LoadPlcReadTemplate);
        Resources.Add("PLCReadTemplate", plcReadTemplate);
        var weatherReadTemplate = new DataTemplate(LoadWeatherReadTemplate);
        Resources.Add("weatherReadTemplate", weatherReadTemplate);
        var analogReadTemplateHumidity = new DataTemplate(LoadHumidityReadTemplate);
        Resources.Add("analogReadTemplateHumidity", analogReadTemplateHumidity);
        var noStoreTemplate = new DataTemplate(LoadNoStoreTemplate);
        Resources.Add("noStoreTemplate", noStoreTemplate);
        var enumDataTemplate = new DataTemplate(LoadEnumDataTemplate);
        Resources.Add("enumDataTemplate", enumDataTemplate);
        var boolReadTemplate = new DataTemplate(LoadBoolReadTemplate);
        Resources.Add("boolReadTemplate", boolReadTemplate);

        var pointDataTemplateSelector = new PointDataTemplateSelector
        {
            DigitalReadTemplate = digitalReadTemplate,
            DigitalWriteTemplate = digtalWriteTemplate,
            AnalogReadTemplate = analogReadTemplate,
            LiuLuTemplate = analogReadTemplateHumidity,
            AnalogWriteTemplate = analogWriteTemplate,
            WeatherReadTemplate = weatherReadTemplate,
            PLCReadTemplate = plcReadTemplate,
            NoStoreTemplate = noStoreTemplate,
            BoolReadTemplate = boolReadTemplate,
            EnumDataTemplate = enumDataTemplate,
        };
        Resources.Add("pointDataTemplateSelector", pointDataTemplateSelector);
        #endregion

        var rootLayout = new AbsoluteLayout();

        #region 设备列表
        var listGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Star),
            },
            Margin = new Thickness(10, 0),
        };
        rootLayout.SetLayoutBounds(listGrid, new Rect(0, 0, 1, 1));
        rootLayout.SetLayoutFlags(listGrid, AbsoluteLayoutFlags.All);

        indicator = new ActivityIndicator
        {
            IsRunning = true,
            BackgroundColor = Colors.Transparent,
            Color = Color.FromArgb("#32AC38"),
        };
        listGrid.Add(indicator, 0, 0);

        lvw_devices = new CollectionView
        {
            IsGrouped = true,
            ItemTemplate = pointDataTemplateSelector,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.Single,
            GroupHeaderTemplate = new DataTemplate(LoadDeviceGroupHeaderTemplate),
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 3,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0,
            },
        };
        lvw_devices.SelectionChanged += Device_SelectionChanged;
        listGrid.Add(lvw_devices, 0, 0);
        Grid.SetRowSpan(lvw_devices, 2);
        rootLayout.Children.Add(listGrid);
        #endregion

        #region 背景遮罩
        bgStack = new StackLayout
        {
            IsVisible = false,
            BackgroundColor = Color.FromArgb("#AA000000"),
        };
        rootLayout.SetLayoutBounds(bgStack, new Rect(0, 0, 1, 1));
        rootLayout.SetLayoutFlags(bgStack, AbsoluteLayoutFlags.All);
        var backgroundTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backgroundTap.Tapped += SlBackground_Tapped;
        bgStack.GestureRecognizers.Add(backgroundTap);
        rootLayout.Children.Add(bgStack);

        groupView = new BoxView
        {
            IsVisible = false,
            Color = Colors.White,
            CornerRadius = new CornerRadius(10),
        };
        rootLayout.SetLayoutBounds(groupView, new Rect(0.5, 0.3, 0.8, 0.3));
        rootLayout.SetLayoutFlags(groupView, AbsoluteLayoutFlags.All);
        rootLayout.Children.Add(groupView);
        #endregion

        #region 数值输入框
        pop_view = new StackLayout
        {
            IsVisible = false,
            Padding = new Thickness(0, 10, 0, 10),
            BackgroundColor = Colors.White,
        };
        rootLayout.SetLayoutBounds(pop_view, new Rect(0.5, 0.3, 0.8, 0.3));
        rootLayout.SetLayoutFlags(pop_view, AbsoluteLayoutFlags.All);

        var inputGrid = new Grid
        {
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(48)),
            },
        };

        var lbl_input_title = new Label
        {
            Margin = new Thickness(0, 0, 0, 8),
            Text = "请输入数据",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.Start,
        };
        inputGrid.Add(lbl_input_title, 0, 0);

        Entry_Number = new CustomEntry
        {
            Margin = new Thickness(10, 0, 10, 0),
            HorizontalTextAlignment = TextAlignment.Center,
            PlaceholderColor = Color.FromArgb("#BABABA"),
            FontSize = 16,
        };
        inputGrid.Add(Entry_Number, 0, 1);

        var inputButtons = new StackLayout
        {
            Margin = new Thickness(10, 10, 10, 0),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
        };

        Entry_Confirm = new Button
        {
            WidthRequest = 80,
            Text = "确定",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White,
        };
        Entry_Confirm.Clicked += Button_Clicked;
        inputButtons.Children.Add(Entry_Confirm);

        Entry_Cancel = new Button
        {
            WidthRequest = 80,
            Margin = new Thickness(10, 0, 0, 0),
            Text = "取消",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White,
        };
        Entry_Cancel.Clicked += Button_Clicked;
        inputButtons.Children.Add(Entry_Cancel);

        inputGrid.Add(inputButtons, 0, 2);
        pop_view.Children.Add(inputGrid);
        rootLayout.Children.Add(pop_view);
        #endregion

        #region 枚举选择框
        popenum_view = new StackLayout
        {
            IsVisible = false,
            Padding = new Thickness(0, 10, 0, 10),
            BackgroundColor = Colors.White,
        };
        rootLayout.SetLayoutBounds(popenum_view, new Rect(0.5, 0.3, 0.8, 0.3));
        rootLayout.SetLayoutFlags(popenum_view, AbsoluteLayoutFlags.All);

        lbl_num_title = new Label
        {
            Margin = new Thickness(0, 0, 0, 8),
            Text = "",
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.End,
        };
        popenum_view.Children.Add(lbl_num_title);

        lvw_enums = new CollectionView
        {
            Margin = new Thickness(20, 0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 3,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 20,
            },
            ItemTemplate = new DataTemplate(LoadEnumItemTemplate),
        };
        popenum_view.Children.Add(lvw_enums);

        var enumButtons = new StackLayout
        {
            Margin = new Thickness(10, 10, 20, 0),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand,
        };
        Grid.SetRow(enumButtons, 2);

        Enum_Cancel = new Button
        {
            WidthRequest = 100,
            Margin = new Thickness(10, 0, 0, 0),
            Text = "取消",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White,
        };
        Enum_Cancel.Clicked += Button_Clicked;
        enumButtons.Children.Add(Enum_Cancel);

        popenum_view.Children.Add(enumButtons);
        rootLayout.Children.Add(popenum_view);
        #endregion

        Content = rootLayout;
    }
}
