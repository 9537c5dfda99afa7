/*
 * Builds the device list item template for the control page in C# code rather than XAML.
 * CreateStateFanKuiTemplate wraps CreateDeviceItemView in a DataTemplate, so every list item gets
 * its own fresh view tree. Every shown value comes from a binding to the item's binding context:
 * image, online colour, name, code, last date, power, signal and two control points. The views
 * keep no state of their own. Taps on the first point's switch are routed to the page's
 * State_Switch_Toggled handler, and a spinner bound to Switching1 covers the switch while a change
 * is pending.
 */
using System.Text.Json;
using System.Diagnostics;
using Newtonsoft.Json;
using Microsoft.Maui;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
    /// <summary>
    /// 設備項目樣板
    /// </summary>
    private DataTemplate CreateStateFanKuiTemplate()
    {
        // Passing the factory method instead of a built view lets the template call it once for
        // each realized item, since one view tree cannot be shared between several items.
        return new DataTemplate(CreateDeviceItemView);
    }

    /// <summary>
    /// Lays out one item as a grid with five rows and three columns. The row heights are 30, 25,
    /// 25, 50 and 11, which makes 141 units plus the 10 top margin. The columns are a fixed 60 for
    /// the image, a star column for text, and an Auto column sized by the last update date.
    /// </summary>
    private object CreateDeviceItemView()
    {
        // One colour is shared by the switch's OnColor and the activity indicator, so the spinner
        // matches a switched-on switch.
        var switchColor = Color.FromRgb(50, 172, 56);
        var dividerColor = Color.FromRgb(234, 235, 235);

        var root = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(30)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(11))
            },
            Margin = new Thickness(0, 10, 0, 0),
            Padding = new Thickness(10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        // 設備圖片與上線狀態
        var imageGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        Grid.SetRow(imageGrid, 0);
        Grid.SetColumn(imageGrid, 0);
        // Spanning rows 0 to 2 gives the image an area 80 high (30 + 25 + 25) and 60 wide, so the
        // name, code and status rows sit to its right.
        Grid.SetRowSpan(imageGrid, 3);

        var devImage = new Image
        {
            Scale = 1,
            Aspect = Aspect.AspectFit
        };
        devImage.SetBinding(Image.SourceProperty, "DevImage");
        imageGrid.Children.Add(devImage);

        // A 10 by 10 box with corner radius 5 draws as a circle in the image's top-right corner,
        // and the item's IsOnlineColor decides its colour.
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
        root.Children.Add(imageGrid);

        // 設備名稱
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
        // The name spans columns 1 and 2, so a long name can also use the date column's width.
        // TailTruncation with MaxLines 1 keeps it inside the 30-high row.
        Grid.SetColumnSpan(nameLabel, 2);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        root.Children.Add(nameLabel);

        // 設備代碼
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
        // The code stays in column 1 because row 1, column 2 holds the date. Column 2 is Auto, so
        // a longer date string narrows the space left for the code.
        Grid.SetRow(comCodeLabel, 1);
        Grid.SetColumn(comCodeLabel, 1);
        comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
        root.Children.Add(comCodeLabel);

        // 最後更新時間
        var lastDateLabel = new Label
        {
            FontSize = 13,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(lastDateLabel, 1);
        Grid.SetColumn(lastDateLabel, 2);
        lastDateLabel.SetBinding(Label.TextProperty, "LastDate");
        root.Children.Add(lastDateLabel);

        // 電量與訊號
        var statusGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 10,
            Margin = new Thickness(5, 0, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(22)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(17)),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(statusGrid, 2);
        Grid.SetColumn(statusGrid, 1);

        var powerImage = new Image
        {
            Scale = 1,
            Aspect = Aspect.AspectFit
        };
        Grid.SetColumn(powerImage, 0);
        powerImage.SetBinding(Image.SourceProperty, "PowerImage");
        statusGrid.Children.Add(powerImage);

        var powerLabel = new Label
        {
            FontSize = 13,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(powerLabel, 1);
        powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
        statusGrid.Children.Add(powerLabel);

        var signalImage = new Image
        {
            Scale = 1,
            Aspect = Aspect.AspectFit
        };
        Grid.SetColumn(signalImage, 2);
        signalImage.SetBinding(Image.SourceProperty, "SignalImage");
        statusGrid.Children.Add(signalImage);

        var signalLabel = new Label
        {
            FontSize = 13,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };
        Grid.SetColumn(signalLabel, 3);
        signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
        statusGrid.Children.Add(signalLabel);
        root.Children.Add(statusGrid);

        // 控制點
        var pointGrid = new Grid
        {
            ColumnSpacing = 10,
            Margin = new Thickness(10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(1)),
                new ColumnDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(pointGrid, 3);
        Grid.SetColumnSpan(pointGrid, 3);

        var switchPointGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(20))
            }
        };
        Grid.SetColumn(switchPointGrid, 0);

        var switchGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        Grid.SetRow(switchGrid, 0);
        Grid.SetColumn(switchGrid, 0);
        // IsEnabled is bound on the container rather than on the switch, so IsSwitch turns the
        // whole cell on or off, including the tap frame laid over the switch.
        switchGrid.SetBinding(VisualElement.IsEnabledProperty, "IsSwitch");

        var stateSwitch = new Microsoft.Maui.Controls.Switch
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
            ThumbColor = Color.FromRgb(176, 196, 222),
            OnColor = switchColor,
            Scale = 1.4
        };
        Grid.SetColumn(stateSwitch, 0);
        // The switch only shows BooleanValue. The transparent frame added after it in the same
        // cell is drawn on top and receives the user's taps.
        stateSwitch.SetBinding(Microsoft.Maui.Controls.Switch.IsToggledProperty, "BooleanValue");
        switchGrid.Children.Add(stateSwitch);

        // 以透明框攔截點擊切換
        var tapFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            BackgroundColor = Colors.Transparent
        };
        // The frame shares column 0 with the switch, and because it is added later it sits above
        // the switch in drawing order.
        Grid.SetColumn(tapFrame, 0);
        var tapGesture = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // Every item view attaches the same page handler, so the handler must tell items apart
        // from what the event passes it, not from captured state.
        tapGesture.Tapped += State_Switch_Toggled;
        tapFrame.GestureRecognizers.Add(tapGesture);
        switchGrid.Children.Add(tapFrame);

        var switchingIndicator = new ActivityIndicator
        {
            Color = switchColor,
            Scale = 1.5,
            BackgroundColor = Colors.Transparent
        };
        Grid.SetColumn(switchingIndicator, 0);
        // Visibility and running state use the same Switching1 value, so the spinner only shows
        // while it is animating. It is added last, so it draws over both the switch and the frame.
        switchingIndicator.SetBinding(VisualElement.IsVisibleProperty, "Switching1");
        switchingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching1");
        switchGrid.Children.Add(switchingIndicator);
        switchPointGrid.Children.Add(switchGrid);

        var pointNameLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black
        };
        Grid.SetRow(pointNameLabel, 0);
        // The point name goes in the Auto column to the right of the switch, with the switch
        // taking the remaining star width.
        Grid.SetColumn(pointNameLabel, 1);
        pointNameLabel.SetBinding(Label.TextProperty, "PointName");
        switchPointGrid.Children.Add(pointNameLabel);

        var updateTimeLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 12,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(updateTimeLabel, 1);
        Grid.SetColumn(updateTimeLabel, 0);
        // The update time spans both columns of the 20-high bottom row and is aligned to the end.
        // The second point's time is aligned to the start, so both times sit next to the centre
        // divider.
        Grid.SetColumnSpan(updateTimeLabel, 2);
        updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
        switchPointGrid.Children.Add(updateTimeLabel);
        pointGrid.Children.Add(switchPointGrid);

        var secondPointGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(20))
            }
        };
        // The second point mirrors the first: its name is in the Auto left column and a 40-wide
        // image is right-aligned in the star column. It shows Image2 and has no switch or tap
        // handler.
        Grid.SetColumn(secondPointGrid, 2);

        var secondPointImage = new Image
        {
            Aspect = Aspect.AspectFit,
            Scale = 1,
            WidthRequest = 40,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(secondPointImage, 0);
        Grid.SetColumn(secondPointImage, 1);
        secondPointImage.SetBinding(Image.SourceProperty, "Image2");
        secondPointGrid.Children.Add(secondPointImage);

        var secondPointNameLabel = new Label
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black
        };
        Grid.SetRow(secondPointNameLabel, 0);
        Grid.SetColumn(secondPointNameLabel, 0);
        secondPointNameLabel.SetBinding(Label.TextProperty, "PointName2");
        secondPointGrid.Children.Add(secondPointNameLabel);

        var secondUpdateTimeLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 12,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(secondUpdateTimeLabel, 1);
        Grid.SetColumn(secondUpdateTimeLabel, 0);
        Grid.SetColumnSpan(secondUpdateTimeLabel, 2);
        secondUpdateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime2");
        secondPointGrid.Children.Add(secondUpdateTimeLabel);
        pointGrid.Children.Add(secondPointGrid);

        // A Label with only a background colour serves as the 1-wide vertical line. The margin of
        // -5 at the top and 5 at the bottom moves it up 5 units inside the 50-high row.
        var pointDivider = new Label
        {
            BackgroundColor = dividerColor,
            Margin = new Thickness(0, -5, 0, 5)
        };
        Grid.SetColumn(pointDivider, 1);
        pointGrid.Children.Add(pointDivider);
        root.Children.Add(pointGrid);

        // 項目分隔線
        var itemDivider = new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            BackgroundColor = dividerColor
        };
        // Row 4 is 11 high and the 10 top margin leaves a 1-high coloured strip. Spanning all
        // three columns, this strip becomes the line between two list items.
        Grid.SetRow(itemDivider, 4);
        Grid.SetColumnSpan(itemDivider, 3);
        root.Children.Add(itemDivider);

        // The root grid is the item view. The list sets its binding context, which every binding
        // above resolves against.
        return root;
    }
}
