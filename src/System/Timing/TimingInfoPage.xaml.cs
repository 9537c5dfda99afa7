/*
 * Builds the page's whole view tree in code: a title bar with a back tap area, details bound from
 * the binding context, two bound lists and a delete-program tap target inside one scroll view.
 */
using System;
#nullable enable
namespace AgriIotMaui.Pages.System.Timing;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Pages\\System\\Timing\\TimingInfoPage.xaml")]
public partial class TimingInfoPage : global::Microsoft.Maui.Controls.ContentPage
{
    /// <summary>
    /// Must run before lblName, lvw_timespans or lvw_points are used, since it assigns them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("lblName")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("lvw_timespans")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("lvw_points")]
    private void InitializeComponent()
    {
        this.SetValue(global::Microsoft.Maui.Controls.NavigationPage.HasBackButtonProperty, false);
        var __rootStack1 = new global::Microsoft.Maui.Controls.Grid{Margin = new global::Microsoft.Maui.Thickness(0, 0, 10, 0), ColumnSpacing = 0, ColumnDefinitions = [new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(60)}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(60)}]};
        var __btnBack2 = new global::Microsoft.Maui.Controls.ImageButton{Source = "back_white.png", Aspect = global::Microsoft.Maui.Aspect.AspectFit, Scale = .6, Margin = new global::Microsoft.Maui.Thickness(-10, 0, 0, 0), HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center};
        var __gridBack3 = new global::Microsoft.Maui.Controls.Grid{ColumnDefinitions = [new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}]};
        __gridBack3.Add(__btnBack2, 0, 0);
        __rootStack1.Add(__gridBack3, 0, 0);
        var __tapBack = new global::Microsoft.Maui.Controls.TapGestureRecognizer{NumberOfTapsRequired = 1};
        __tapBack.Tapped += IbtnBack_Click;
        var __frameBack4 = new global::Microsoft.Maui.Controls.Frame{BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0f, 0f, 0f, 0f), GestureRecognizers = {__tapBack}};
        __rootStack1.Add(__frameBack4, 0, 0);
        var __lblName5 = new global::Microsoft.Maui.Controls.Label{Text = "定时程序信息", TextColor = global::Microsoft.Maui.Graphics.Colors.White, FontSize = 14, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center, HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center};
        __rootStack1.Add(__lblName5, 1, 0);
        lblName = __lblName5;
        this.SetValue(global::Microsoft.Maui.Controls.NavigationPage.TitleViewProperty, __rootStack1);
        var __contentView6 = new global::Microsoft.Maui.Controls.StackLayout{Spacing = 0, BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        var __gridContainer7 = new global::Microsoft.Maui.Controls.Grid{Padding = new global::Microsoft.Maui.Thickness(10, 0), HeightRequest = 200, MinimumHeightRequest = 200, RowSpacing = 0, ColumnSpacing = 5, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, RowDefinitions = {new global::Microsoft.Maui.Controls.RowDefinition{Height = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(1)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(1)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(1)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(1)}}, ColumnDefinitions = {new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(100)}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(70)}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}}};
        var __lbl分组8 = new global::Microsoft.Maui.Controls.Label{Text = "所属组织", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridContainer7.Add(__lbl分组8, 0, 0);
        var __lbl_Group9 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __lbl_Group9.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("GroupName"));
        __gridContainer7.Add(__lbl_Group9, 1, 0);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__lbl_Group9, 2);
        var __lineHorizontal110 = new global::Microsoft.Maui.Controls.StackLayout{BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        __gridContainer7.Add(__lineHorizontal110, 0, 1);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__lineHorizontal110, 4);
        var __lbl程序名称12 = new global::Microsoft.Maui.Controls.Label{Text = "程序名称", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridContainer7.Add(__lbl程序名称12, 0, 2);
        var __lbl_Name13 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __lbl_Name13.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
        __gridContainer7.Add(__lbl_Name13, 1, 2);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__lbl_Name13, 2);
        var __lineHorizontal214 = new global::Microsoft.Maui.Controls.StackLayout{BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        __gridContainer7.Add(__lineHorizontal214, 0, 3);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__lineHorizontal214, 4);
        var __lbl开启日期16 = new global::Microsoft.Maui.Controls.Label{Text = "开启日期", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridContainer7.Add(__lbl开启日期16, 0, 4);
        var __lbl_StartDate17 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __lbl_StartDate17.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("StartDate"));
        __gridContainer7.Add(__lbl_StartDate17, 1, 4);
        var __lbl结束日期18 = new global::Microsoft.Maui.Controls.Label{Text = "结束日期", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridContainer7.Add(__lbl结束日期18, 2, 4);
        var __lbl_EndDate19 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __lbl_EndDate19.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("EndDate"));
        __gridContainer7.Add(__lbl_EndDate19, 3, 4);
        var __line结束日期20 = new global::Microsoft.Maui.Controls.StackLayout{BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        __gridContainer7.Add(__line结束日期20, 0, 5);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__line结束日期20, 4);
        var __lbl间隔天数22 = new global::Microsoft.Maui.Controls.Label{Text = "间隔天数", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridContainer7.Add(__lbl间隔天数22, 0, 6);
        var __spanMode = new global::Microsoft.Maui.Controls.Span();
        __spanMode.SetBinding(global::Microsoft.Maui.Controls.Span.TextProperty, new global::Microsoft.Maui.Controls.Binding("Mode"));
        var __lblInterval23 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, Text = "0 ", VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __lblInterval23.FormattedText = new global::Microsoft.Maui.Controls.FormattedString{Spans = {new global::Microsoft.Maui.Controls.Span{Text = "隔 ", TextColor = global::Microsoft.Maui.Graphics.Colors.Black}, __spanMode, new global::Microsoft.Maui.Controls.Span{Text = " 天", TextColor = global::Microsoft.Maui.Graphics.Colors.Black}}};
        __gridContainer7.Add(__lblInterval23, 1, 6);
        var __lineHorizontal324 = new global::Microsoft.Maui.Controls.StackLayout{BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        __gridContainer7.Add(__lineHorizontal324, 0, 7);
        global::Microsoft.Maui.Controls.Grid.SetColumnSpan(__lineHorizontal324, 4);
        __contentView6.Add(__gridContainer7);
        var __lblPointsTitle25 = new global::Microsoft.Maui.Controls.Label{BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, Text = "添加时间段(开启时间—开启时长)", HeightRequest = 45, TextColor = global::Microsoft.Maui.Graphics.Colors.Gray, FontSize = 14, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __contentView6.Add(__lblPointsTitle25);
        var __lineX26 = new global::Microsoft.Maui.Controls.StackLayout{HeightRequest = 1, Margin = new global::Microsoft.Maui.Thickness(10, 0, 0, 0), BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f)};
        __contentView6.Add(__lineX26);
        var __lvw_timespans27 = new global::Microsoft.Maui.Controls.ListView(global::Microsoft.Maui.Controls.ListViewCachingStrategy.RecycleElement){MinimumHeightRequest = 100, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand, RowHeight = 50, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White};
        __lvw_timespans27.SetBinding(global::Microsoft.Maui.Controls.ListView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("Spans"));
        __lvw_timespans27.SelectionMode = global::Microsoft.Maui.Controls.ListViewSelectionMode.None;
        var __dt34 = new global::Microsoft.Maui.Controls.DataTemplate(() =>
        {
            var __element35 = new global::Microsoft.Maui.Controls.Grid{Padding = new global::Microsoft.Maui.Thickness(10, 0), ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, RowDefinitions = [new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(45)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(40)}], ColumnDefinitions = [new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(60)}]};
            var __lblPoints36 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblPoints36.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("StartTime"));
            __element35.Add(__lblPoints36, 0, 0);
            var __lblDevice37 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblDevice37.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Duration"));
            __element35.Add(__lblDevice37, 0, 1);
            var __lblPoint38 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblPoint38.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Point"));
            __element35.Add(__lblPoint38, 1, 1);
            var __lblExecTime39 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, Padding = new global::Microsoft.Maui.Thickness(10, 0, 0, 0), VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblExecTime39.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ExecTime"));
            __element35.Add(__lblExecTime39, 2, 1);
            return new global::Microsoft.Maui.Controls.ViewCell{View = __element35};
        }
        );
        __lvw_timespans27.ItemTemplate = __dt34;
        __contentView6.Add(__lvw_timespans27);
        lvw_timespans = __lvw_timespans27;
        var __gridPointsHeader28 = new global::Microsoft.Maui.Controls.Grid{ColumnSpacing = 0, RowSpacing = 0, Padding = new global::Microsoft.Maui.Thickness(10, 0), BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, RowDefinitions = [new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(45)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(40)}], ColumnDefinitions = [new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(60)}]};
        var __lblPoints30 = new global::Microsoft.Maui.Controls.Label{Text = "关联测点", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __gridPointsHeader28.Add(__lblPoints30, 0, 0);
        var __lblDevice31 = new global::Microsoft.Maui.Controls.Label{Text = "设备", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __gridPointsHeader28.Add(__lblDevice31, 0, 1);
        var __lblPoint32 = new global::Microsoft.Maui.Controls.Label{Text = "控制点", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
        __gridPointsHeader28.Add(__lblPoint32, 1, 1);
        var __lblExecTime33 = new global::Microsoft.Maui.Controls.Label{Text = "时间", FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, Padding = new global::Microsoft.Maui.Thickness(10, 0, 0, 0), VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center};
        __gridPointsHeader28.Add(__lblExecTime33, 2, 1);
        __contentView6.Add(__gridPointsHeader28);
        var __lineHorizontal40 = new global::Microsoft.Maui.Controls.StackLayout{HeightRequest = 1, BackgroundColor = new global::Microsoft.Maui.Graphics.Color(.9176470588235294f, .9215686274509804f, .9215686274509804f, 1f), Margin = new global::Microsoft.Maui.Thickness(10, 0, 0, 0)};
        __contentView6.Add(__lineHorizontal40);
        var __lvw_points41 = new global::Microsoft.Maui.Controls.ListView(global::Microsoft.Maui.Controls.ListViewCachingStrategy.RecycleElement){RowHeight = 70, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White};
        __lvw_points41.SetBinding(global::Microsoft.Maui.Controls.ListView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("Points"));
        __lvw_points41.SelectionMode = global::Microsoft.Maui.Controls.ListViewSelectionMode.Single;
        __lvw_points41.ItemSelected += lvw_points_ItemSelected;
        var __dt49 = new global::Microsoft.Maui.Controls.DataTemplate(() =>
        {
            var __element50 = new global::Microsoft.Maui.Controls.Grid{Padding = new global::Microsoft.Maui.Thickness(10, 0), ColumnSpacing = 0, RowSpacing = 0, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, RowDefinitions = [new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(45)}, new global::Microsoft.Maui.Controls.RowDefinition{Height = new global::Microsoft.Maui.GridLength(40)}], ColumnDefinitions = [new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = global::Microsoft.Maui.GridLength.Star}, new global::Microsoft.Maui.Controls.ColumnDefinition{Width = new global::Microsoft.Maui.GridLength(60)}]};
            var __lblPoints51 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblPoints51.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Points"));
            __element50.Add(__lblPoints51, 0, 0);
            var __lblDevice52 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblDevice52.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Device"));
            __element50.Add(__lblDevice52, 0, 1);
            var __lblPoint53 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblPoint53.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Point"));
            __element50.Add(__lblPoint53, 1, 1);
            var __lblExecTime54 = new global::Microsoft.Maui.Controls.Label{FontSize = 14, TextColor = global::Microsoft.Maui.Graphics.Colors.Black, Padding = new global::Microsoft.Maui.Thickness(10, 0, 0, 0), VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Start};
            __lblExecTime54.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ExecTime"));
            __element50.Add(__lblExecTime54, 2, 1);
            return new global::Microsoft.Maui.Controls.ViewCell{View = __element50};
        }
        );
        __lvw_points41.ItemTemplate = __dt49;
        __contentView6.Add(__lvw_points41);
        lvw_points = __lvw_points41;
        var __tapDelete = new global::Microsoft.Maui.Controls.TapGestureRecognizer{NumberOfTapsRequired = 1};
        __tapDelete.Tapped += Delete_Program_Tapped;
        var __gridDeleteProgram55 = new global::Microsoft.Maui.Controls.Frame{HeightRequest = 50, MinimumHeightRequest = 50, Padding = new global::Microsoft.Maui.Thickness(0), HasShadow = true, BorderColor = global::Microsoft.Maui.Graphics.Colors.LightGrey, BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White, Content = new global::Microsoft.Maui.Controls.Label{Text = "删除程序", FontSize = 15, TextColor = global::Microsoft.Maui.Graphics.Colors.Red, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand, HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand}, GestureRecognizers = {__tapDelete}};
        __contentView6.Add(__gridDeleteProgram55);
        var scrollView56 = new global::Microsoft.Maui.Controls.ScrollView{Content = __contentView6};
        this.Content = scrollView56;
    }
}
