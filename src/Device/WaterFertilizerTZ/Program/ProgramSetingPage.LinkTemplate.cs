/*
 * Builds in code the view for one program entry in a list. It is a white two-row grid: the header
 * shows the bound program name and execution status, and a detail panel below lists the trigger
 * condition, maximum open valves, start value and program status. Every displayed value comes from
 * bindings to the item's BindingContext, so the view holds no data of its own. A tap area over the
 * status cell sends taps to CheckBoxView_Tapped. A name scope on the grid registers the checkbox,
 * status label and detail panel so they can be found by name within the item.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

using AgriIotMaui.Models;
using AgriIotMaui.Services;
using Microsoft.Maui.Controls.Internals;

/// <summary>
/// 施肥机程序设置页面
/// </summary>
public partial class ProgramSetingPage : ContentPage, IDataUpdatable
{
    /// <summary>
    /// 程序列表项模板内容
    /// </summary>
    private View CreateProgramItemView()
    {
        var grid = new Grid
        {
            Margin = new Thickness(0, 0, 0, 8),
            Padding = new Thickness(0, 0, 0, 0),
            BackgroundColor = Colors.White,
            RowSpacing = 0
        };
        // Row 0 is 50 units high and holds the header; row 1 at 180 units fits the 1-unit divider
        // plus four 40-unit info rows (1 + 4 × 40 = 161).
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        // 程序名称
        var lblName = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(10, 0, 0, 0),
            FontSize = 14,
            TextColor = Colors.Black
        };
        lblName.SetBinding(Label.TextProperty, "Name");
        Grid.SetRow(lblName, 0);
        Grid.SetColumn(lblName, 0);
        grid.Children.Add(lblName);

        // 执行状态
        var statusLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            Padding = new Thickness(0, 0, 10, 0)
        };
        Grid.SetRow(statusLayout, 0);
        Grid.SetColumn(statusLayout, 1);

        // With IsEnabled false the checkbox is display-only; its checked state and colour follow
        // BStatus and StatusColor from the bound item.
        var checkBox = new CheckBox
        {
            StyleId = "check_box",
            IsEnabled = false,
            Scale = 1
        };
        checkBox.SetBinding(CheckBox.ColorProperty, "StatusColor");
        checkBox.SetBinding(CheckBox.IsCheckedProperty, "BStatus");
        statusLayout.Children.Add(checkBox);

        var lblOpen = new Label
        {
            StyleId = "lbl_open",
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        lblOpen.SetBinding(Label.TextProperty, "StrExecStatus");
        lblOpen.SetBinding(Label.TextColorProperty, "StatusColor");
        statusLayout.Children.Add(lblOpen);
        grid.Children.Add(statusLayout);

        // 状态点击区域
        var tapLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal
        };
        // tapLayout takes the same cell as statusLayout and is added after it, so it is layered
        // above the status display and takes taps there.
        Grid.SetRow(tapLayout, 0);
        Grid.SetColumn(tapLayout, 1);
        var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        tapGesture.Tapped += CheckBoxView_Tapped;
        tapLayout.GestureRecognizers.Add(tapGesture);
        grid.Children.Add(tapLayout);

        // 详细信息
        var slFold = new StackLayout
        {
            StyleId = "slFold",
            Spacing = 0
        };
        Grid.SetRow(slFold, 1);
        Grid.SetColumn(slFold, 0);
        // Spanning both columns gives the detail panel the full item width below the header.
        Grid.SetColumnSpan(slFold, 2);

        // A 1-unit-high coloured StackLayout acts as a divider line, inset 10 units from the left.
        slFold.Children.Add(new StackLayout
        {
            HeightRequest = 1,
            Margin = new Thickness(10, 0, 0, 0),
            BackgroundColor = Color.FromArgb("#EAEBEB")
        });

        // Pairs a fixed title label with the given value label; the value label's EndAndExpand
        // pushes it to the right edge of the 40-unit row.
        StackLayout CreateInfoRow(string title, Label valueLabel)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 0),
                HeightRequest = 40
            };
            row.Children.Add(new Label
            {
                Text = title,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Colors.Black
            });
            row.Children.Add(valueLabel);
            return row;
        }

        Label CreateValueLabel()
        {
            return new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Colors.Black
            };
        }

        var lblTriggerModel = CreateValueLabel();
        lblTriggerModel.SetBinding(Label.TextProperty, "StrTriggerModel");
        slFold.Children.Add(CreateInfoRow("开启条件", lblTriggerModel));

        var lblMaxV = CreateValueLabel();
        lblMaxV.SetBinding(Label.TextProperty, "MaxV");
        slFold.Children.Add(CreateInfoRow("最大开阀数", lblMaxV));

        var lblStartValue = CreateValueLabel();
        // The start value is bound on a gray Span inside FormattedText instead of on Label.Text,
        // so it renders gray while the other values stay black.
        var startValueSpan = new Span { TextColor = Colors.Gray };
        startValueSpan.SetBinding(Span.TextProperty, "StartValue");
        var startValueText = new FormattedString();
        startValueText.Spans.Add(startValueSpan);
        lblStartValue.FormattedText = startValueText;
        slFold.Children.Add(CreateInfoRow("触发启动值", lblStartValue));

        var lblAllExecStatus = CreateValueLabel();
        lblAllExecStatus.SetBinding(Label.TextProperty, "AllExecStatus");
        slFold.Children.Add(CreateInfoRow("程序状态", lblAllExecStatus));

        grid.Children.Add(slFold);

        // The grid gets its own NameScope, and the three elements are registered under the same
        // names as their StyleIds, so lookups by name resolve within this one item rather than
        // against the page.
        var nameScope = new NameScope();
        NameScope.SetNameScope(grid, nameScope);
        ((INameScope)nameScope).RegisterName("check_box", checkBox);
        ((INameScope)nameScope).RegisterName("lbl_open", lblOpen);
        ((INameScope)nameScope).RegisterName("slFold", slFold);

        return grid;
    }
}
