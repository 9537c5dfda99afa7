/*
 * Builds the visual for one device entry as a four-row, three-column grid, and every displayed
 * value comes from string-path bindings. Those bindings have no source set, so they resolve
 * against whatever BindingContext the returned grid later receives. The left column holds the
 * device image with a small status dot over it. The middle and right columns hold the name, the
 * code, a switch with a busy spinner, the update time, and power and signal readouts. Taps on the
 * whole entry and taps on the switch area go to the page's Swichground_Tapped and Switch_Toggled
 * handlers.
 */
using AgriIotMaui.Common;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device
{
    public partial class FarmSensorPointsPage : ContentPage
    {
        /// <summary>
        /// Returns a new, unshared grid on each call, so every device gets its own controls and tap
        /// recognizers; nothing is cached on the page.
        /// </summary>
        private Grid CreateDeviceItemGrid()
        {
            // Rows are 30, 25 and 25 for content plus 11 for the separator, so the entry is 91
            // units tall plus the 10-unit top margin; columns are a 60-unit image column, a
            // flexible text column and an auto-sized right column.
            Grid ParentBackgrond = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(11) }
                },
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(60) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 10,
                RowSpacing = 0
            };

            //背景绑订
            Grid imageGrid = new Grid();
            imageGrid.RowSpacing = 0;
            imageGrid.ColumnSpacing = 0;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            tapGestureRecognizer.Tapped += Swichground_Tapped;
            // The recognizer is attached to the outer grid, so a tap anywhere in the entry not
            // taken by an overlay on top reaches Swichground_Tapped.
            ParentBackgrond.GestureRecognizers.Add(tapGestureRecognizer);

            Image iconImage = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit,
            };

            // Image source, like every other value here, comes from the bound item; nothing is set
            // directly.
            iconImage.SetBinding(Image.SourceProperty, "DevImage");
            imageGrid.Add(iconImage);

            // EndAndExpand with Start puts this 10x10 rounded dot in the top-right corner of the
            // image cell, shifted down 5 units by its margin.
            BoxView rectangleIcon = new BoxView
            {
                CornerRadius = 5,
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10, // 设置宽度
                HeightRequest = 10, // 设置高度
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            rectangleIcon.SetBinding(BoxView.ColorProperty, new Binding("IsOnlineColor"));
            imageGrid.Add(rectangleIcon);

            // Placed at column 0, row 0, then spanned over rows 0 to 2 so the image fills the
            // 80-unit content height (30+25+25) beside the text.
            ParentBackgrond.Add(imageGrid, 0, 0);
            Grid.SetRowSpan(imageGrid, 3);

            Label nameLabel = new Label
            {

                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // Spanning columns 1 and 2 lets a long name use the right column too, since row 0 has
            // nothing else in column 2; tail truncation keeps it to one line.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.Margin = new Thickness(5, 0, 0, 0);//左上右下margin
            nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            nameLabel.MaxLines = 1;
            nameLabel.FontSize = 14;
            ParentBackgrond.Add(nameLabel);

            Label comCodeLabel = new Label
            {
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            // The code label gets only column 1 because the switch occupies column 2 of the same
            // row.
            Grid.SetRow(comCodeLabel, 1);
            Grid.SetColumn(comCodeLabel, 1);

            comCodeLabel.SetBinding(Label.TextProperty, "ComCode");
            comCodeLabel.FontSize = 14;
            comCodeLabel.Margin = new Thickness(5, 0, 0, 0);//左上右下margin
            comCodeLabel.LineBreakMode = LineBreakMode.TailTruncation;
            comCodeLabel.MaxLines = 1;
            ParentBackgrond.Add(comCodeLabel);
            

            // Single-column holder whose only purpose is to stack the switch and the transparent
            // frame in the same cell.
            Grid subGrid = new Grid();
            Grid.SetRow(subGrid, 1);
            Grid.SetColumn(subGrid, 2);
            subGrid.Margin = new Thickness(0, 0, 0, 0);
            subGrid.ColumnSpacing = 0;
            subGrid.HorizontalOptions = LayoutOptions.End;
            subGrid.Padding = new Thickness(15, 0);
            subGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Switch deviceSwitch = new Switch();

            Grid.SetColumn(deviceSwitch, 0);
            // The switch only displays the bound BooleanValue.
            deviceSwitch.SetBinding(Switch.IsToggledProperty, "BooleanValue");
            deviceSwitch.VerticalOptions = LayoutOptions.Center;
            deviceSwitch.HorizontalOptions = LayoutOptions.Center;
            deviceSwitch.ThumbColor = new Microsoft.Maui.Graphics.Color(0.6901961f, 0.76862746f, 0.87058824f, 1f);
            // Same green as the activity indicator below, so the toggled state and the busy
            // spinner share one colour.
            deviceSwitch.OnColor = new Microsoft.Maui.Graphics.Color(0.19607843137254902f, 0.6745098039215687f, 0.21960784313725488f, 1f);
            deviceSwitch.Scale = 1.4;
            // 创建一个透明的Grid Frame覆盖区域
            var Frame = new Frame
            {
                BorderColor = new Microsoft.Maui.Graphics.Color( 0f, 0f, 0f, 0f),
                BackgroundColor = new Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
            };
            // Same column as the switch and added after it, so the fully transparent frame is
            // drawn on top and taps on the switch area land on the frame and go to Switch_Toggled.
            Grid.SetColumn(Frame, 0);
            var Tapped = new TapGestureRecognizer();
            Tapped.NumberOfTapsRequired = 1;
            Tapped.Tapped += Switch_Toggled;
            Frame.GestureRecognizers.Add(Tapped);

            // 将Switch控件和Frame捕获控件添加到Grid中
            subGrid.Add(deviceSwitch);
            subGrid.Add(Frame);

            // 切换开关加载动画
            var activityIndicator = new ActivityIndicator()
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(5, 0),
                Color = new Microsoft.Maui.Graphics.Color(0.19607843137254902f, 0.6745098039215687f, 0.21960784313725488f, 1f),
                Scale = 1.5,
                BackgroundColor = new Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
            };
            // Shares row 1, column 2 with the switch holder; because it is added to the parent
            // after subGrid, it draws over the switch while Switching1 is true.
            Grid.SetRow(activityIndicator, 1);
            Grid.SetColumn(activityIndicator, 2);
            activityIndicator.SetBinding(IsVisibleProperty, "Switching1");
            // Binding both IsVisible and IsRunning to the same flag keeps the spinner from being
            // visible but idle, or running while hidden.
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching1");

            #region 更新时间
            Label footerLabel = new Label
            {
                FontSize = 12,
                TextColor = Colors.Black,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Update time sits bottom-right, under the switch.
            Grid.SetRow(footerLabel, 2);
            Grid.SetColumn(footerLabel, 2);
            footerLabel.SetBinding(Label.TextProperty, "UpdateTime");
            #endregion

            #region 信号和电池
            // Column widths 22 and 17 fix the two icon slots, while the auto columns size to the
            // power and signal text beside each icon.
            Grid Cellular = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(22) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(17) },
                    new ColumnDefinition { Width = GridLength.Auto}
                }
            };
            // Occupies the bottom content row of the middle column, to the left of the update
            // time.
            Grid.SetRow(Cellular, 2);
            Grid.SetColumn(Cellular, 1);
            Image iconPowerImage = new Image
            {
                Scale = 1.0,
                Aspect = Aspect.AspectFit,
            };
            Grid.SetColumn(iconPowerImage, 0);
            iconPowerImage.SetBinding(Image.SourceProperty, "PowerImage");
            Cellular.Add(iconPowerImage);

            Label labelPowerTitle = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(labelPowerTitle, 1);
            labelPowerTitle.SetBinding(Label.TextProperty, "PowerTitle");
            Cellular.Add(labelPowerTitle);

            Image iconSignalImage = new Image
            {
                Scale = 1.0,
                Aspect = Aspect.AspectFit,
            };
            Grid.SetColumn(iconSignalImage, 2);
            iconSignalImage.SetBinding(Image.SourceProperty, "SignalImage");
            Cellular.Add(iconSignalImage);

            Label labelSignalTitle = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(labelSignalTitle, 3);
            labelSignalTitle.SetBinding(Label.TextProperty, "SignalTitle");
            Cellular.Add(labelSignalTitle);

            #endregion

            // Acts as a separator line: its 10-unit top margin inside the 11-unit row leaves a
            // 1-unit grey strip.
            StackLayout Box_inline = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = new Microsoft.Maui.Graphics.Color(234f / 255f, 235f / 255f, 235f / 255f, 1f)
            };
            Grid.SetRow(Box_inline, 3);
            // No column is set, so it starts at column 0 and spans all three columns across the
            // full width of the entry.
            Grid.SetColumnSpan(Box_inline, 3);
            // 将控件添加到Grid

            ParentBackgrond.Add(subGrid);
            // Added after subGrid so it draws above the switch.
            ParentBackgrond.Add(activityIndicator);

            ParentBackgrond.Add(footerLabel);
            ParentBackgrond.Add(Cellular);
            ParentBackgrond.Add(Box_inline);
           
            // The caller owns the grid and must supply a BindingContext that exposes the bound
            // property names, or those controls stay empty.
            return ParentBackgrond;
        }
    }
}
