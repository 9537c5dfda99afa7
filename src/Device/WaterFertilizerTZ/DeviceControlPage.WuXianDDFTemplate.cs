/*
 * Holds the page's bindable color settings and builds the row template for one kind of device list
 * item. The template shows the device image with an online dot, name, code, power and signal
 * status, update time, and a valve switch. Each color property raises a change notification when
 * set and returns a fixed hex default while its field is null. The template factory creates fresh
 * views for each row and binds them by property name to that row's item. Taps on the switch go
 * through a transparent Frame laid over it, which calls WuXianDDFSwitchThree_Toggled; the switch's
 * shown position comes only from the BooleanValueThree binding.
 */
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ
{
    public partial class DeviceControlPage : ContentPage
    {

        #region DataTemplateFu
        /// <summary>
        /// A null backing field means "not set", and the getter then returns the default color
        /// instead.
        /// </summary>
        private string _fontColorPrimary;
        public string FontColorPrimary
        {
            // Notification is raised on every set, even when the new value equals the old one.
            set
            {
                _fontColorPrimary = value;
                OnPropertyChanged(nameof(FontColorPrimary));
            }
            // Setting this to null still notifies, and bound views then read "#1F1F1F" again, so
            // null works as a reset to the default.
            get => _fontColorPrimary ?? $"#1F1F1F";
        }
        private string _fontColorSecond;
        public string FontColorSecond
        {
            set
            {
                _fontColorSecond = value;
                OnPropertyChanged(nameof(FontColorSecond));
            }
            // Falls back to the same dark gray as FontColorPrimary when unset.
            get => _fontColorSecond ?? $"#1F1F1F";
        }
        private string _bgColor;
        public string BgColor
        {
            set
            {
                _bgColor = value;
                OnPropertyChanged(nameof(BgColor));
            }
            // Light gray page background when unset.
            get => _bgColor ?? $"#f2f2f2";
        }

        private string _tabBgColor;
        public string TabBgColor
        {
            set
            {
                _tabBgColor = value;
                OnPropertyChanged(nameof(TabBgColor));
            }
            // The tab pair defaults to dark background "#1f1f1f" with orange text "#e27f29".
            get => _tabBgColor ?? $"#1f1f1f";
        }
        private string _tabFontColor;
        public string TabFontColor
        {
            set
            {
                _tabFontColor = value;
                OnPropertyChanged(nameof(TabFontColor));
            }
            get => _tabFontColor ?? $"#e27f29";
        }

        /// <summary>
        ///  悬浮窗背景色
        /// </summary>
        private string _floatBGColor;
        /// <summary>
        /// Defaults to white when unset.
        /// </summary>
        public string FloatBGColor
        {
            set
            {
                _floatBGColor = value;
                OnPropertyChanged(nameof(FloatBGColor));
            }
            get => _floatBGColor ?? $"#FFFFFF";
        }
        /// <summary>
        /// 悬浮窗标题背景颜色
        /// </summary>
        private string _floatTitleColor;
        /// <summary>
        /// Defaults to "#64ccae" when unset.
        /// </summary>
        public string FloatTitleColor
        {
            set
            {
                _floatTitleColor = value;
                OnPropertyChanged(nameof(FloatTitleColor));
            }
            // The null check is done on each read, so there is no cached copy to clear.
            get => _floatTitleColor ?? $"#64ccae";
        }
        /// <summary>
        /// 悬浮窗主要文字
        /// </summary>
        private string _floatTextColor;
        /// <summary>
        /// Defaults to white, the same as FloatBGColor, so the two read the same until one is set.
        /// </summary>
        public string FloatTextColor
        {
            set
            {
                _floatTextColor = value;
                OnPropertyChanged(nameof(FloatTextColor));
            }
            get => _floatTextColor ?? $"#FFFFFF";
        }
        /// <summary>
        ///悬浮窗文字蓝色
        /// </summary>
        private string _floatBodyTextColor;
        /// <summary>
        /// Defaults to "#2e89fc", the same value as CycBGColor1.
        /// </summary>
        public string FloatBodyTextColor
        {
            set
            {
                _floatBodyTextColor = value;
                OnPropertyChanged(nameof(FloatBodyTextColor));
            }
            get => _floatBodyTextColor ?? $"#2e89fc";
        }

        /// <summary>
        /// 周期背景蓝色
        /// </summary>
        private string _cycBGColor1;
        /// <summary>
        /// Defaults to "#2e89fc" when unset.
        /// </summary>
        public string CycBGColor1
        {
            set
            {
                _cycBGColor1 = value;
                OnPropertyChanged(nameof(CycBGColor1));
            }
            get => _cycBGColor1 ?? $"#2e89fc";
        }
        /// <summary>
        /// 周期背景灰色
        /// </summary>
        private string _cycBGColor2;
        /// <summary>
        /// Defaults to "#DDDDDD" when unset.
        /// </summary>
        public string CycBGColor2
        {
            set
            {
                _cycBGColor2 = value;
                OnPropertyChanged(nameof(CycBGColor2));
            }
            get => _cycBGColor2 ?? $"#DDDDDD";
        }
        #endregion

        /// <summary>
        /// Returns a template rather than a view, so a list can call it once per item. All bindings
        /// inside are by string path and resolve against each row's BindingContext, so the item
        /// type must expose those property names. A missing name leaves that view at its default
        /// and throws no error.
        /// </summary>
        private DataTemplate CreateWuXianDDFThreeTemplate()
        {
            // The lambda runs once for each realized row, so every row gets its own views and its
            // own tap subscription.
            return new DataTemplate(() =>
            {
                // Row heights 30, 25, 25 and 11 sum to 91 units, plus a 10-unit top margin. Column
                // 0 is a fixed 60 for the image, column 1 takes the remaining width, and column 2
                // sizes to the switch area.
                var itemGrid = new Grid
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

                // Spans rows 0 to 2 (30+25+25 = 80 units) in the 60-wide column, so the image is
                // fitted into roughly a 60×80 box.
                var imageGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                Grid.SetRow(imageGrid, 0);
                Grid.SetColumn(imageGrid, 0);
                Grid.SetRowSpan(imageGrid, 3);

                var devImage = new Image
                {
                    Scale = 1,
                    Aspect = Aspect.AspectFit
                };
                devImage.SetBinding(Image.SourceProperty, "DevImage");
                imageGrid.Children.Add(devImage);

                // A 10×10 box with corner radius 5 draws as a circle. End and Start place it at
                // the image's top-right corner, 5 units down, and it is added after the image so
                // it draws above it.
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
                itemGrid.Children.Add(imageGrid);

                // Spans columns 1 and 2 in row 0 and is cut to one line with a trailing ellipsis
                // when too long.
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
                Grid.SetColumnSpan(nameLabel, 2);
                nameLabel.SetBinding(Label.TextProperty, "Name");
                itemGrid.Children.Add(nameLabel);

                // Row 1, column 1, sits directly under the name.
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
                itemGrid.Children.Add(comCodeLabel);

                // Row 2 of column 2, right-aligned below the switch area, which takes rows 0 and 1
                // of that column.
                var updateTimeLabel = new Label
                {
                    FontSize = 13,
                    TextColor = Colors.Black,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(updateTimeLabel, 2);
                Grid.SetColumn(updateTimeLabel, 2);
                updateTimeLabel.SetBinding(Label.TextProperty, "ThreeUpdateTime");
                itemGrid.Children.Add(updateTimeLabel);

                // In row 2 beside the update time. Columns are a 22-wide power icon, its text, a
                // 17-wide signal icon, and its text, with 10 units between each.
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
                Grid.SetRow(statusGrid, 2);
                Grid.SetColumn(statusGrid, 1);

                var powerImage = new Image
                {
                    Scale = 1,
                    Aspect = Aspect.AspectFit
                };
                // Icons use fixed-width columns and labels use Auto, so text length moves only the
                // items after it.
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
                itemGrid.Children.Add(statusGrid);

                // Covers rows 0 and 1 of column 2. The label column sizes to its text and the
                // switch grid takes what remains.
                var switchArea = new Grid
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(0, 0, 5, 0)
                };
                Grid.SetRow(switchArea, 0);
                Grid.SetColumn(switchArea, 2);
                Grid.SetRowSpan(switchArea, 2);
                switchArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                switchArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // ElectricName3 is the caption beside the switch. It is padded 5 units on the
                // right to separate it from the switch.
                var electricNameLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    TextColor = Colors.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(0, 0, 5, 0)
                };
                Grid.SetColumn(electricNameLabel, 0);
                electricNameLabel.SetBinding(Label.TextProperty, "ElectricName3");
                switchArea.Children.Add(electricNameLabel);

                // Switch, tap layer and busy indicator all share this grid's single cell and stack
                // in the order added. The grid's enabled state follows the item's IsSwitch value.
                var switchGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star)),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                Grid.SetColumn(switchGrid, 1);
                switchGrid.SetBinding(VisualElement.IsEnabledProperty, "IsSwitch");

                // Scale 1.4 enlarges the drawn switch without changing the space the layout
                // reserves for it.
                var valveSwitch = new Switch
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    ThumbColor = Color.FromArgb("#B0C4DE"),
                    OnColor = Color.FromArgb("#32AC38"),
                    Scale = 1.4
                };
                Grid.SetColumn(valveSwitch, 0);
                // The shown on/off state comes from the item's BooleanValueThree, so after a tap
                // it changes only when the item's value changes.
                valveSwitch.SetBinding(Switch.IsToggledProperty, "BooleanValueThree");
                switchGrid.Children.Add(valveSwitch);

                // Fully transparent border and background keep the switch visible. Because it is
                // added after the switch in the same cell, it sits on top and receives the taps.
                var tapFrame = new Frame
                {
                    BorderColor = Color.FromArgb("#00000000"),
                    BackgroundColor = Color.FromArgb("#00000000")
                };
                Grid.SetColumn(tapFrame, 0);
                var tapGesture = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // Every row subscribes the same page handler. The sender is this frame, whose
                // inherited BindingContext is the row's item, so the handler can tell which device
                // was tapped.
                tapGesture.Tapped += WuXianDDFSwitchThree_Toggled;
                tapFrame.GestureRecognizers.Add(tapGesture);
                switchGrid.Children.Add(tapFrame);

                // Added last, so it draws over the switch and the tap layer in the same cell.
                var switchingIndicator = new ActivityIndicator
                {
                    Color = Color.FromArgb("#32AC38"),
                    Scale = 1,
                    BackgroundColor = Color.FromArgb("#00000000")
                };
                Grid.SetColumn(switchingIndicator, 0);
                // Visibility and spinning are both bound to Switching3, so the spinner appears and
                // animates only while that flag is true.
                switchingIndicator.SetBinding(VisualElement.IsVisibleProperty, "Switching3");
                switchingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "Switching3");
                switchGrid.Children.Add(switchingIndicator);

                switchArea.Children.Add(switchGrid);
                itemGrid.Children.Add(switchArea);

                // Row 3 is 11 units high, and a 10-unit top margin leaves a 1-unit strip. With the
                // #EAEBEB background that strip forms a thin divider line.
                var separator = new StackLayout
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.FromArgb("#EAEBEB")
                };
                Grid.SetRow(separator, 3);
                // With no column set it starts at column 0, and a span of 3 stretches the divider
                // across the full row width.
                Grid.SetColumnSpan(separator, 3);
                itemGrid.Children.Add(separator);

                // The outer grid is the row's root view. Its BindingContext is set per item by the
                // list, and all child bindings resolve through it.
                return itemGrid;
            });
        }
    }
}
