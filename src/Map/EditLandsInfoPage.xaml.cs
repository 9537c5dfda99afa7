/*
 * Builds the land-editing page in code: a title bar with back and save, a Blazor map view, and a
 * form whose entries bind to model properties.
 */
using AgriIotMaui.Models;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Views;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Components.WebView.Maui;
using System;

namespace AgriIotMaui.Pages.Map;
public partial class EditLandsInfoPage : ContentPage
{
    public EditLandsInfoPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Even form rows, 55 high, hold fields; odd rows, 1 high, hold separator lines. Controls are
    /// then stored in fields for the page's handlers.
    /// </summary>
    private void InitializeComponent()
    {
        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });

        var haschildTemplate = new DataTemplate();
        var unhaschildTemplate = new DataTemplate();
        var groupDataTemplateSelector = new GroupDataTemplateSelector
        {
            HaschildTemplate = haschildTemplate,
            UnhaschildTemplate = unhaschildTemplate
        };

        var pageResources = new ResourceDictionary();
        pageResources.Add(labelStyle);
        pageResources.Add("haschildTemplate", haschildTemplate);
        pageResources.Add("unhaschildTemplate", unhaschildTemplate);
        pageResources.Add("groupDatalateSelector", groupDataTemplateSelector);

        NavigationPage.SetHasBackButton(this, false);
        Resources.Add(pageResources);
        Resources.Add("BasePopupTemplate", new DataTemplate());

        // Title bar: back button, caption and save button
        var titleGrid = new Grid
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

        var backGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
        };
        Grid.SetRow(backGrid, 0);
        Grid.SetColumn(backGrid, 0);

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
        backGrid.Children.Add(backButton);
        titleGrid.Children.Add(backGrid);

        var backFrame = new Frame
        {
            BackgroundColor = new Color(0f, 0f, 0f, 0f)
        };
        Grid.SetRow(backFrame, 0);
        Grid.SetColumn(backFrame, 0);
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Children.Add(backFrame);

        var titleLabel = new Label
        {
            Text = "编辑地块",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetRow(titleLabel, 0);
        Grid.SetColumn(titleLabel, 1);
        titleGrid.Children.Add(titleLabel);

        var saveButton = new Button
        {
            Text = "保存",
            FontSize = 14,
            WidthRequest = 60,
            HeightRequest = 36,
            TextColor = Color.FromArgb("#32AC38"),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(saveButton, 0);
        Grid.SetColumn(saveButton, 2);
        saveButton.Clicked += AddLandSave_Tapped;
        titleGrid.Children.Add(saveButton);

        NavigationPage.SetTitleView(this, titleGrid);

        // Page content
        var scrollView = new ScrollView
        {
            BackgroundColor = Color.FromArgb("#EDEDED")
        };
        var contentStack = new StackLayout();

        var blazorWebView = new BlazorWebView
        {
            HostPage = "wwwroot/landregion.html",
            HeightRequest = 230,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        var landRegionComponent = new RootComponent
        {
            ComponentType = typeof(LandRegion),
            Selector = "#app"
        };
        blazorWebView.RootComponents.Add(landRegionComponent);
        contentStack.Children.Add(blazorWebView);

        var formGrid = new Grid
        {
            Padding = new Thickness(10, 0, 10, 0),
            BackgroundColor = Colors.White,
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        for (int row = 0; row < 25; row++)
        {
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(row % 2 == 0 ? 55 : 1) });
        }
        formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
        formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        Label CreateCaption(string text, int row, int column)
        {
            var caption = new Label
            {
                Text = text,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(caption, row);
            Grid.SetColumn(caption, column);
            return caption;
        }

        Label CreatePickerLabel(int row, EventHandler<TappedEventArgs> tapped)
        {
            var pickerLabel = new Label
            {
                TextColor = Colors.Black,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(pickerLabel, row);
            Grid.SetColumn(pickerLabel, 1);
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            pickerLabel.GestureRecognizers.Add(tap);
            return pickerLabel;
        }

        ClearEntry CreateEntry(string path, int row)
        {
            var entry = new ClearEntry
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(entry, row);
            Grid.SetColumn(entry, 1);
            entry.SetBinding(Entry.TextProperty, path);
            return entry;
        }

        ClearEntry CreateHumidityEntry(string path, int column)
        {
            var entry = new ClearEntry
            {
                FontSize = 14,
                Placeholder = "",
                PlaceholderColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(entry, column);
            entry.SetBinding(Entry.TextProperty, path);
            return entry;
        }

        formGrid.Children.Add(CreateCaption("所属组织", 0, 0));
        var organizationLabel = CreatePickerLabel(0, dropdownControl_openPickerEvent);
        organizationLabel.Text = "请选择";
        Grid.SetColumnSpan(organizationLabel, 1);
        formGrid.Children.Add(organizationLabel);

        formGrid.Children.Add(CreateCaption("地块类型", 2, 0));
        var landTypeLabel = CreatePickerLabel(2, dropdownLandType_openPickerEvent);
        formGrid.Children.Add(landTypeLabel);

        formGrid.Children.Add(CreateCaption("地块颜色", 4, 0));
        var landColorLabel = CreatePickerLabel(4, dropdownLandColor_openPickerEvent);
        formGrid.Children.Add(landColorLabel);

        formGrid.Children.Add(CreateCaption("地块名称", 6, 0));
        var nameEntry = CreateEntry("Name", 6);
        nameEntry.MaxLength = 16;
        formGrid.Children.Add(nameEntry);

        formGrid.Children.Add(CreateCaption("土壤类型", 8, 0));
        var soilTypeEntry = CreateEntry("SoilType", 8);
        formGrid.Children.Add(soilTypeEntry);

        formGrid.Children.Add(CreateCaption("作物", 10, 0));
        var cropEntry = CreateEntry("Crop", 10);
        formGrid.Children.Add(cropEntry);

        formGrid.Children.Add(CreateCaption("品种", 12, 0));
        var varietyEntry = CreateEntry("Variety", 12);
        formGrid.Children.Add(varietyEntry);

        formGrid.Children.Add(CreateCaption("灌溉类型", 14, 0));
        var waterTypeEntry = CreateEntry("WaterType", 14);
        formGrid.Children.Add(waterTypeEntry);

        var humidityGrid = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = 0
        };
        Grid.SetRow(humidityGrid, 16);
        Grid.SetColumn(humidityGrid, 0);
        Grid.SetColumnSpan(humidityGrid, 2);
        for (int column = 0; column < 4; column++)
        {
            humidityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }
        humidityGrid.Children.Add(CreateCaption("凋萎系数(%)", 0, 0));
        var lowHumidityEntry = CreateHumidityEntry("LowHumi", 1);
        humidityGrid.Children.Add(lowHumidityEntry);
        humidityGrid.Children.Add(CreateCaption("田间持水量(%)", 0, 2));
        var highHumidityEntry = CreateHumidityEntry("HighHumi", 3);
        humidityGrid.Children.Add(highHumidityEntry);
        formGrid.Children.Add(humidityGrid);

        formGrid.Children.Add(CreateCaption("面积（亩）", 18, 0));
        var areaEntry = CreateEntry("Area", 18);
        formGrid.Children.Add(areaEntry);

        formGrid.Children.Add(CreateCaption("责任人", 20, 0));
        var liablerEntry = CreateEntry("Liabler", 20);
        formGrid.Children.Add(liablerEntry);

        formGrid.Children.Add(CreateCaption("去年产量", 22, 0));
        var lastYieldEntry = CreateEntry("LastYield", 22);
        formGrid.Children.Add(lastYieldEntry);

        formGrid.Children.Add(CreateCaption("序号", 24, 0));
        var orderNoEntry = CreateEntry("OrderNo", 24);
        formGrid.Children.Add(orderNoEntry);

        // Separator lines between the form rows
        for (int row = 1; row <= 23; row += 2)
        {
            var separator = new StackLayout
            {
                BackgroundColor = Color.FromArgb("#EAEBEB")
            };
            Grid.SetRow(separator, row);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            formGrid.Children.Add(separator);
        }

        contentStack.Children.Add(formGrid);
        scrollView.Content = contentStack;
        Content = scrollView;

        rootComponent = landRegionComponent;
        drapdownControl = organizationLabel;
        lbl_LandType = landTypeLabel;
        lbl_LandColor = landColorLabel;
        entry_name = nameEntry;
        entry_type = soilTypeEntry;
        entry_crop = cropEntry;
        entry_variety = varietyEntry;
        entry_water = waterTypeEntry;
        entry_downdamp = lowHumidityEntry;
        entry_updamp = highHumidityEntry;
        entry_area = areaEntry;
        entry_user = liablerEntry;
        entry_lastYield = lastYieldEntry;
        entry_orderno = orderNoEntry;
    }
}
