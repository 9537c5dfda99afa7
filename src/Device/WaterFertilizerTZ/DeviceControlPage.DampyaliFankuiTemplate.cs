/*
 * Builds a device-control page whose constructor starts a data-collection loop and an unawaited
 * land load, and supplies the item template used to draw each device row. LoadDataTemplate returns
 * a DataTemplate whose factory builds a fresh row layout for every item view, binding labels,
 * images, a status dot, a switch and a busy indicator to properties of the row's binding context.
 * Taps on the switch area go through a transparent overlay to DampyaliFankuiSwitch_Toggled, while
 * Switching1 shows a spinner and IsSwitch enables or disables the whole switch area.
 */
using AgriIotMaui.Helpers.Extensions;
using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;
using Microsoft.Maui.Controls;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{


    public DeviceControlPage()
    {
        // InitializeComponent runs before the two calls below so that the XAML-declared elements
        // exist before anything else on the page starts.
        InitializeComponent();

        // Called without awaiting anything, before the land load starts.
        DataCollectionLooper();
        // The task is discarded, so the constructor returns and the page can appear before
        // the lands finish loading.
        _ = LoadLands();
    }
    /// <summary>
    /// The factory lambda runs once for each item view the list creates, so every row gets its own
    /// controls and its own tap recognizer. All bindings resolve against that row's BindingContext.
    /// Most property names come from nameof(Equipment.…), but "DevImage" and "IsOnlineColor" are
    /// plain strings, so renaming those properties will not produce a compile error.
    /// </summary>
    private DataTemplate LoadDataTemplate()
    {
        return new DataTemplate(() =>
        {
            // A new recognizer is made per row. The Tapped sender is the Frame it is attached to,
            // and that Frame inherits the row's binding context, which is how the handler can tell
            // which item was tapped.
            TapGestureRecognizer switchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            switchTap.Tapped += DampyaliFankuiSwitch_Toggled;

            // Four rows of 30, 25, 25 and 11 units and three columns: a fixed 60-wide column for
            // the device image, a star column for text, and an auto column sized to the switch.
            // The last row holds only the separator strip spanning all three columns.
            Grid grid = new Grid
            {
                RowDefinitions = {
                    new RowDefinition(30),
                    new RowDefinition(25),
                    new RowDefinition(25),
                    new RowDefinition(11),
                },
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                ColumnDefinitions = {
                    new ColumnDefinition(60) ,
                    new ColumnDefinition() ,
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 10,
                RowSpacing = 0,
                Children =
                {
                    new Grid
                    {
                        // The image and the status dot share one cell. The BoxView is added after
                        // the image, so it draws over the image's top-right corner as a 10×10 dot
                        // colored by IsOnlineColor.
                        Children =
                        {
                             new Image { Scale = 1, Aspect = Aspect.AspectFit, }.Bind(Image.SourceProperty, "DevImage"),
                             new BoxView
                             {
                                 Margin = new Thickness(0,5,0,0),CornerRadius = 5,
                                 WidthRequest = 10, HeightRequest = 10,
                                 HorizontalOptions = LayoutOptions.EndAndExpand , VerticalOptions = LayoutOptions.Start
                             }.Bind(BoxView.ColorProperty, "IsOnlineColor")
                        },
                        RowSpacing = 0d, ColumnSpacing = 0d
                    }.RowSpan(3),
                    new Label
                    {
                        LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1, FontSize = 14,
                        TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(5,0,0,0)
                    }.Bind(Label.TextProperty, nameof(Equipment.Name)).Row(0).Column(1).ColumnSpan(2),
                    new Label
                    {
                        LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1, FontSize = 14,
                        TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(5,0,0,0)
                    }.Bind(Label.TextProperty, nameof(Equipment.ComCode)).Row(1).Column(1),
                    new Label
                    {
                        FontSize = 14, FontAttributes = FontAttributes.Bold,
                        HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center,
                        TextColor = new Color(50,172,56,255)
                    }.Bind(Label.TextProperty, nameof(Equipment.FullValue2)).Row(1).Column(1),
                    new Label
                    {
                         FontSize = 13,
                        TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center
                    }.Bind(Label.TextProperty, nameof(Equipment.UpdateTime)).Row(2).Column(2),
                    new Grid
                    {
                        ColumnDefinitions =
                        {
                                new ColumnDefinition(22),
                                new ColumnDefinition(GridLength.Auto),
                                new ColumnDefinition(17),
                                new ColumnDefinition(GridLength.Auto)
                        },
                        Children =
                        {
                            new Image
                            {
                                // Fixed widths of 22 and 17 keep the power and signal icons
                                // aligned across rows, while the auto columns size themselves to
                                // their title text.
                                Scale = 1, Aspect = Aspect.AspectFit
                            }.Bind(Image.SourceProperty, nameof(Equipment.PowerImage)).Column(0),
                            new Label
                            {
                                FontSize = 13, TextColor = Colors.Black,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center
                            }.Bind(Label.TextProperty, nameof(Equipment.PowerTitle)).Column(1),
                            new Image
                            {
                                Scale = 1, Aspect = Aspect.AspectFit
                            }.Bind(Image.SourceProperty, nameof(Equipment.SignalImage)).Column(2),
                            new Label
                            {
                                FontSize = 13, TextColor = Colors.Black,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Start
                            }.Bind(Label.TextProperty, nameof(Equipment.SignalTitle)).Column(3)
                        },
                        RowSpacing = 0d, ColumnSpacing = 10,
                        Margin = new Thickness(5,0,0,0),
                    }.Row(2).Column(1),
                    new Grid
                    {
                        ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
                        Children =
                        {
                            new Switch
                            {
                                // The Switch only displays BooleanValue. The transparent Frame
                                // added after it in the same cell is layered above it and carries
                                // the tap recognizer, so touches there reach the tap handler
                                // instead of flipping the switch directly. The Android scale of
                                // 1.4 enlarges the control on that platform only.
                                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center,
                                ThumbColor = new Color(176,196,222,255),
                                OnColor = new Color(50,172,56,255),
                                Scale = Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android ? 1.4 : 1
                            }.Bind(Switch.IsToggledProperty, nameof(Equipment.BooleanValue))
                             .Column(0),
                            new Frame
                            {
                                BorderColor = new Color(0f,0f,0f,0f),
                                BackgroundColor = new Color(0f,0f,0f,0f),
                                GestureRecognizers = { switchTap }
                            }.Column(0),
                             new ActivityIndicator
                             {
                                 Color = new Color(50,172,56,255),
                                 BackgroundColor = new Color(0f,0f,0f,0f) ,
                                 Scale = Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI ? 2.0 : 1.5
                             }.Column(0).Bind(ActivityIndicator.IsVisibleProperty, nameof(Equipment.Switching1)
                             ).Bind(ActivityIndicator.IsRunningProperty, nameof(Equipment.Switching1)),
                        },
                        RowSpacing = 0, ColumnSpacing = 0
                    }.Row(0).Column(2).RowSpan(2)
                    .Bind(IsEnabledProperty, nameof(Equipment.IsSwitch)),
                    new StackLayout
                    {
                        Margin = new Thickness(0,10,0,0),
                        BackgroundColor = new Color(234,235,235,255),
                    }.Row(3).ColumnSpan(3),
                }
            };

            // The outer grid is the root of each templated row. Because the switch container's
            // IsEnabled is bound to IsSwitch, a false value disables the switch, its tap overlay
            // and the busy indicator together.
            return grid;
        });
    }

}
