/*
 * Builds, in code, the visual tree for one item of a two-channel device list: a device picture
 * with an online dot, text rows for name, code and time, power and signal readouts, and two
 * side-by-side switch panels, each with its own busy spinner. LoadDataTemplate assembles the tree
 * from nested Grids. It uses Place to set each child's row, column and spans, and Bind to attach a
 * path-only binding, so every value shown comes from whatever BindingContext the root Grid
 * receives. Taps on the two switch areas go to two handlers reached through root, one per channel.
 * The IsSwitch, Switching1 and Switching2 values decide whether the panels are enabled and whether
 * each spinner shows.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ
{
    public partial class DeviceControlPage : global::Microsoft.Maui.Controls.ContentPage
    {
        private sealed partial class ShuangLuFanKuiItemTemplate
        {
            /// <summary>
            /// Each call returns a new Grid with new gesture recognizers, so no view or recognizer
            /// is shared between list items. The object return type matches the Func&lt;object&gt;
            /// loader that a DataTemplate constructor accepts. Every Binding here has a path but no
            /// source, so nothing shows until the root Grid, or an ancestor it inherits from, gets
            /// a BindingContext with properties of these names. A property that is missing leaves
            /// its target at the default value.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Recognizer for the first channel. It is attached to a transparent Frame laid
                // over that channel's Switch, not to the Switch itself, and one tap is enough to
                // raise Tapped.
                var firstSwitchTap = new global::Microsoft.Maui.Controls.TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The handler is reached through root, so every item built by this template
                // reports first-channel taps to the same method. The sender it receives is the
                // Frame carrying the recognizer, and that Frame inherits this item's
                // BindingContext.
                firstSwitchTap.Tapped += root.ShuangLuFanKuiSwitch_Toggled;

                // Second-channel recognizer. It is built the same way, but is attached to the
                // Frame over the right-hand switch.
                var secondSwitchTap = new global::Microsoft.Maui.Controls.TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // A separate handler keeps the two channels apart: a tap on the right-hand panel
                // never reaches the first-channel method.
                secondSwitchTap.Tapped += root.ShuangLuFanKuiSwitchTwo_Toggled;

                // Outer layout has three columns (60 units fixed, star, auto) with 10 spacing and
                // 10 horizontal padding. It has five fixed rows of 30, 25, 25, 90 and 11 with no
                // row spacing, so every item is 30+25+25+90+11 = 181 units tall plus its 10-unit
                // top margin, whatever the bound text.
                return new global::Microsoft.Maui.Controls.Grid
                {
                    Children = {
                        Place(new global::Microsoft.Maui.Controls.Grid
                        {
                            // This inner grid has no definitions, and neither child is placed, so
                            // both share its single cell and the dot is drawn over the picture.
                            // Through the outer rowSpan of 3 the cell is 60 units wide and
                            // 30+25+25 = 80 units high.
                            Children = {
                                Bind(new global::Microsoft.Maui.Controls.Image
                                {
                                    Scale = 1,
                                    Aspect = global::Microsoft.Maui.Aspect.AspectFit
                                }, global::Microsoft.Maui.Controls.Image.SourceProperty, "DevImage"),
                                Bind(new global::Microsoft.Maui.Controls.BoxView
                                {
                                    // A 10 by 10 box with corner radius 5 draws as a circle.
                                    // EndAndExpand with Start pins it to the top-right of the
                                    // picture cell, 5 units below the top edge, and its fill
                                    // follows IsOnlineColor.
                                    CornerRadius = new global::Microsoft.Maui.CornerRadius(5),
                                    Margin = new global::Microsoft.Maui.Thickness(0, 5, 0, 0),
                                    WidthRequest = 10,
                                    HeightRequest = 10,
                                    HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand,
                                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Start
                                }, global::Microsoft.Maui.Controls.BoxView.ColorProperty, "IsOnlineColor")
                            },
                            RowSpacing = 0,
                            ColumnSpacing = 0
                        }, 0, 0, rowSpan: 3),
                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                        {
                            // Spans the star and auto columns of row 0. One line with tail
                            // truncation keeps a long name on a single line ending in an ellipsis,
                            // instead of wrapping inside the fixed 30-unit row.
                            Margin = new global::Microsoft.Maui.Thickness(5, 0, 0, 0),
                            LineBreakMode = global::Microsoft.Maui.LineBreakMode.TailTruncation,
                            MaxLines = 1,
                            FontSize = 14,
                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start,
                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "Name"), 0, 1, columnSpan: 2),
                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                        {
                            // ComCode takes the star column of row 1 and LastDate the auto column
                            // beside it. The date is sized to its text and the code gets the width
                            // that is left.
                            FontSize = 14,
                            Margin = new global::Microsoft.Maui.Thickness(5, 0, 0, 0),
                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start,
                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "ComCode"), 1, 1),
                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                        {
                            // End alignment keeps the date flush with the right edge of the item,
                            // under the end of the name.
                            FontSize = 13,
                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.End,
                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "LastDate"), 1, 2),
                        Place(new global::Microsoft.Maui.Controls.Grid
                        {
                            // Power and signal readout for row 2, column 1. The images sit in
                            // fixed 22- and 17-unit columns, and each label sits in an auto column
                            // right after its image, with 10 units between columns. The two pairs
                            // stay packed from the left whatever the label lengths.
                            Children = {
                                Place(Bind(new global::Microsoft.Maui.Controls.Image
                                {
                                    Scale = 1,
                                    Aspect = global::Microsoft.Maui.Aspect.AspectFit
                                }, global::Microsoft.Maui.Controls.Image.SourceProperty, "PowerImage"), 0, 0),
                                Place(Bind(new global::Microsoft.Maui.Controls.Label
                                {
                                    FontSize = 13,
                                    TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                                    HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                                }, global::Microsoft.Maui.Controls.Label.TextProperty, "PowerTitle"), 0, 1),
                                Place(Bind(new global::Microsoft.Maui.Controls.Image
                                {
                                    Scale = 1,
                                    Aspect = global::Microsoft.Maui.Aspect.AspectFit
                                }, global::Microsoft.Maui.Controls.Image.SourceProperty, "SignalImage"), 0, 2),
                                Place(Bind(new global::Microsoft.Maui.Controls.Label
                                {
                                    FontSize = 13,
                                    TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                                    HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start
                                }, global::Microsoft.Maui.Controls.Label.TextProperty, "SignalTitle"), 0, 3)
                            },
                            ColumnSpacing = 10,
                            Margin = new global::Microsoft.Maui.Thickness(5, 0, 0, 0),
                            ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                            {
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = new global::Microsoft.Maui.GridLength(22, global::Microsoft.Maui.GridUnitType.Absolute)
                                },
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = global::Microsoft.Maui.GridLength.Auto
                                },
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = new global::Microsoft.Maui.GridLength(17, global::Microsoft.Maui.GridUnitType.Absolute)
                                },
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = global::Microsoft.Maui.GridLength.Auto
                                }
                            },
                            RowSpacing = 0
                        }, 2, 1),
                        Place(new global::Microsoft.Maui.Controls.Grid
                        {
                            // Two-channel panel in row 3, across all three outer columns with a
                            // 10-unit side margin. The first channel goes in column 0, a 1-unit
                            // divider in column 1 and the second channel in column 2. Both channel
                            // columns are star-sized, so they split the remaining width equally.
                            Children = {
                                Place(new global::Microsoft.Maui.Controls.Grid
                                {
                                    // First-channel grid: a star column on the left for the switch
                                    // and an auto column on the right for labels. Its rows are
                                    // star, 30 and 20, and its row spacing is left at the default
                                    // of 0, so inside the 90-unit panel row the star row gets 90 −
                                    // 30 − 20 = 40 units.
                                    Children = {
                                        Place(Bind(new global::Microsoft.Maui.Controls.Grid
                                        {
                                            // This wrapper holds the Switch, the tap Frame and the
                                            // spinner in one cell. They are drawn in that order,
                                            // so each later child lies over the earlier ones.
                                            // IsEnabled is bound to IsSwitch, so the switch and
                                            // its tap frame are enabled or disabled together.
                                            Children = {
                                                Place(Bind(new global::Microsoft.Maui.Controls.Switch
                                                {
                                                    // The Switch shows BooleanValue. Because the
                                                    // transparent Frame covers the same cell, a tap
                                                    // reaches the Frame's recognizer instead of flipping
                                                    // the switch directly. Scale 1.4 enlarges it by 40%
                                                    // around its centre without changing the layout
                                                    // space it takes.
                                                    HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand,
                                                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                                                    ThumbColor = global::Microsoft.Maui.Graphics.Color.FromRgb(176, 196, 222),
                                                    OnColor = global::Microsoft.Maui.Graphics.Color.FromRgb(50, 172, 56),
                                                    Scale = 1.4
                                                }, global::Microsoft.Maui.Controls.Switch.IsToggledProperty, "BooleanValue"), 0, 0),
                                                Place(new global::Microsoft.Maui.Controls.Frame
                                                {
                                                    // Border and background with alpha 0 make the Frame
                                                    // invisible while it still takes the touch. Without
                                                    // it the recognizer would have nothing to attach to,
                                                    // and the first-channel handler would never run.
                                                    BorderColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
                                                    BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
                                                    GestureRecognizers = { firstSwitchTap }
                                                }, 0, 0),
                                                Place(Bind(Bind(new global::Microsoft.Maui.Controls.ActivityIndicator
                                                {
                                                    // Added last, so it draws over the switch and the
                                                    // Frame. IsVisible and IsRunning are both bound to
                                                    // Switching1, so the spinner only appears and
                                                    // animates while that value is true; when it is
                                                    // hidden it takes no input.
                                                    Color = global::Microsoft.Maui.Graphics.Color.FromRgb(50, 172, 56),
                                                    Scale = 1.5,
                                                    BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f)
                                                }, global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, "Switching1"),
                                                global::Microsoft.Maui.Controls.ActivityIndicator.IsRunningProperty, "Switching1"), 0, 0)
                                            },
                                            ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                                            {
                                                // A single star column stretches all three overlaid
                                                // children across the full width of the cell.
                                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                                {
                                                    Width = global::Microsoft.Maui.GridLength.Star
                                                }
                                            },
                                            RowSpacing = 0,
                                            ColumnSpacing = 0
                                        }, global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, "IsSwitch"), 0, 0),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            // PointName takes the auto column of row 0, vertically
                                            // centred beside the switch and right-aligned toward
                                            // the divider.
                                            FontSize = 14,
                                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.End,
                                            VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "PointName"), 0, 1),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Image
                                        {
                                            // Row 1 pairs an image bound to Image2, 40 units wide
                                            // and left-aligned, with the PointName2 label in the
                                            // auto column. The binding paths are fixed strings, so
                                            // the item must expose these exact property names for
                                            // anything to show.
                                            Aspect = global::Microsoft.Maui.Aspect.AspectFit,
                                            Scale = 1,
                                            WidthRequest = 40,
                                            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Start
                                        }, global::Microsoft.Maui.Controls.Image.SourceProperty, "Image2"), 1, 0),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            FontSize = 14,
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Start,
                                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.End
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "PointName2"), 1, 1),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            // UpdateTime spans both columns of the 20-unit bottom
                                            // row. It is right-aligned, so it ends next to the
                                            // divider.
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                            FontSize = 12,
                                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.End,
                                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "UpdateTime"), 2, 0, columnSpan: 2)
                                    },
                                    ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                                    {
                                        new global::Microsoft.Maui.Controls.ColumnDefinition
                                        {
                                            Width = global::Microsoft.Maui.GridLength.Star
                                        },
                                        new global::Microsoft.Maui.Controls.ColumnDefinition
                                        {
                                            Width = global::Microsoft.Maui.GridLength.Auto
                                        }
                                    },
                                    RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection
                                    {
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            Height = global::Microsoft.Maui.GridLength.Star
                                        },
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            // The 30- and 20-unit rows are fixed, so the label and
                                            // timestamp rows keep their height and only the switch
                                            // row absorbs any change in the panel height.
                                            Height = new global::Microsoft.Maui.GridLength(30, global::Microsoft.Maui.GridUnitType.Absolute)
                                        },
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            Height = new global::Microsoft.Maui.GridLength(20, global::Microsoft.Maui.GridUnitType.Absolute)
                                        }
                                    },
                                    BackgroundColor = global::Microsoft.Maui.Graphics.Colors.Blue
                                }, 0, 0),
                                Place(new global::Microsoft.Maui.Controls.Grid
                                {
                                    // The second-channel grid mirrors the first. Its columns are
                                    // auto then star, so the switch moves to the right-hand star
                                    // column and the labels move to the left. It binds PointName3,
                                    // PointName4, Image4, UpdateTime2, BooleanValue3 and
                                    // Switching2. Its wrapper binds IsEnabled to the same
                                    // IsSwitch, so both channels are enabled or disabled together.
                                    Children = {
                                        Place(Bind(new global::Microsoft.Maui.Controls.Grid
                                        {
                                            Children = {
                                                Place(Bind(new global::Microsoft.Maui.Controls.Switch
                                                {
                                                    // End alignment puts this switch at the outer right
                                                    // edge, mirroring the first channel's StartAndExpand
                                                    // switch on the outer left.
                                                    HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.End,
                                                    VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                                                    ThumbColor = global::Microsoft.Maui.Graphics.Color.FromRgb(176, 196, 222),
                                                    OnColor = global::Microsoft.Maui.Graphics.Color.FromRgb(50, 172, 56),
                                                    Scale = 1.4
                                                }, global::Microsoft.Maui.Controls.Switch.IsToggledProperty, "BooleanValue3"), 0, 0),
                                                Place(new global::Microsoft.Maui.Controls.Frame
                                                {
                                                    // Same invisible overlay as in the first channel,
                                                    // but its recognizer sends taps to the
                                                    // second-channel handler.
                                                    BorderColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
                                                    BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f),
                                                    GestureRecognizers = { secondSwitchTap }
                                                }, 0, 0),
                                                Place(Bind(Bind(new global::Microsoft.Maui.Controls.ActivityIndicator
                                                {
                                                    // Shown and running only while Switching2 is true,
                                                    // independently of Switching1, so each channel shows
                                                    // its own busy state.
                                                    Color = global::Microsoft.Maui.Graphics.Color.FromRgb(50, 172, 56),
                                                    Scale = 1.5,
                                                    BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f)
                                                }, global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, "Switching2"),
                                                global::Microsoft.Maui.Controls.ActivityIndicator.IsRunningProperty, "Switching2"), 0, 0)
                                            },
                                            ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                                            {
                                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                                {
                                                    Width = global::Microsoft.Maui.GridLength.Star
                                                }
                                            },
                                            RowSpacing = 0,
                                            ColumnSpacing = 0
                                        }, global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, "IsSwitch"), 0, 1),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            // The third channel's name, beside this point's BooleanValue3 switch.
                                            FontSize = 14,
                                            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Start,
                                            VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "PointName3"), 0, 0),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            // PointName4 sits in row 1, column 0, left-aligned,
                                            // with Image4 right-aligned in the star column beside
                                            // it. The layout is the mirror of Image2 and
                                            // PointName2 in the first channel.
                                            FontSize = 14,
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "PointName4"), 1, 0),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Image
                                        {
                                            Aspect = global::Microsoft.Maui.Aspect.AspectFit,
                                            Scale = 1,
                                            WidthRequest = 40,
                                            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.End
                                        }, global::Microsoft.Maui.Controls.Image.SourceProperty, "Image4"), 1, 1),
                                        Place(Bind(new global::Microsoft.Maui.Controls.Label
                                        {
                                            // UpdateTime2 is start-aligned where UpdateTime is
                                            // end-aligned, so both timestamps sit beside the
                                            // divider.
                                            TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
                                            FontSize = 12,
                                            HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start,
                                            VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center
                                        }, global::Microsoft.Maui.Controls.Label.TextProperty, "UpdateTime2"), 2, 0, columnSpan: 2)
                                    },
                                    ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                                    {
                                        new global::Microsoft.Maui.Controls.ColumnDefinition
                                        {
                                            Width = global::Microsoft.Maui.GridLength.Auto
                                        },
                                        new global::Microsoft.Maui.Controls.ColumnDefinition
                                        {
                                            Width = global::Microsoft.Maui.GridLength.Star
                                        }
                                    },
                                    RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection
                                    {
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            Height = global::Microsoft.Maui.GridLength.Star
                                        },
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            Height = new global::Microsoft.Maui.GridLength(30, global::Microsoft.Maui.GridUnitType.Absolute)
                                        },
                                        new global::Microsoft.Maui.Controls.RowDefinition
                                        {
                                            Height = new global::Microsoft.Maui.GridLength(20, global::Microsoft.Maui.GridUnitType.Absolute)
                                        }
                                    },
                                    BackgroundColor = global::Microsoft.Maui.Graphics.Colors.Red
                                }, 0, 2),
                                Place(new global::Microsoft.Maui.Controls.Label
                                {
                                    // The divider is an empty Label filling the 1-unit middle
                                    // column with a light gray background. Its −5 top and 5 bottom
                                    // margins shift it up 5 units, so in the 90-unit row it runs
                                    // from 5 above the top of the cell to 85.
                                    BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromRgb(234, 235, 235),
                                    Margin = new global::Microsoft.Maui.Thickness(0, -5, 0, 5)
                                }, 0, 1)
                            },
                            ColumnSpacing = 10,
                            Margin = new global::Microsoft.Maui.Thickness(10, 0),
                            ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                            {
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = global::Microsoft.Maui.GridLength.Star
                                },
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    // With 10 units of column spacing on each side, this 1-unit
                                    // column keeps the divider 10 units from each channel panel.
                                    Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Absolute)
                                },
                                new global::Microsoft.Maui.Controls.ColumnDefinition
                                {
                                    Width = global::Microsoft.Maui.GridLength.Star
                                }
                            }
                        }, 3, 0, columnSpan: 3),
                        Place(new global::Microsoft.Maui.Controls.StackLayout
                        {
                            // The last row is 11 units tall and this empty StackLayout has a
                            // 10-unit top margin, so only an 11 − 10 = 1 unit light gray band
                            // shows, separating this item from the next.
                            Margin = new global::Microsoft.Maui.Thickness(0, 10, 0, 0),
                            BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromRgb(234, 235, 235)
                        }, 4, 0, columnSpan: 3)
                    },
                    Margin = new global::Microsoft.Maui.Thickness(0, 10, 0, 0),
                    Padding = new global::Microsoft.Maui.Thickness(10, 0),
                    ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
                    {
                        // The 60-unit column holds only the picture-and-dot cell. The channel
                        // panel and the separator span past it into the other two columns.
                        new global::Microsoft.Maui.Controls.ColumnDefinition
                        {
                            Width = new global::Microsoft.Maui.GridLength(60, global::Microsoft.Maui.GridUnitType.Absolute)
                        },
                        new global::Microsoft.Maui.Controls.ColumnDefinition
                        {
                            Width = global::Microsoft.Maui.GridLength.Star
                        },
                        new global::Microsoft.Maui.Controls.ColumnDefinition
                        {
                            Width = global::Microsoft.Maui.GridLength.Auto
                        }
                    },
                    ColumnSpacing = 10,
                    RowSpacing = 0,
                    RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection
                    {
                        new global::Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = new global::Microsoft.Maui.GridLength(30, global::Microsoft.Maui.GridUnitType.Absolute)
                        },
                        new global::Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = new global::Microsoft.Maui.GridLength(25, global::Microsoft.Maui.GridUnitType.Absolute)
                        },
                        new global::Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = new global::Microsoft.Maui.GridLength(25, global::Microsoft.Maui.GridUnitType.Absolute)
                        },
                        new global::Microsoft.Maui.Controls.RowDefinition
                        {
                            // The 90-unit row holds the two-channel panel, and the star and fixed
                            // rows of both channel grids share this height.
                            Height = new global::Microsoft.Maui.GridLength(90, global::Microsoft.Maui.GridUnitType.Absolute)
                        },
                        new global::Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = new global::Microsoft.Maui.GridLength(11, global::Microsoft.Maui.GridUnitType.Absolute)
                        }
                    }
                };
            }

            /// <summary>
            /// Sets a view's Grid row, column and spans, then returns the same view, so it can be
            /// positioned inline inside a Children initializer. Rows and columns are zero-based and
            /// the spans default to 1. The values only take effect once the view is a child of a
            /// Grid.
            /// </summary>
            private static T Place<T>(T view, int row, int column, int rowSpan = 1, int columnSpan = 1)
                where T : global::Microsoft.Maui.Controls.BindableObject
            {
                global::Microsoft.Maui.Controls.Grid.SetRow(view, row);
                global::Microsoft.Maui.Controls.Grid.SetColumn(view, column);
                // Spans are written even when they are 1, so calling Place again on the same view
                // replaces an earlier span instead of keeping it.
                global::Microsoft.Maui.Controls.Grid.SetRowSpan(view, rowSpan);
                global::Microsoft.Maui.Controls.Grid.SetColumnSpan(view, columnSpan);
                return view;
            }

            /// <summary>
            /// Attaches a Binding that has only a path, so it resolves against the target's
            /// BindingContext, which is inherited from its parents. Because it returns the target,
            /// calls can nest, as the spinners do to bind both IsVisible and IsRunning to one path.
            /// </summary>
            private static T Bind<T>(T target, global::Microsoft.Maui.Controls.BindableProperty property, string path)
                where T : global::Microsoft.Maui.Controls.BindableObject
            {
                // SetBinding replaces any earlier binding on the same property, so binding one
                // property twice keeps only the last path.
                target.SetBinding(property, new global::Microsoft.Maui.Controls.Binding(path));
                return target;
            }
        }
    }
}
