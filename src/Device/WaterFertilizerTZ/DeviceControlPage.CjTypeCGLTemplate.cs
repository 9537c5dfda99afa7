/*
 * Builds the row template for a device list, in which each item shows a device picture with an
 * online dot, its name, code and update time, battery and signal readings, and two measurement
 * name and value pairs, then ends with a thin separator strip. The static method returns a
 * DataTemplate whose factory lambda builds a fresh view tree each time the list needs an item
 * view, so no controls are shared between rows. Every displayed value comes from a binding by
 * property name string against the item's BindingContext, so those names must match the bound
 * item's properties.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;


namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;


public partial class DeviceControlPage : ContentPage
{
    // 设备列表项模板
    private static DataTemplate CreateCjTypeCGLTemplate()
    {
        // The lambda runs once per realized item, so each row gets its own controls and bindings.
        return new DataTemplate(() =>
        {
            // Rows are 30, 25, 25, 25 and 11 tall, so a card is 116 units high plus the 10 top
            // margin; columns are a fixed 60 for the picture, a star column for text, and an Auto
            // column sized by the update time.
            var rootGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(25)),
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
                RowSpacing = 0,
            };

            // 设备图片与在线状态
            var imageGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            Grid.SetRow(imageGrid, 0);
            Grid.SetColumn(imageGrid, 0);
            // Spanning rows 0 to 2 gives the picture cell 30 + 25 + 25 = 80 units of height in the
            // 60-wide column.
            Grid.SetRowSpan(imageGrid, 3);

            var devImage = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit,
            };
            // The path is a plain string, so a misspelled property name is not caught at compile
            // time and the image stays empty.
            devImage.SetBinding(Image.SourceProperty, "DevImage");
            imageGrid.Children.Add(devImage);

            // A 10 by 10 box with corner radius 5 draws as a circle, and End/Start options pin it
            // to the top right corner of the picture cell.
            var onlineBox = new BoxView
            {
                CornerRadius = new CornerRadius(5),
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            onlineBox.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            // Added after the picture in the same cell, so the dot draws on top of the image.
            imageGrid.Children.Add(onlineBox);
            rootGrid.Children.Add(imageGrid);

            // 设备名称
            var nameLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // Spanning columns 1 and 2 lets the name use the width that rows 1 and 2 share with
            // the update time.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            rootGrid.Children.Add(nameLabel);

            // 设备编码
            var comCodeLabel = new Label
            {
                FontSize = 14,
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(comCodeLabel, 1);
            Grid.SetColumn(comCodeLabel, 1);
            // Placed only in column 1 so it sits beside the update time; tail truncation keeps a
            // long code on one line instead of wrapping into the next row.
            comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
            rootGrid.Children.Add(comCodeLabel);

            // 更新时间
            var updateTimeLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(updateTimeLabel, 1);
            // This label is the only element placed in column 2 alone, so its text width largely
            // sets how wide the Auto column is and how much is left for the star column.
            Grid.SetColumn(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            rootGrid.Children.Add(updateTimeLabel);

            // 电量与信号
            var statusGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(22)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(17)),
                    new ColumnDefinition(GridLength.Auto)),
            };
            Grid.SetRow(statusGrid, 2);
            // Sits in row 2 next to the picture, indented 5 like the name and code labels so the
            // three text rows line up.
            Grid.SetColumn(statusGrid, 1);

            var powerImage = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit,
            };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            statusGrid.Children.Add(powerImage);

            var powerTitleLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(powerTitleLabel, 1);
            powerTitleLabel.SetBinding(Label.TextProperty, "PowerTitle");
            statusGrid.Children.Add(powerTitleLabel);

            var signalImage = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit,
            };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            statusGrid.Children.Add(signalImage);

            var signalTitleLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
            };
            Grid.SetColumn(signalTitleLabel, 3);
            signalTitleLabel.SetBinding(Label.TextProperty, "SignalTitle");
            statusGrid.Children.Add(signalTitleLabel);
            rootGrid.Children.Add(statusGrid);

            // 测点数值
            var valueGrid = new Grid
            {
                Margin = new Thickness(10, 0),
                ColumnSpacing = 10,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)),
            };
            Grid.SetRow(valueGrid, 3);
            Grid.SetColumn(valueGrid, 0);
            // Spanning all three columns puts this row under the picture as well, using the card's
            // full width inside the 10 root padding plus its own 10 margin.
            Grid.SetColumnSpan(valueGrid, 3);

            var pointNameLabel = new Label
            {
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(pointNameLabel, 0);
            pointNameLabel.SetBinding(Label.TextProperty, "PointName");
            valueGrid.Children.Add(pointNameLabel);

            var fullValueLabel = new Label
            {
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(fullValueLabel, 1);
            fullValueLabel.SetBinding(Label.TextProperty, "FullValue");
            valueGrid.Children.Add(fullValueLabel);

            var pointName2Label = new Label
            {
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(pointName2Label, 2);
            pointName2Label.SetBinding(Label.TextProperty, "PointName2");
            valueGrid.Children.Add(pointName2Label);

            var fullValue2Label = new Label
            {
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(fullValue2Label, 3);
            fullValue2Label.SetBinding(Label.TextProperty, "FullValue2");
            valueGrid.Children.Add(fullValue2Label);
            rootGrid.Children.Add(valueGrid);

            // 分隔条
            var separator = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.FromRgb(234, 235, 235),
            };
            Grid.SetRow(separator, 4);
            // No column is set, so it starts at column 0, and spanning 3 stretches the line across
            // the card.
            Grid.SetColumnSpan(separator, 3);
            rootGrid.Children.Add(separator);

            // The grid is the item's root view and inherits the list item as BindingContext, which
            // is what all the bindings above resolve against.
            return rootGrid;
        });
    }
}
