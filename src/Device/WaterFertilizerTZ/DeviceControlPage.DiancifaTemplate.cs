/*
 * Builds, in code, the view for one device row in the device control page's list: a 4-row by
 * 3-column grid with the device icon and online dot on the left, then name, code, power and signal
 * readouts, an on/off switch with a busy spinner, an update time, and a thin separator line. Each
 * value comes from a string-path binding, resolved against whatever object becomes the view's
 * BindingContext. Taps are routed to two handlers on the enclosing page via root: one for the
 * whole row, one for the switch area.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
    private sealed partial class DiancifaItemTemplate
    {
        internal object LoadDataTemplate()
        {
            // Rows are 30, 25, 25 and 11 units high, so each row is about 91 units tall before the
            // top margin. Column 0 is a fixed 60 for the icon, column 1 takes the leftover width,
            // and column 2 sizes to the switch and time text.
            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition(30), new RowDefinition(25), new RowDefinition(25), new RowDefinition(11) },
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                ColumnDefinitions = { new ColumnDefinition(60), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
                ColumnSpacing = 10,
                RowSpacing = 0
            };
            // A single tap anywhere on the row that is not caught by a child gesture goes to the
            // page's Swichground_Tapped.
            var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            itemTap.Tapped += root.Swichground_Tapped;
            grid.GestureRecognizers.Add(itemTap);

            var iconGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            Grid.SetRow(iconGrid, 0);
            Grid.SetColumn(iconGrid, 0);
            // The icon cell spans rows 0 to 2, so the image and dot sit beside all three text
            // rows.
            Grid.SetRowSpan(iconGrid, 3);
            var devImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            devImage.SetBinding(Image.SourceProperty, "DevImage");
            iconGrid.Children.Add(devImage);
            // A 10 by 10 box with corner radius 5 draws as a circle, pinned to the top-right of
            // the icon cell. Its color comes from IsOnlineColor.
            var onlineDot = new BoxView { CornerRadius = 5, Margin = new Thickness(0, 5, 0, 0), WidthRequest = 10, HeightRequest = 10, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start };
            onlineDot.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            iconGrid.Children.Add(onlineDot);
            grid.Children.Add(iconGrid);

            var nameLabel = new Label { Margin = new Thickness(5, 0, 0, 0), LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1, FontSize = 14, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // The name spans columns 1 and 2 because nothing else uses column 2 in row 0. Long
            // names are cut with an ellipsis rather than wrapped.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            grid.Children.Add(nameLabel);

            var codeLabel = new Label { Margin = new Thickness(5, 0, 0, 0), LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1, TextColor = Colors.Black, FontSize = 14, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(codeLabel, 1);
            Grid.SetColumn(codeLabel, 1);
            codeLabel.SetBinding(Label.TextProperty, "ComCode");
            grid.Children.Add(codeLabel);

            var switchGrid = new Grid { ColumnSpacing = 0, HorizontalOptions = LayoutOptions.End, Padding = new Thickness(15, 0), ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } } };
            Grid.SetRow(switchGrid, 1);
            Grid.SetColumn(switchGrid, 2);
            // 打开
            var deviceSwitch = new Switch { Scale = 1.4, ThumbColor = new Color(176, 196, 222, 255), OnColor = new Color(50, 172, 56, 255), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(deviceSwitch, 0);
            deviceSwitch.SetBinding(Switch.IsToggledProperty, "BooleanValue");
            switchGrid.Children.Add(deviceSwitch);
            // 全局点击
            var switchCover = new Frame { BorderColor = new Color(0, 0, 0, 0), BackgroundColor = new Color(0, 0, 0, 0) };
            Grid.SetColumn(switchCover, 0);
            var switchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            switchTap.Tapped += root.DCFSwitch_Toggled;
            switchCover.GestureRecognizers.Add(switchTap);
            switchGrid.Children.Add(switchCover);
            grid.Children.Add(switchGrid);

            //加载中
            var indicator = new ActivityIndicator { Color = new Color(50, 172, 56, 255), Scale = 1.5, BackgroundColor = new Color(0, 0, 0, 0), HorizontalOptions = LayoutOptions.End, Margin = new Thickness(5, 0) };
            Grid.SetRow(indicator, 1);
            Grid.SetColumn(indicator, 2);
            indicator.SetBinding(VisualElement.IsVisibleProperty, "Switching1");
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching1");
            grid.Children.Add(indicator);

            var timeLabel = new Label { FontSize = 12, TextColor = Colors.Black, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(timeLabel, 2);
            Grid.SetColumn(timeLabel, 2);
            timeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            grid.Children.Add(timeLabel);

            var statusGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = { new ColumnDefinition(22), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(17), new ColumnDefinition(GridLength.Auto) }
            };
            Grid.SetRow(statusGrid, 2);
            Grid.SetColumn(statusGrid, 1);
            var powerImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            statusGrid.Children.Add(powerImage);
            var powerLabel = new Label { TextColor = Colors.Black, FontSize = 13, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(powerLabel, 1);
            powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
            statusGrid.Children.Add(powerLabel);
            var signalImage = new Image { Scale = 1, Aspect = Aspect.AspectFit };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            statusGrid.Children.Add(signalImage);
            var signalLabel = new Label { TextColor = Colors.Black, FontSize = 13, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start };
            Grid.SetColumn(signalLabel, 3);
            signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
            statusGrid.Children.Add(signalLabel);
            grid.Children.Add(statusGrid);

            // The separator is placed in the 11-unit row. With its 10-unit top margin, only about
            // 1 unit of light gray shows as a divider across all three columns.
            var separator = new StackLayout { BackgroundColor = new Color(234, 235, 235, 255), Margin = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(separator, 3);
            Grid.SetColumnSpan(separator, 3);
            grid.Children.Add(separator);

            // The view is returned as object. Nothing is cached here, so each call builds a new,
            // independent row view.
            return grid;
        }
    }
}
