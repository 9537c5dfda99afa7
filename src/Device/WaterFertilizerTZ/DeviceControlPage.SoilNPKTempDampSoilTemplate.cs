/*
 * Builds in code the DataTemplate for each entry of this page's device list. The template is a
 * five-row, three-column Grid whose controls bind by property name to the item they display. The
 * picture and online dot fill the left column of the top three rows. Name, code, update time and a
 * battery/signal strip sit to their right, and three value/point-name pairs and a separator line
 * span the full width below. Each run of the factory lambda creates a new set of controls; only
 * the two static colors are shared.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

/// <summary>
/// 水肥一体TZ设备控制页面
/// </summary>
public partial class DeviceControlPage : ContentPage
{
    // 数值文字颜色（绿色）
    private static readonly Color ValueTextColor = Color.FromRgb(50, 172, 56);

    // 底部分隔条颜色
    private static readonly Color SeparatorColor = Color.FromRgb(234, 235, 235);

    /// <summary>
    /// 设备列表项模板：图片、在线状态、名称、编号、更新时间、电量、信号及三组数值
    /// </summary>
    private static DataTemplate CreateDeviceItemTemplate() => new(() =>
    {
        // Row heights are fixed at 30+25+25+70+11 = 161 units. Column 0 is 60 wide for the
        // picture, column 2 is as wide as its content (the update time), and column 1 takes
        // whatever width is left.
        Grid root = new()
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(30)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(25)),
                new RowDefinition(new GridLength(70)),
                new RowDefinition(new GridLength(11))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            Margin = new Thickness(0, 10, 0, 0),
            Padding = new Thickness(10, 0),
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        // 设备图片与在线状态
        Grid imageGrid = new() { RowSpacing = 0, ColumnSpacing = 0 };
        Grid.SetRow(imageGrid, 0);
        Grid.SetColumn(imageGrid, 0);
        // Spanning rows 0–2 gives the picture cell 30+25+25 = 80 units of height by 60 of width.
        Grid.SetRowSpan(imageGrid, 3);

        // AspectFit keeps the whole picture visible inside that 60×80 cell without cropping.
        Image devImage = new() { Scale = 1, Aspect = Aspect.AspectFit };
        devImage.SetBinding(Image.SourceProperty, "DevImage");
        imageGrid.Children.Add(devImage);

        // A 5 corner radius on a 10×10 box draws a circle. End/Start options pin it to the
        // top-right of the picture cell, and it draws over the picture because it is added after
        // it to the same single-cell grid.
        BoxView onlineBox = new()
        {
            CornerRadius = new CornerRadius(5),
            Margin = new Thickness(0, 5, 0, 0),
            WidthRequest = 10,
            HeightRequest = 10,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.Start
        };
        // The binding has no converter, so IsOnlineColor must already supply a Color value.
        onlineBox.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
        imageGrid.Children.Add(onlineBox);
        root.Children.Add(imageGrid);

        // 设备名称
        Label nameLabel = new()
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
        // The name spans columns 1 and 2 to use the whole width right of the picture. Tail
        // truncation with one line keeps a long name inside the 30-unit row.
        Grid.SetColumnSpan(nameLabel, 2);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        root.Children.Add(nameLabel);

        // 设备编号
        Label codeLabel = new()
        {
            FontSize = 14,
            Margin = new Thickness(5, 0, 0, 0),
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(codeLabel, 1);
        Grid.SetColumn(codeLabel, 1);
        // The code shares row 1 with the update time; because column 2 is Auto, a wider time
        // string leaves less room for the code.
        codeLabel.SetBinding(Label.TextProperty, "ComCode");
        root.Children.Add(codeLabel);

        // 更新时间
        Label timeLabel = new()
        {
            FontSize = 13,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(timeLabel, 1);
        Grid.SetColumn(timeLabel, 2);
        // No format string is set, so the time appears as the source value's own text.
        timeLabel.SetBinding(Label.TextProperty, "UpdateTime");
        root.Children.Add(timeLabel);

        // 电量与信号
        Grid statusGrid = new()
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
        // The battery/signal strip sits only in column 1 of row 2. Its inner columns are a 22-wide
        // icon, the battery text, a 17-wide icon and the signal text, 10 apart.
        Grid.SetColumn(statusGrid, 1);

        Image powerImage = new() { Scale = 1, Aspect = Aspect.AspectFit };
        Grid.SetColumn(powerImage, 0);
        powerImage.SetBinding(Image.SourceProperty, "PowerImage");
        statusGrid.Children.Add(powerImage);

        Label powerLabel = new()
        {
            FontSize = 13,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(powerLabel, 1);
        powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
        statusGrid.Children.Add(powerLabel);

        Image signalImage = new() { Scale = 1, Aspect = Aspect.AspectFit };
        Grid.SetColumn(signalImage, 2);
        signalImage.SetBinding(Image.SourceProperty, "SignalImage");
        statusGrid.Children.Add(signalImage);

        Label signalLabel = new()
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

        // 三组数值与点位名称
        Grid valueGrid = new()
        {
            Margin = new Thickness(10, 0),
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(valueGrid, 3);
        Grid.SetColumn(valueGrid, 0);
        // Row 3 is 70 high, so the two star rows split it 35/35. The three star columns share the
        // full item width, less 10 of margin on each side.
        Grid.SetColumnSpan(valueGrid, 3);

        string[] valuePaths = ["FullValue", "FullValue2", "FullValueThree"];
        // Both arrays are indexed by the same column, so entry i of each must belong together. For
        // example, column 1 shows FullValue2 above PointName2. Each array needs at least three
        // entries for the loop to run.
        string[] pointPaths = ["PointName", "PointName2", "PointName3"];
        for (int column = 0; column < 3; column++)
        {
            Label valueLabel = new()
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = ValueTextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14
            };
            Grid.SetRow(valueLabel, 0);
            Grid.SetColumn(valueLabel, column);
            // Paths are resolved only at runtime; a name missing on the item leaves the label
            // blank rather than raising an error.
            valueLabel.SetBinding(Label.TextProperty, valuePaths[column]);
            valueGrid.Children.Add(valueLabel);

            Label pointLabel = new()
            {
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14
            };
            Grid.SetRow(pointLabel, 1);
            Grid.SetColumn(pointLabel, column);
            pointLabel.SetBinding(Label.TextProperty, pointPaths[column]);
            valueGrid.Children.Add(pointLabel);
        }
        // The value row is added after the loop, so all six labels are already in place.
        root.Children.Add(valueGrid);

        // 底部分隔条
        StackLayout separator = new()
        {
            Margin = new Thickness(0, 10, 0, 0),
            BackgroundColor = SeparatorColor
        };
        Grid.SetRow(separator, 4);
        // No column is set, so it starts at column 0, and the span of 3 stretches the line across
        // the whole item.
        Grid.SetColumnSpan(separator, 3);
        root.Children.Add(separator);

        // The list assigns each item as this Grid's BindingContext, which every binding above
        // resolves against.
        return root;
    });
}
