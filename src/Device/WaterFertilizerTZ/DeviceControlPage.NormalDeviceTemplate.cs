/*
 * Builds, in code, the visual tree for one device entry: a device image with an online dot on the
 * left, then name, communication code and last date, a power and signal status row, and a thin
 * divider at the bottom. Every shown value comes from a binding by property name, so nothing
 * appears until the BindingContext exposes DevImage, IsOnlineColor, Name, ComCode, LastDate,
 * PowerImage, PowerTitle, SignalImage and SignalTitle. Each call builds a new, independent tree.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
    /// <summary>
    /// Returns a freshly built Grid, typed as object.
    /// </summary>
    private static object LoadDeviceItemTemplate()
    {
        // Rows are fixed at 30, 25, 25 and 11 units. Columns give 60 to the image and the
        // remainder to text, with the date column sized Auto, so a long date narrows the middle
        // column.
        var root = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(30)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(11))),
            Margin = new Thickness(0, 10, 0, 0),
            Padding = new Thickness(10, 0),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        // The image and the online dot share one cell of this inner grid. Because the dot is
        // aligned to the end and the start, it overlays the image's top right corner.
        var imageGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        Grid.SetRow(imageGrid, 0);
        Grid.SetColumn(imageGrid, 0);
        // Spanning rows 0 to 2 gives the image 30 + 25 + 25 = 80 units of height and keeps the
        // divider row free.
        Grid.SetRowSpan(imageGrid, 3);

        var deviceImage = new Image
        {
            Scale = 1,
            Aspect = Aspect.AspectFit
        };
        deviceImage.SetBinding(Image.SourceProperty, "DevImage");
        imageGrid.Children.Add(deviceImage);

        // A corner radius of 5 on a 10 by 10 box draws a circle.
        var onlineIndicator = new BoxView
        {
            CornerRadius = new CornerRadius(5),
            Margin = new Thickness(0, 5, 0, 0),
            WidthRequest = 10,
            HeightRequest = 10,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.Start
        };
        // The colour is taken straight from the bound property, so the source must supply a Color
        // value.
        onlineIndicator.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
        imageGrid.Children.Add(onlineIndicator);
        root.Children.Add(imageGrid);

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
        // Spanning columns 1 and 2 lets the name use the date column's width in row 0, truncated
        // at the tail to a single line.
        Grid.SetColumnSpan(nameLabel, 2);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        root.Children.Add(nameLabel);

        var comCodeLabel = new Label
        {
            FontSize = 14,
            Margin = new Thickness(5, 0, 0, 0),
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(comCodeLabel, 1);
        Grid.SetColumn(comCodeLabel, 1);
        comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
        root.Children.Add(comCodeLabel);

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

        // Fixed icon widths (22 and 17) alternate with Auto label widths, so each label sits
        // directly after its icon.
        var statusGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 10,
            Margin = new Thickness(5, 0, 0, 0),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(22)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(17)),
                new ColumnDefinition(GridLength.Auto))
        };
        // The status row sits only in column 1, so it stays clear of the date column.
        Grid.SetRow(statusGrid, 2);
        Grid.SetColumn(statusGrid, 1);

        var powerImage = new Image();
        Grid.SetColumn(powerImage, 0);
        powerImage.SetBinding(Image.SourceProperty, "PowerImage");
        powerImage.Scale = 1;
        powerImage.Aspect = Aspect.AspectFit;
        statusGrid.Children.Add(powerImage);

        var powerLabel = new Label();
        Grid.SetColumn(powerLabel, 1);
        powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
        powerLabel.FontSize = 13;
        powerLabel.TextColor = Colors.Black;
        powerLabel.VerticalTextAlignment = TextAlignment.Center;
        powerLabel.HorizontalTextAlignment = TextAlignment.Center;
        statusGrid.Children.Add(powerLabel);

        var signalImage = new Image();
        Grid.SetColumn(signalImage, 2);
        signalImage.SetBinding(Image.SourceProperty, "SignalImage");
        signalImage.Scale = 1;
        signalImage.Aspect = Aspect.AspectFit;
        statusGrid.Children.Add(signalImage);

        var signalLabel = new Label();
        Grid.SetColumn(signalLabel, 3);
        signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
        signalLabel.FontSize = 13;
        signalLabel.TextColor = Colors.Black;
        signalLabel.VerticalTextAlignment = TextAlignment.Center;
        signalLabel.HorizontalTextAlignment = TextAlignment.Start;
        statusGrid.Children.Add(signalLabel);
        root.Children.Add(statusGrid);

        // This empty StackLayout with a light grey background acts as the divider. Its visible
        // height is the 11-unit row minus the 10-unit top margin, about 1 unit.
        var separator = new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            BackgroundColor = new Color(0.91764706f, 0.92156863f, 0.92156863f, 1f)
        };
        Grid.SetRow(separator, 3);
        // The column defaults to 0, so a span of 3 stretches the line across the full width.
        Grid.SetColumnSpan(separator, 3);
        root.Children.Add(separator);

        return root;
    }
}
