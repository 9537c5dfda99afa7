/*
 * Builds, in code, the visual tree for one device entry in a list: an icon with an online dot, the
 * name and code, power and signal status, a highlighted reading, and two point panels, one showing
 * a value and one holding an on/off switch. Each control binds by property name to whatever object
 * becomes the item's BindingContext, so the tree itself keeps no device state. The only path back
 * into other code is a tap over the switch, which is routed to the YaliFankuiDDFSwitch_Toggled
 * handler on root.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{

    private sealed partial class YaliFankuiDDFItemTemplate
    {
        /// <summary>
        /// Each call builds a fresh, independent Grid with its own controls and bindings, so every
        /// list item gets its own copy. It returns object rather than Grid, and nothing is filled
        /// in until a BindingContext is applied to the result.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The outer grid has five rows: 30, 25, 25, 50 and 11 units. Its three columns are a
            // fixed 60 for the icon, a star column for text, and an auto column that only sized
            // content placed there would widen. RowSpacing 0 keeps the row heights exact, which
            // the bottom line depends on.
            var deviceGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(new RowDefinition[] { new RowDefinition(30), new RowDefinition(25), new RowDefinition(25), new RowDefinition(50), new RowDefinition(11) }),
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(60), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }),
                ColumnSpacing = 10,
                RowSpacing = 0
            };

            var iconGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            Grid.SetRow(iconGrid, 0);
            Grid.SetColumn(iconGrid, 0);
            // Spanning rows 0 to 2 gives the icon cell 30 + 25 + 25 = 80 units of height in the
            // 60-wide column.
            Grid.SetRowSpan(iconGrid, 3);

            var devImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            devImage.SetBinding(Image.SourceProperty, "DevImage");
            iconGrid.Children.Add(devImage);

            // A 10x10 box with CornerRadius 5 draws as a circle. EndAndExpand with Start pins it
            // to the top-right corner of the icon cell, over the device image added before it.
            var onlineDot = new BoxView
            {
                CornerRadius = new CornerRadius(5),
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            onlineDot.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            iconGrid.Children.Add(onlineDot);
            deviceGrid.Children.Add(iconGrid);

            var nameLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontSize = 14d,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // The name spans both the star and auto columns, so it may use the full width right of
            // the icon before tail-truncating to one line.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            deviceGrid.Children.Add(nameLabel);

            var comCodeLabel = new Label
            {
                FontSize = 14d,
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The code label sits in the star column only, in the same row as the value4 grid
            // placed below.
            Grid.SetRow(comCodeLabel, 1);
            Grid.SetColumn(comCodeLabel, 1);
            comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
            deviceGrid.Children.Add(comCodeLabel);

            // Status columns are a 22-wide power icon, its auto-sized title, a 17-wide signal
            // icon, and its auto-sized title, left to right with 10 units between them.
            var statusGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(22), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(17), new ColumnDefinition(GridLength.Auto) })
            };
            Grid.SetRow(statusGrid, 2);
            Grid.SetColumn(statusGrid, 1);

            var powerImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            statusGrid.Children.Add(powerImage);

            var powerLabel = new Label { FontSize = 13d, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(powerLabel, 1);
            powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
            statusGrid.Children.Add(powerLabel);

            var signalImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            statusGrid.Children.Add(signalImage);

            var signalLabel = new Label { FontSize = 13d, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start };
            Grid.SetColumn(signalLabel, 3);
            signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
            statusGrid.Children.Add(signalLabel);
            deviceGrid.Children.Add(statusGrid);

            var value4Grid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }),
                ColumnSpacing = 20
            };
            // Row 1, columns 1 and 2 is the same area the code label occupies. HorizontalOptions
            // End pushes this grid to the right edge, so the highlighted reading shares that line
            // with the code, and both can overlap when the text is long.
            Grid.SetRow(value4Grid, 1);
            Grid.SetColumn(value4Grid, 1);
            Grid.SetColumnSpan(value4Grid, 2);

            var pointName4Label = new Label { TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            Grid.SetColumn(pointName4Label, 0);
            pointName4Label.SetBinding(Label.TextProperty, "PointName4");
            value4Grid.Children.Add(pointName4Label);

            var value4Label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = new Color(0.19607843f, 0.6745098f, 0.21960784f, 1f),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(value4Label, 1);
            // Value and unit are two spans in one FormattedString, so they render side by side
            // with nothing between them. For example, Value4 "3" and Unit4 "x" show as "3x".
            var value4Span = new Span();
            value4Span.SetBinding(Span.TextProperty, "Value4");
            var unit4Span = new Span();
            unit4Span.SetBinding(Span.TextProperty, "Unit4");
            value4Label.FormattedText = new FormattedString { Spans = { value4Span, unit4Span } };
            value4Grid.Children.Add(value4Label);
            deviceGrid.Children.Add(value4Grid);

            // The points row splits into two equal star halves around a 1-unit column. That column
            // holds the separator grid added at the end, which draws a thin vertical divider
            // between the two panels.
            var pointsGrid = new Grid
            {
                ColumnSpacing = 10,
                Margin = new Thickness(10, 0, 0, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(GridLength.Star), new ColumnDefinition(1), new ColumnDefinition(GridLength.Star) })
            };
            Grid.SetRow(pointsGrid, 3);
            Grid.SetColumnSpan(pointsGrid, 3);

            // The left panel has a top row that takes the remaining height of the 50-unit row, and
            // a 20-unit row for the update time. Its auto column 0 fits the point name, and star
            // column 1 takes the rest.
            var leftPointGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }),
                RowDefinitions = new RowDefinitionCollection(new RowDefinition[] { new RowDefinition(GridLength.Star), new RowDefinition(20) })
            };
            Grid.SetColumn(leftPointGrid, 0);

            // Value2 is end-aligned in the star column, so the reading hugs the right side of the
            // left panel while its name sits at the left.
            var value2Label = new Label { FontSize = 14d, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, TextColor = Colors.Black };
            Grid.SetRow(value2Label, 0);
            Grid.SetColumn(value2Label, 1);
            var value2Span = new Span();
            value2Span.SetBinding(Span.TextProperty, "Value2");
            var unit2Span = new Span();
            unit2Span.SetBinding(Span.TextProperty, "Unit2");
            value2Label.FormattedText = new FormattedString { Spans = { value2Span, unit2Span } };
            leftPointGrid.Children.Add(value2Label);

            var pointName2Label = new Label { FontSize = 14d, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, TextColor = Colors.Black };
            Grid.SetRow(pointName2Label, 0);
            Grid.SetColumn(pointName2Label, 0);
            pointName2Label.SetBinding(Label.TextProperty, "PointName2");
            leftPointGrid.Children.Add(pointName2Label);

            var updateTime2Label = new Label { TextColor = Colors.Black, FontSize = 12d, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(updateTime2Label, 1);
            Grid.SetColumn(updateTime2Label, 0);
            // The timestamp spans both columns and is end-aligned, so it lines up under the value
            // at the panel's right edge.
            Grid.SetColumnSpan(updateTime2Label, 2);
            updateTime2Label.SetBinding(Label.TextProperty, "UpdateTime2");
            leftPointGrid.Children.Add(updateTime2Label);
            pointsGrid.Children.Add(leftPointGrid);

            // The right panel mirrors the left one: star first and auto last, so the switch cell
            // hugs the right edge and the point name fills the space before it.
            var rightPointGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }),
                RowDefinitions = new RowDefinitionCollection(new RowDefinition[] { new RowDefinition(GridLength.Star), new RowDefinition(20) })
            };
            Grid.SetColumn(rightPointGrid, 2);

            var pointNameLabel = new Label { FontSize = 14d, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, TextColor = Colors.Black };
            Grid.SetRow(pointNameLabel, 0);
            Grid.SetColumn(pointNameLabel, 0);
            pointNameLabel.SetBinding(Label.TextProperty, "PointName");
            rightPointGrid.Children.Add(pointNameLabel);

            var switchGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] { new ColumnDefinition(GridLength.Star) }),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetRow(switchGrid, 0);
            Grid.SetColumn(switchGrid, 1);
            // The whole switch cell is enabled or disabled through IsSwitch, and with it the
            // Switch and the tap area stacked inside.
            switchGrid.SetBinding(VisualElement.IsEnabledProperty, "IsSwitch");

            var valveSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                ThumbColor = new Color(0.6901961f, 0.76862746f, 0.87058824f, 1f),
                OnColor = new Color(0.19607843f, 0.6745098f, 0.21960784f, 1f),
                Scale = 1.4
            };
            Grid.SetColumn(valveSwitch, 0);
            // The Switch's toggled state comes from BooleanValue on the bound item.
            valveSwitch.SetBinding(Switch.IsToggledProperty, "BooleanValue");
            switchGrid.Children.Add(valveSwitch);

            // The transparent Frame shares column 0 with the Switch and is added after it, so it
            // is stacked above the Switch. Taps on the switch area therefore reach this Frame's
            // gesture recognizer.
            var tapFrame = new Frame
            {
                BorderColor = new Color(0f, 0f, 0f, 0f),
                BackgroundColor = new Color(0f, 0f, 0f, 0f)
            };
            Grid.SetColumn(tapFrame, 0);
            var switchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The handler is attached once per built template, and every item's tap goes to the
            // same method on root. The tapped element's BindingContext is what ties a call to a
            // specific item.
            switchTap.Tapped += root.YaliFankuiDDFSwitch_Toggled;
            tapFrame.GestureRecognizers.Add(switchTap);
            switchGrid.Children.Add(tapFrame);

            // Added last, the spinner is stacked above both the Switch and the Frame, using the
            // same color as the Switch OnColor and the reading.
            var switchingIndicator = new ActivityIndicator
            {
                Color = new Color(0.19607843f, 0.6745098f, 0.21960784f, 1f),
                Scale = 1.5,
                BackgroundColor = new Color(0f, 0f, 0f, 0f)
            };
            Grid.SetColumn(switchingIndicator, 0);
            switchingIndicator.SetBinding(VisualElement.IsVisibleProperty, "Switching1");
            // Switching1 drives both visibility and animation, so the spinner only runs while it
            // is shown, and it hides as soon as the flag clears.
            switchingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching1");
            switchGrid.Children.Add(switchingIndicator);
            rightPointGrid.Children.Add(switchGrid);

            var updateTimeLabel = new Label { TextColor = Colors.Black, FontSize = 12d, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(updateTimeLabel, 1);
            Grid.SetColumn(updateTimeLabel, 0);
            Grid.SetColumnSpan(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            rightPointGrid.Children.Add(updateTimeLabel);
            pointsGrid.Children.Add(rightPointGrid);

            // This grid holds no children; its light background filling the 1-unit middle column
            // is the vertical divider.
            var separator = new Grid { BackgroundColor = new Color(0.91764706f, 0.92156863f, 0.92156863f, 1f) };
            Grid.SetColumn(separator, 1);
            pointsGrid.Children.Add(separator);
            deviceGrid.Children.Add(pointsGrid);

            var bottomLine = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = new Color(0.91764706f, 0.92156863f, 0.92156863f, 1f)
            };
            // Row 4 is 11 units high and this layout has a top margin of 10, so only 1 unit of its
            // background shows. That leaves a 1-unit horizontal rule across all three columns,
            // separating this item from the next.
            Grid.SetRow(bottomLine, 4);
            Grid.SetColumnSpan(bottomLine, 3);
            deviceGrid.Children.Add(bottomLine);

            // The root grid is returned with all children attached. Bindings stay unresolved until
            // the caller sets a BindingContext on it or an ancestor.
            return deviceGrid;
        }
    }
}
