/*
 * Builds, in code, the per-item view used to list sensor points on this page.
 * CreateSensorPointTemplate wraps the CreateSensorPointItem factory in a DataTemplate, so the list
 * calls that factory to make a new view tree for each item it shows. Every visible value is a
 * string-path binding resolved against that item's BindingContext: device image, online colour,
 * name, code, reading, point name, power, signal and update time. A tap anywhere on a row goes to
 * Swichground_Tapped, and the handler is attached separately to each row built.
 */
using AgriIotMaui.Model;

namespace AgriIotMaui.Pages.Device
{
    public partial class FarmSensorPointsPage : ContentPage
    {
        /// <summary>
        /// The method group is passed as the template's factory rather than called here, so each
        /// list item gets its own views instead of sharing one instance.
        /// </summary>
        private DataTemplate CreateSensorPointTemplate()
        {
            return new DataTemplate(CreateSensorPointItem);
        }

        /// <summary>
        /// Returns a four-row grid: name on row 0, code and reading on row 1, power/signal and
        /// update time on row 2, and a separator on row 3. The image sits in a fixed 60-wide
        /// column, the star column takes the remaining width, and the Auto column is as wide as its
        /// widest content (the reading grid or the update time).
        /// </summary>
        private object CreateSensorPointItem()
        {
            var itemGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(25)),
                    new RowDefinition(new GridLength(25)),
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

            // The recognizer is created inside the factory, so each row has its own instance; the
            // handler can reach the tapped item through the row's inherited BindingContext.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += Swichground_Tapped;
            itemGrid.GestureRecognizers.Add(tapGesture);

            // Device picture with online indicator
            var deviceGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            Grid.SetRow(deviceGrid, 0);
            Grid.SetColumn(deviceGrid, 0);
            // Spanning rows 0 and 1 gives the picture 30 + 25 = 55 units of height, because
            // RowSpacing is 0.
            Grid.SetRowSpan(deviceGrid, 2);

            var deviceImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            deviceImage.SetBinding(Image.SourceProperty, "DevImage");
            deviceGrid.Children.Add(deviceImage);

            // A 10×10 box with corner radius 5 draws as a circle. It shares deviceGrid's single
            // cell with the image and is added after it, so it draws over the picture's top-right
            // corner.
            var onlineIndicator = new BoxView
            {
                CornerRadius = new CornerRadius(5),
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            onlineIndicator.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            deviceGrid.Children.Add(onlineIndicator);
            itemGrid.Children.Add(deviceGrid);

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
            // Spanning columns 1 and 2 lets a long name use the width of the reading column;
            // TailTruncation keeps it on one line.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            itemGrid.Children.Add(nameLabel);

            // Bindings use plain string paths, so a path that doesn't match a property on the item
            // leaves the label empty rather than raising an error.
            var codeLabel = new Label
            {
                FontSize = 14,
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(codeLabel, 1);
            Grid.SetColumn(codeLabel, 1);
            codeLabel.SetBinding(Label.TextProperty, "ComCode");
            itemGrid.Children.Add(codeLabel);

            // Current reading
            var valueGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 20
            };
            // Sits in the Auto column, so the width of the reading and point name together sets
            // the width of column 2 for this row.
            Grid.SetRow(valueGrid, 1);
            Grid.SetColumn(valueGrid, 2);

            var valueLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb("#32AC38"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // End alignment in the star column pushes the reading against the point name, with the
            // 20-unit column gap between them.
            Grid.SetColumn(valueLabel, 0);
            valueLabel.SetBinding(Label.TextProperty, "FullValue");
            valueGrid.Children.Add(valueLabel);

            var pointNameLabel = new Label
            {
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(pointNameLabel, 1);
            pointNameLabel.SetBinding(Label.TextProperty, "PointName");
            valueGrid.Children.Add(pointNameLabel);
            itemGrid.Children.Add(valueGrid);

            // Power and signal status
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

            var powerImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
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

            var signalImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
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
            itemGrid.Children.Add(statusGrid);

            var updateTimeLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Column 2 shares its Auto width with the reading grid on row 1, so the time lines up
            // under the reading's right edge.
            Grid.SetRow(updateTimeLabel, 2);
            Grid.SetColumn(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            itemGrid.Children.Add(updateTimeLabel);

            // Separator line
            var separator = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.FromArgb("#EAEBEB")
            };
            Grid.SetRow(separator, 3);
            Grid.SetColumnSpan(separator, 3);
            itemGrid.Children.Add(separator);

            return itemGrid;
        }
    }
}
