/*
 * Builds in code the visual tree for one device entry that shows four readings, and returns it
 * from LoadDataTemplate. The tree is a root Grid with five fixed-height rows. The first three rows
 * hold the device image, name, code, update time and a power and signal row. The fourth row holds
 * a four-column block of readings, and the fifth holds a thin separator. No data is stored here:
 * every shown value comes from a binding path that is resolved against the BindingContext the tree
 * inherits. Two local static helpers make the eight reading labels uniform. Values go in row 0 and
 * point names in row 1, both in the same column.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
    private sealed partial class FourTempDampItemTemplate
    {
        /// <summary>
        /// Every call builds a new, independent tree and caches nothing. The root Grid is returned
        /// typed as object.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // With RowSpacing 0 the rows add up to 30+25+25+80+11 = 171 units, plus a top margin
            // of 10. Column 0 is a fixed 60 for the image, column 2 is sized by its content, and
            // column 1 takes whatever width is left.
            var root = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(new GridLength(30D)),
                    new RowDefinition(new GridLength(25D)),
                    new RowDefinition(new GridLength(25D)),
                    new RowDefinition(new GridLength(80D)),
                    new RowDefinition(new GridLength(11D))
                },
                Margin = new Thickness(0D, 10D, 0D, 0D),
                Padding = new Thickness(10D, 0D),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(new GridLength(60D)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 10D,
                RowSpacing = 0D
            };
            // Gives this tree its own name scope, so any names registered inside it stay local to
            // this instance.
            NameScope.SetNameScope(root, new NameScope());

            // Device image with the online indicator in its top right corner
            var devImage = new Image
            {
                Scale = 1D,
                Aspect = Aspect.AspectFit
            };
            // "DevImage" and the other paths below are used exactly as written, so each must match
            // a property name on the bound item.
            devImage.SetBinding(Image.SourceProperty, "DevImage");

            // A 10 by 10 box with corner radius 5 is drawn as a circle. It shares imageCell's
            // single cell with the image and is added after it, so it draws on top. End and Start
            // alignment pin it to the top right.
            var onlineDot = new BoxView
            {
                CornerRadius = new CornerRadius(5D),
                Margin = new Thickness(0D, 5D, 0D, 0D),
                WidthRequest = 10D,
                HeightRequest = 10D,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            onlineDot.SetBinding(BoxView.ColorProperty, "IsOnlineColor");

            var imageCell = new Grid
            {
                RowSpacing = 0D,
                ColumnSpacing = 0D
            };
            Grid.SetRow(imageCell, 0);
            Grid.SetColumn(imageCell, 0);
            // Spanning rows 0 to 2 makes the image cell 30+25+25 = 80 tall and 60 wide.
            Grid.SetRowSpan(imageCell, 3);
            imageCell.Children.Add(devImage);
            imageCell.Children.Add(onlineDot);
            root.Children.Add(imageCell);

            var nameLabel = new Label
            {
                Margin = new Thickness(5D, 0D, 0D, 0D),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontSize = 14D,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            // Spanning columns 1 and 2 lets a long name use the width of the update-time column.
            // It is then cut at the end to a single line.
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            root.Children.Add(nameLabel);

            var codeLabel = new Label
            {
                FontSize = 14D,
                Margin = new Thickness(5D, 0D, 0D, 0D),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(codeLabel, 1);
            Grid.SetColumn(codeLabel, 1);
            // The code label sits in column 1 only, so it gets the width that the Auto column
            // leaves over.
            codeLabel.SetBinding(Label.TextProperty, "ComCode");
            root.Children.Add(codeLabel);

            var updateTimeLabel = new Label
            {
                FontSize = 13D,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(updateTimeLabel, 1);
            // This is the only element placed in column 2 alone, so its text width sets the width
            // of the Auto column. A longer update time narrows the code label and the status row.
            Grid.SetColumn(updateTimeLabel, 2);
            updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
            root.Children.Add(updateTimeLabel);

            // Power and signal status
            var statusGrid = new Grid
            {
                RowSpacing = 0D,
                ColumnSpacing = 10D,
                Margin = new Thickness(5D, 0D, 0D, 0D),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(new GridLength(22D)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(17D)),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            // The status row sits beside the image under the code. Its fixed columns of 22 and 17
            // hold the power and signal icons, and each icon is followed by an Auto column for its
            // caption.
            Grid.SetRow(statusGrid, 2);
            Grid.SetColumn(statusGrid, 1);

            var powerImage = new Image
            {
                Scale = 1D,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(powerImage, 0);
            powerImage.SetBinding(Image.SourceProperty, "PowerImage");
            statusGrid.Children.Add(powerImage);

            var powerTitle = new Label
            {
                FontSize = 13D,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(powerTitle, 1);
            powerTitle.SetBinding(Label.TextProperty, "PowerTitle");
            statusGrid.Children.Add(powerTitle);

            var signalImage = new Image
            {
                Scale = 1D,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(signalImage, 2);
            signalImage.SetBinding(Image.SourceProperty, "SignalImage");
            statusGrid.Children.Add(signalImage);

            var signalTitle = new Label
            {
                FontSize = 13D,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(signalTitle, 3);
            signalTitle.SetBinding(Label.TextProperty, "SignalTitle");
            statusGrid.Children.Add(signalTitle);

            root.Children.Add(statusGrid);

            // Four readings, value above the point name
            var readingsGrid = new Grid
            {
                Margin = new Thickness(10D, 0D),
                RowSpacing = 0D,
                ColumnSpacing = 0D,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            // The readings block takes the 80-unit row 3 and spans all three root columns,
            // including the one under the image. Its two star rows split that height into 40 each,
            // and its four star columns share the width equally.
            Grid.SetRow(readingsGrid, 3);
            Grid.SetColumn(readingsGrid, 0);
            Grid.SetColumnSpan(readingsGrid, 3);

            // Each value and its point name use the same column index, which stacks them. For
            // example, FullValue2 and PointName2 both go in column 1.
            readingsGrid.Children.Add(CreateValueLabel("FullValue", 0));
            readingsGrid.Children.Add(CreatePointLabel("PointName", 0));
            readingsGrid.Children.Add(CreateValueLabel("FullValue2", 1));
            readingsGrid.Children.Add(CreatePointLabel("PointName2", 1));
            readingsGrid.Children.Add(CreateValueLabel("FullValueThree", 2));
            readingsGrid.Children.Add(CreatePointLabel("PointName3", 2));
            readingsGrid.Children.Add(CreateValueLabel("FullValueFour", 3));
            readingsGrid.Children.Add(CreatePointLabel("PointName4", 3));

            root.Children.Add(readingsGrid);

            // The StackLayout stays empty and only shows its background color. In the 11-unit row
            // 4, its top margin of 10 leaves about 1 unit visible, which draws a thin divider
            // line.
            var separator = new StackLayout
            {
                Margin = new Thickness(0D, 10D, 0D, 0D),
                BackgroundColor = new Color(0.91764706f, 0.92156863f, 0.92156863f, 1f)
            };
            Grid.SetRow(separator, 4);
            // No column is set, so the divider starts at column 0 and spans all three columns.
            Grid.SetColumnSpan(separator, 3);
            root.Children.Add(separator);

            // The local functions below are declared after this return but can still be called
            // earlier in the method.
            return root;

            // Makes a bold green, centered label for row 0 of the readings block and binds its
            // text to the given path. Because it is static, it captures nothing from the enclosing
            // method.
            static Label CreateValueLabel(string path, int column)
            {
                var label = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#32AC38"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14D
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, column);
                label.SetBinding(Label.TextProperty, path);
                return label;
            }

            // Makes a plain black, centered label for row 1, under the value in the same column,
            // and binds its text to the given path.
            static Label CreatePointLabel(string path, int column)
            {
                var label = new Label
                {
                    TextColor = Colors.Black,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14D
                };
                Grid.SetRow(label, 1);
                Grid.SetColumn(label, column);
                label.SetBinding(Label.TextProperty, path);
                return label;
            }
        }
    }
}
