using AgriIotMaui.Models.VO;
using AgriIotMaui.Services;
using CommunityToolkit.Maui.Views;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;

#if Android
using AgriIotMaui.Platforms.Android;
using static Android.Icu.Text.CaseMap;
using Color = Microsoft.Maui.Graphics.Color;
#endif

namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmHistoryPage : ContentPage
{
    private void InitCardList()
    {
        BindingContext = this;

        _ = InitAlarmList();

        CollectionView.SelectionChanged += OnSelectionChanged;

        _ = InitForm();
    }

    private static Grid CreateAlarmItemView()
    {
        var grid = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = 0,
            HeightRequest = 280,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(1.1, GridUnitType.Star)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1.1, GridUnitType.Star)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(80)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            Padding = DeviceInfo.Platform == DevicePlatform.iOS
                ? new Thickness(10, 3, 0, 3)
                : DeviceInfo.Platform == DevicePlatform.Android
                    ? new Thickness(10, 3, 8, 3)
                    : new Thickness(0)
        };

        var nameLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start
        };
        nameLabel.SetBinding(Label.TextProperty, "Name");
        nameLabel.SetBinding(Label.TextColorProperty, "LevelColor");
        AddToGrid(grid, nameLabel, 0, 0, 3);

        var alarmTimeLabel = new Label
        {
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.End
        };
        alarmTimeLabel.SetBinding(Label.TextProperty, "AlarmTime");
        AddToGrid(grid, alarmTimeLabel, 0, 3);

        AddToGrid(grid, CreateCaptionLabel("报警类型"), 1, 0);
        var typeLabel = CreateValueLabel();
        typeLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                CreateBoundSpan("CategoryStr"),
                new Span { Text = "，" },
                CreateBoundSpan("TypeStr")
            }
        };
        AddToGrid(grid, typeLabel, 1, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("报警源"), 2, 0);
        var sourceLabel = CreateValueLabel();
        sourceLabel.SetBinding(Label.TextProperty, "Source");
        AddToGrid(grid, sourceLabel, 2, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("报警内容"), 3, 0);
        var contentLabel = CreateValueLabel();
        contentLabel.MaxLines = 2;
        contentLabel.SetBinding(Label.TextProperty, "Content");
        AddToGrid(grid, contentLabel, 3, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("报警状态"), 4, 0);
        var statusLabel = CreateValueLabel();
        statusLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("StatusStr") } };
        AddToGrid(grid, statusLabel, 4, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("响应时间"), 5, 0);
        var ackTimeLabel = CreateValueLabel();
        ackTimeLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("AckTime") } };
        AddToGrid(grid, ackTimeLabel, 5, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("处理时间"), 6, 0);
        var handleTimeLabel = CreateValueLabel();
        handleTimeLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("HandleTime") } };
        AddToGrid(grid, handleTimeLabel, 6, 1, 3);

        AddToGrid(grid, CreateCaptionLabel("评分"), 7, 0);
        var gradeLabel = CreateValueLabel();
        gradeLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                CreateBoundSpan("GradeScore"),
                new Span { Text = " 星" }
            }
        };
        AddToGrid(grid, gradeLabel, 7, 1, 3);

        return grid;
    }

    private static Label CreateCaptionLabel(string text) => new Label
    {
        Text = text,
        TextColor = Colors.Gray,
        VerticalTextAlignment = TextAlignment.Center,
        FontSize = 14,
        HorizontalTextAlignment = TextAlignment.Start
    };

    private static Label CreateValueLabel() => new Label
    {
        TextColor = Colors.Black,
        VerticalTextAlignment = TextAlignment.Center,
        FontSize = 14,
        HorizontalTextAlignment = TextAlignment.Start
    };

    private static Span CreateBoundSpan(string path)
    {
        var span = new Span();
        span.SetBinding(Span.TextProperty, path);
        return span;
    }

    private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
    {
        Grid.SetRow(view, row);
        Grid.SetColumn(view, column);
        if (columnSpan > 1)
        {
            Grid.SetColumnSpan(view, columnSpan);
        }
        grid.Children.Add(view);
    }
}
