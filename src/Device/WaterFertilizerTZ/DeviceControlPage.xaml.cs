/*
 * Builds the page in code: a title bar with a back tap, a device-type strip above, and a device
 * list whose item layout a selector picks.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

/// <summary>
/// 施肥机设备控制界面
/// </summary>
public partial class DeviceControlPage : ContentPage
{
    #region 界面布局

    Label lblTitle;
    CollectionView type_lands;
    CollectionView lvw_devices;

    /// <summary>
    /// The two list fields stay null until this runs, since it creates them and hooks their
    /// selection handlers.
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);

        // 标题栏
        var backButton = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(backButton, 0);

        var backGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        Grid.SetRow(backGrid, 0);
        Grid.SetColumn(backGrid, 0);
        backGrid.Children.Add(backButton);

        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;

        var backFrame = new Frame { BackgroundColor = new Color(0f, 0f, 0f, 0f) };
        Grid.SetRow(backFrame, 0);
        Grid.SetColumn(backFrame, 0);
        backFrame.GestureRecognizers.Add(backTap);

        lblTitle = new Label
        {
            Text = "设备管理",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(lblTitle, 0);
        Grid.SetColumn(lblTitle, 1);

        var titleView = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(60))
            }
        };
        titleView.Children.Add(backGrid);
        titleView.Children.Add(backFrame);
        titleView.Children.Add(lblTitle);
        NavigationPage.SetTitleView(this, titleView);

        // 样式
        Resources.Add(new Style(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = 14d } }
        });

        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(new VisualState { Name = "Normal" });
        var selectedState = new VisualState { Name = "Selected" };
        selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
        commonStates.States.Add(selectedState);
        var stateGroups = new VisualStateGroupList { commonStates };
        Resources.Add(new Style(typeof(Grid))
        {
            Setters = { new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = stateGroups } }
        });

        // 设备模板
        var diancifaTemplate = new DataTemplate(LoadDiancifaTemplate);
        Resources.Add("diancifaTemplate", diancifaTemplate);
        var shuangkongDDF = new DataTemplate(LoadShuangkongDDFTemplate);
        Resources.Add("shuangkongDDF", shuangkongDDF);
        var shuangkongDCF = new DataTemplate(LoadShuangkongDCFTemplate);
        Resources.Add("shuangkongDCF", shuangkongDCF);
        var wuxianDDF = new DataTemplate(LoadWuxianDDFTemplate);
        Resources.Add("wuxianDDF", wuxianDDF);
        var shuibiaoCGQ = new DataTemplate(LoadShuibiaoCGQTemplate);
        Resources.Add("shuibiaoCGQ", shuibiaoCGQ);
        var normalDevice = new DataTemplate(LoadNormalDeviceTemplate);
        Resources.Add("normalDevice", normalDevice);
        var cjTypeCGL = new DataTemplate(LoadCjTypeCGLTemplate);
        Resources.Add("cjTypeCGL", cjTypeCGL);
        var rainFallTemplate = new DataTemplate(LoadRainFallTemplate);
        Resources.Add("rainFallTemplate", rainFallTemplate);
        var dampyaliFankuiTemplate = new DataTemplate(LoadDampyaliFankuiTemplate);
        Resources.Add("dampyaliFankuiTemplate", dampyaliFankuiTemplate);
        var soilNPKTempDampSoilTemplate = new DataTemplate(LoadSoilNPKTempDampSoilTemplate);
        Resources.Add("soilNPKTempDampSoilTemplate", soilNPKTempDampSoilTemplate);
        var fourTempDampTemplate = new DataTemplate(LoadFourTempDampTemplate);
        Resources.Add("fourTempDampTemplate", fourTempDampTemplate);
        var sixTempDampTemplate = new DataTemplate(LoadSixTempDampTemplate);
        Resources.Add("sixTempDampTemplate", sixTempDampTemplate);
        var shuanglufankuiDataTemplate = new DataTemplate(LoadShuanglufankuiTemplate);
        Resources.Add("shuanglufankuiDataTemplate", shuanglufankuiDataTemplate);
        var statefankuiDataTemplate = new DataTemplate(LoadStatefankuiTemplate);
        Resources.Add("statefankuiDataTemplate", statefankuiDataTemplate);
        var yalifankuiDDFDataTemplate = new DataTemplate(LoadYalifankuiDDFTemplate);
        Resources.Add("yalifankuiDDFDataTemplate", yalifankuiDDFDataTemplate);
        var shuangkongyalifankuiDDFDataTemplate = new DataTemplate(LoadShuangkongyalifankuiDDFTemplate);
        Resources.Add("shuangkongyalifankuiDDFDataTemplate", shuangkongyalifankuiDDFDataTemplate);

        var deviceTemplateSelector = new DeviceControlDataTemplateSelector
        {
            DiancifaDataTemplate = diancifaTemplate,
            ShuangKongDDFDataTemplate = shuangkongDDF,
            ShuangKongDCDataTemplate = shuangkongDCF,
            WuXianDDFDataTemplate = wuxianDDF,
            ShuiBiaoCGQDataTemplate = shuibiaoCGQ,
            NormalDataTemplate = normalDevice,
            DampYePHYaliDataTemplate = cjTypeCGL,
            RainFallDataTemplate = rainFallTemplate,
            DampYaliFankuiDataTemplate = dampyaliFankuiTemplate,
            SoilNPKTempDampSoilDataTemplate = soilNPKTempDampSoilTemplate,
            FourTempDampDataTemplate = fourTempDampTemplate,
            SixTempDampDataTemplate = sixTempDampTemplate,
            ShuangKongFanKuiDataTemplate = shuanglufankuiDataTemplate,
            StateFanKuiDataTemplate = statefankuiDataTemplate,
            YaliFankuiDDFDataTemplate = yalifankuiDDFDataTemplate,
            ShuangKongYaliFankuiDDFDataTemplate = shuangkongyalifankuiDDFDataTemplate
        };
        Resources.Add("deviceDatalateSelector", deviceTemplateSelector);

        // 设备类型
        type_lands = new CollectionView
        {
            Margin = new Thickness(10, 10, 10, 0),
            ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
            HeightRequest = 45,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.Single,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                Span = 1,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 10
            },
            ItemTemplate = new DataTemplate(LoadDeviceTypeItemTemplate)
        };
        Grid.SetRow(type_lands, 0);
        type_lands.SelectionChanged += Device_type_SelectionChanged;

        // 设备列表
        lvw_devices = new CollectionView
        {
            IsGrouped = false,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = deviceTemplateSelector,
            SelectionMode = SelectionMode.Single,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 1,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            }
        };
        Grid.SetRow(lvw_devices, 1);
        lvw_devices.SelectionChanged += LvwPoints_ItemSelected;

        var mainGrid = new Grid
        {
            Margin = new Thickness(0),
            RowSpacing = 10,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(45)),
                new RowDefinition(GridLength.Star)
            }
        };
        mainGrid.Children.Add(type_lands);
        mainGrid.Children.Add(lvw_devices);

        Content = mainGrid;
    }

    #endregion 界面布局
}
