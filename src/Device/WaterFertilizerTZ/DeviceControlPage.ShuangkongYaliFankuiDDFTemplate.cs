using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ {
    
    
    /// <summary>
    /// DeviceControlPage
    /// </summary>
    public partial class DeviceControlPage : global::Microsoft.Maui.Controls.ContentPage {
        /// <summary>
        /// This builds a new element tree on every call, with the device header above two control
        /// points side by side. The three colours are also created per call.
        /// </summary>
        private object LoadShuangkongyalifankuiDDFTemplate() {
            var switchThumbColor = Color.FromArgb("#B0C4DE");
            var switchOnColor = Color.FromArgb("#32AC38");
            var dividerColor = Color.FromArgb("#EAEBEB");

            // The item is fixed at 180 high. Rows 0, 1, 2 and 4 take 30 + 25 + 25 + 11 = 91, so
            // the star row that holds the control points gets 180 − 91 = 89.
            var root = new Grid {
                RowDefinitions = {
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(25)),
                    new RowDefinition(new GridLength(25)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(11))
                },
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                HeightRequest = 180,
                ColumnDefinitions = {
                    new ColumnDefinition(new GridLength(60)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 10,
                RowSpacing = 0
            };

            var imageGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            Grid.SetRow(imageGrid, 0);
            Grid.SetColumn(imageGrid, 0);
            // The image area spans rows 0 to 2, so it is 60 by 30 + 25 + 25 = 80.
            Grid.SetRowSpan(imageGrid, 3);
            var devImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            devImage.SetBinding(Image.SourceProperty, "DevImage");
            imageGrid.Children.Add(devImage);
            // A 10 by 10 box with corner radius 5 draws as a round dot, pinned over the picture at
            // the top right.
            var onlineBox = new BoxView {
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

            var nameLabel = new Label {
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
            // Row 0 has nothing in column 2, so the name can also use the Auto width that LastDate
            // claims in row 1.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            root.Children.Add(nameLabel);

            var comCodeLabel = new Label {
                FontSize = 14,
                Margin = new Thickness(5, 0, 0, 0),
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(comCodeLabel, 1);
            // This stays in column 1 only, because LastDate takes column 2 of the same row.
            Grid.SetColumn(comCodeLabel, 1);
            comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
            root.Children.Add(comCodeLabel);

            var lastDateLabel = new Label {
                FontSize = 13,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lastDateLabel, 1);
            Grid.SetColumn(lastDateLabel, 2);
            lastDateLabel.SetBinding(Label.TextProperty, "LastDate");
            root.Children.Add(lastDateLabel);

            // The icon columns are fixed at 22 and 17. The title columns are Auto and take only
            // their text width.
            var statusGrid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = {
                    new ColumnDefinition(new GridLength(22)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(17)),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            Grid.SetRow(statusGrid, 2);
            Grid.SetColumn(statusGrid, 1);
            var powerImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            statusGrid.Children.Add(powerImage);
            var powerLabel = new Label {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(powerLabel, 1);
            powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
            statusGrid.Children.Add(powerLabel);
            var signalImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            statusGrid.Children.Add(signalImage);
            var signalLabel = new Label {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(signalLabel, 3);
            signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
            statusGrid.Children.Add(signalLabel);
            root.Children.Add(statusGrid);

            // Both halves are star columns and split what is left after the root padding, this
            // margin, the 1-wide divider and two spacings. On a 400-wide item that is (400 − 20 −
            // 20 − 1 − 20) / 2 = 169.5 each.
            var pointsGrid = new Grid {
                ColumnSpacing = 10,
                Margin = new Thickness(10, 0),
                ColumnDefinitions = {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(1)),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            Grid.SetRow(pointsGrid, 3);
            // The column defaults to 0, and a span of 3 runs the control points under the picture
            // column too.
            Grid.SetColumnSpan(pointsGrid, 3);

            // With 30 and 20 fixed, the star row that holds the switch gets 89 − 50 = 39.
            var leftGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions = {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(20))
                }
            };
            Grid.SetColumn(leftGrid, 0);

            var switchGrid = new Grid {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetRow(switchGrid, 0);
            Grid.SetColumn(switchGrid, 0);
            // While IsSwitch is false the whole cell is disabled, including the tap frame, so its
            // gesture cannot fire.
            switchGrid.SetBinding(VisualElement.IsEnabledProperty, "IsSwitch");
            // Scale 1.4 enlarges only the drawing. Layout still reserves the unscaled size, so the
            // switch spills past its cell.
            var valveSwitch = new Switch {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                ThumbColor = switchThumbColor,
                OnColor = switchOnColor,
                Scale = 1.4
            };
            Grid.SetColumn(valveSwitch, 0);
            valveSwitch.SetBinding(Switch.IsToggledProperty, "BooleanValue");
            switchGrid.Children.Add(valveSwitch);
            var tapFrame = new Frame {
                BorderColor = Colors.Transparent,
                BackgroundColor = Colors.Transparent
            };
            Grid.SetColumn(tapFrame, 0);
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += ShuangKongYaliFankuiDDFSwitch_Toggled;
            tapFrame.GestureRecognizers.Add(tap);
            // The frame comes after the switch in the same cell, so it is drawn on top and takes
            // the taps. The switch only reflects BooleanValue, and the tap goes to
            // ShuangKongYaliFankuiDDFSwitch_Toggled. Swapping the order would let the switch flip
            // itself.
            switchGrid.Children.Add(tapFrame);
            var indicator = new ActivityIndicator {
                Color = switchOnColor,
                Scale = 1.5,
                BackgroundColor = Colors.Transparent
            };
            Grid.SetColumn(indicator, 0);
            indicator.SetBinding(VisualElement.IsVisibleProperty, "Switching1");
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching1");
            // This is added last, so while Switching1 is true it covers both the switch and the
            // tap frame. IsVisible and IsRunning share the flag, so a hidden indicator never keeps
            // spinning.
            switchGrid.Children.Add(indicator);
            leftGrid.Children.Add(switchGrid);

            var pointNameLabel = new Label {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Colors.Black
            };
            Grid.SetRow(pointNameLabel, 0);
            Grid.SetColumn(pointNameLabel, 1);
            pointNameLabel.SetBinding(Label.TextProperty, "PointName");
            leftGrid.Children.Add(pointNameLabel);

            var valueLabel = new Label {
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(valueLabel, 1);
            Grid.SetColumn(valueLabel, 0);
            var valueSpan = new Span();
            valueSpan.SetBinding(Span.TextProperty, "Value2");
            var unitSpan = new Span();
            unitSpan.SetBinding(Span.TextProperty, "Unit2");
            // The value and unit spans render back to back with no separator, so a value "12" and
            // a unit "x" read as "12x".
            valueLabel.FormattedText = new FormattedString { Spans = { valueSpan, unitSpan } };
            leftGrid.Children.Add(valueLabel);

            var pointName2Label = new Label {
                FontSize = 14,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(pointName2Label, 1);
            Grid.SetColumn(pointName2Label, 1);
            pointName2Label.SetBinding(Label.TextProperty, "PointName2");
            leftGrid.Children.Add(pointName2Label);

            var updateTimeLabel = new Label {
                TextColor = Colors.Black,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(updateTimeLabel, 2);
            Grid.SetColumn(updateTimeLabel, 0);
            // The time spans both columns of the 20-high bottom row, so it can right-align across
            // the whole half.
            Grid.SetColumnSpan(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            leftGrid.Children.Add(updateTimeLabel);
            pointsGrid.Children.Add(leftGrid);

            var rightGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions = {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(20))
                }
            };
            Grid.SetColumn(rightGrid, 2);

            var switchGridTwo = new Grid {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star) },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetRow(switchGridTwo, 0);
            Grid.SetColumn(switchGridTwo, 1);
            // This gates the right point in the same way, driven by IsSwitch3 instead of IsSwitch.
            switchGridTwo.SetBinding(VisualElement.IsEnabledProperty, "IsSwitch3");
            // End alignment mirrors the left switch's start alignment, so the two switches sit at
            // the outer edges of the item.
            var valveSwitchTwo = new Switch {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                ThumbColor = switchThumbColor,
                OnColor = switchOnColor,
                Scale = 1.4
            };
            Grid.SetColumn(valveSwitchTwo, 0);
            valveSwitchTwo.SetBinding(Switch.IsToggledProperty, "BooleanValue3");
            switchGridTwo.Children.Add(valveSwitchTwo);
            var tapFrameTwo = new Frame {
                BorderColor = Colors.Transparent,
                BackgroundColor = Colors.Transparent
            };
            Grid.SetColumn(tapFrameTwo, 0);
            var tapTwo = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapTwo.Tapped += ShuangKongYaliFankuiDDFSwitchTwo_Toggled;
            tapFrameTwo.GestureRecognizers.Add(tapTwo);
            // The ordering rule is the same as for the left point: the frame must stay after
            // valveSwitchTwo. Taps go to ShuangKongYaliFankuiDDFSwitchTwo_Toggled.
            switchGridTwo.Children.Add(tapFrameTwo);
            var indicatorTwo = new ActivityIndicator {
                Color = switchOnColor,
                Scale = 1.5,
                BackgroundColor = Colors.Transparent
            };
            Grid.SetColumn(indicatorTwo, 0);
            indicatorTwo.SetBinding(VisualElement.IsVisibleProperty, "Switching3");
            indicatorTwo.SetBinding(ActivityIndicator.IsRunningProperty, "Switching3");
            // This covers the right switch while Switching3 is true, independently of Switching1.
            switchGridTwo.Children.Add(indicatorTwo);
            rightGrid.Children.Add(switchGridTwo);

            var pointName3Label = new Label {
                BackgroundColor = Colors.Orange,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Colors.Black
            };
            Grid.SetRow(pointName3Label, 0);
            Grid.SetColumn(pointName3Label, 0);
            pointName3Label.SetBinding(Label.TextProperty, "PointName3");
            rightGrid.Children.Add(pointName3Label);

            var pointName4Label = new Label {
                FontSize = 14,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(pointName4Label, 1);
            Grid.SetColumn(pointName4Label, 0);
            pointName4Label.SetBinding(Label.TextProperty, "PointName4");
            rightGrid.Children.Add(pointName4Label);

            var value4Label = new Label {
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(value4Label, 1);
            Grid.SetColumn(value4Label, 1);
            var value4Span = new Span();
            value4Span.SetBinding(Span.TextProperty, "Value4");
            var unit4Span = new Span();
            unit4Span.SetBinding(Span.TextProperty, "Unit4");
            value4Label.FormattedText = new FormattedString { Spans = { value4Span, unit4Span } };
            rightGrid.Children.Add(value4Label);

            var updateTime3Label = new Label {
                BackgroundColor = Colors.Blue,
                TextColor = Colors.Black,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(updateTime3Label, 2);
            Grid.SetColumn(updateTime3Label, 0);
            // The time spans both columns here as well, but is aligned to the start instead.
            Grid.SetColumnSpan(updateTime3Label, 2);
            updateTime3Label.SetBinding(Label.TextProperty, "UpdateTime3");
            rightGrid.Children.Add(updateTime3Label);
            pointsGrid.Children.Add(rightGrid);

            // A label with only a background fills the 1-wide middle column as a vertical line.
            // Top −5 and bottom 5 keep its height but lift it 5 above the cell.
            var divider = new Label {
                BackgroundColor = dividerColor,
                Margin = new Thickness(0, -5, 0, 5)
            };
            Grid.SetColumn(divider, 1);
            pointsGrid.Children.Add(divider);
            root.Children.Add(pointsGrid);

            var footer = new StackLayout {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = dividerColor
            };
            Grid.SetRow(footer, 4);
            Grid.SetColumnSpan(footer, 3);
            root.Children.Add(footer);

            return root;
        }
    }
}
