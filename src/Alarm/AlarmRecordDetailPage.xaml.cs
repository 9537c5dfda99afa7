/*
 * Builds a read-only alarm record detail page entirely in code, with no XAML markup.
 * InitializeComponent stacks a title bar, an alarm summary grid and three section grids
 * (acknowledgement, handling with images, and score), then wraps them in a ScrollView. Labels,
 * spans, the editor and the image list take their values through bindings on property paths, so
 * they fill in from whatever BindingContext the page is given. The back control pops the page off
 * the navigation stack.
 */
using Newtonsoft.Json;
using System;
using AgriIotMaui.Model;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Media;
using System.Net.Http.Headers;
using Microsoft.Maui.Graphics;
using Image = Microsoft.Maui.Controls.Image;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Layouts;


namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmRecordDetailPage : ContentPage
	{
    /// <summary>
    /// Shared by the 1-unit divider rows and the outer background so every separator uses the same
    /// colour.
    /// </summary>
    private static readonly Color DividerColor = Color.FromArgb("#EAEBEB");

    /// <summary>
    /// InitializeComponent assigns these during construction, so they are null until the
    /// constructor has run.
    /// </summary>
    private Grid grid_ack;
    private Grid grid_handle;
    private CollectionView colle_images;
    private Grid grid_score;
    private CollectionView star_images;

    public List<ImageAndPath> returnvalue { get; set; }
		/// <summary>
		/// The built-in back button is hidden because CreateTitleView supplies its own back
		/// control.
		/// </summary>
		public AlarmRecordDetailPage()
		{
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);
    }
    private async void IbtnBack_Click(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
    /// <summary>
    /// Pairs a displayed Image with the file path it came from.
    /// </summary>
    public class ImageAndPath
    {
        public Image ImageSource { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>
    /// Children are added to body in the order they appear on screen, top to bottom. Binding paths
    /// such as "Acker" or "ImagePaths" resolve against the inherited BindingContext, not against
    /// this page.
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);
        NavigationPage.SetTitleView(this, CreateTitleView());

        var body = new StackLayout { Spacing = 0, BackgroundColor = Colors.White };
        AbsoluteLayout.SetLayoutBounds(body, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(body, AbsoluteLayoutFlags.All);

        body.Add(CreateAlarmInfoGrid());
        body.Add(new StackLayout
        {
            BackgroundColor = DividerColor,
            HeightRequest = 1,
            Margin = new Thickness(10, 0, 0, 0)
        });

        grid_ack = CreateSectionGrid(GridLength.Auto, 45, 40);
        grid_ack.Add(CreateCaptionLabel("响应人："), 0, 0);
        var ackerLabel = CreateValueLabel();
        ackerLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("Acker") } };
        grid_ack.Add(ackerLabel, 1, 0);
        grid_ack.Add(CreateCaptionLabel("响应时间："), 0, 1);
        var ackTimeLabel = CreateValueLabel();
        ackTimeLabel.SetBinding(Label.TextProperty, "AckTime");
        grid_ack.Add(ackTimeLabel, 1, 1);
        body.Add(grid_ack);

        grid_handle = CreateSectionGrid(GridLength.Auto, 45, 40, 50);
        grid_handle.Add(CreateCaptionLabel("处理人："), 0, 0);
        var handlerLabel = CreateValueLabel();
        handlerLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("Handler") } };
        grid_handle.Add(handlerLabel, 1, 0);
        grid_handle.Add(CreateCaptionLabel("报警处理："), 0, 1);
        colle_images = new CollectionView
        {
            Margin = new Thickness(10, 5),
            ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
            HeightRequest = 65,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 10
            },
            ItemTemplate = new DataTemplate(LoadImageItemTemplate)
        };
        colle_images.SetBinding(ItemsView.ItemsSourceProperty, "ImagePaths");
        grid_handle.Add(colle_images, 1, 1);
        grid_handle.Add(CreateCaptionLabel("处理内容："), 0, 2);
        var handleContentEditor = new Editor { FontSize = 14, IsReadOnly = true };
        handleContentEditor.SetBinding(Editor.TextProperty, "HandleContent");
        grid_handle.Add(handleContentEditor, 1, 2);
        body.Add(grid_handle);

        grid_score = CreateSectionGrid(GridLength.Star, 40, 40);
        grid_score.Add(CreateCaptionLabel("评价得分："), 0, 0);
        star_images = new CollectionView
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0),
            Margin = new Thickness(0, 5),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 5,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            },
            ItemTemplate = new DataTemplate(LoadStarItemTemplate)
        };
        grid_score.Add(star_images, 1, 0);
        grid_score.Add(CreateCaptionLabel("评价时间："), 0, 1);
        var gradeTimeLabel = CreateValueLabel();
        gradeTimeLabel.SetBinding(Label.TextProperty, "GradeTime");
        grid_score.Add(gradeTimeLabel, 1, 1);
        body.Add(grid_score);

        var absolute = new AbsoluteLayout { BackgroundColor = DividerColor };
        absolute.Add(body);
        Content = new ScrollView { Content = absolute };
    }

    private View CreateTitleView()
    {
        var titleGrid = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(60))
            }
        };

        // The ImageButton has no click handler of its own; taps are handled by the frame placed
        // over the same cell.
        var backGrid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star) } };
        backGrid.Add(new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        }, 0, 0);
        titleGrid.Add(backGrid, 0, 0);

        // A transparent Frame added after the button in column 0 sits on top of it and catches the
        // tap. Without it the back arrow would not navigate.
        var backFrame = new Frame { BackgroundColor = Color.FromRgba(0, 0, 0, 0) };
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Add(backFrame, 0, 0);

        titleGrid.Add(new Label
        {
            Text = "报警记录详情",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        }, 1, 0);

        return titleGrid;
    }

    private View CreateAlarmInfoGrid()
    {
        // The 1-unit rows at odd indexes 2 to 8 hold dividers between the 50-unit value rows. Any
        // new field needs both a value row and a divider row added here.
        var infoGrid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = new Thickness(10, 5),
            RowDefinitions =
            {
                new RowDefinition(new GridLength(40)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(new GridLength(50)),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(new GridLength(50))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var nameLabel = new Label
        {
            TextColor = Colors.Black,
            FontSize = 18,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };
        nameLabel.SetBinding(Label.TextProperty, "Name");
        infoGrid.Add(nameLabel, 0, 0);
        // Spans both columns, so the name is not squeezed into the caption column.
        Grid.SetColumnSpan(nameLabel, 2);

        infoGrid.Add(CreateCaptionLabel("报警时间："), 0, 1);
        var alarmTimeLabel = CreateValueLabel();
        alarmTimeLabel.SetBinding(Label.TextProperty, "AlarmTime");
        infoGrid.Add(alarmTimeLabel, 1, 1);

        AddDivider(infoGrid, 2);

        infoGrid.Add(CreateCaptionLabel("报警内容："), 0, 3);
        var contentLabel = CreateValueLabel();
        contentLabel.MaxLines = 2;
        // The two spans are joined with no separator, so Source text runs straight into Content.
        contentLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("Source"), CreateBoundSpan("Content") } };
        infoGrid.Add(contentLabel, 1, 3);

        AddDivider(infoGrid, 4);

        infoGrid.Add(CreateCaptionLabel("报警类别："), 0, 5);
        var categoryLabel = CreateValueLabel();
        categoryLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("CategoryStr") } };
        infoGrid.Add(categoryLabel, 1, 5);

        AddDivider(infoGrid, 6);

        infoGrid.Add(CreateCaptionLabel("报警类型："), 0, 7);
        var typeLabel = CreateValueLabel();
        // Renders as TypeStr(LevelStr), for example "A" and "B" give "A(B)".
        typeLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                CreateBoundSpan("TypeStr"),
                new Span { Text = "(" },
                CreateBoundSpan("LevelStr"),
                new Span { Text = ")" }
            }
        };
        infoGrid.Add(typeLabel, 1, 7);

        AddDivider(infoGrid, 8);

        infoGrid.Add(CreateCaptionLabel("报警状态："), 0, 9);
        var statusLabel = CreateValueLabel();
        statusLabel.FormattedText = new FormattedString { Spans = { CreateBoundSpan("StatusStr") } };
        infoGrid.Add(statusLabel, 1, 9);

        return infoGrid;
    }

    /// <summary>
    /// The second column is always 2*. With an Auto first column it takes all width left after the
    /// caption. With a Star first column the split is 1:2, so 280 units of content width becomes
    /// about 93 and 187.
    /// </summary>
    private static Grid CreateSectionGrid(GridLength firstColumn, params double[] rowHeights)
    {
        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = new Thickness(10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(firstColumn),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star))
            }
        };
        // Each height becomes one fixed-height row in the given order; Auto or Star sizing is not
        // available for rows here.
        foreach (var height in rowHeights)
        {
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(height)));
        }
        return grid;
    }

    private static void AddDivider(Grid grid, int row)
    {
        // The StackLayout has no content and fills its row, so the row height decides the line
        // thickness, which is 1 in CreateAlarmInfoGrid.
        var divider = new StackLayout { BackgroundColor = DividerColor };
        grid.Add(divider, 0, row);
        Grid.SetColumnSpan(divider, 2);
    }

    private static Label CreateCaptionLabel(string text)
    {
        return new Label
        {
            TextColor = Colors.Gray,
            Text = text,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start
        };
    }

    /// <summary>
    /// Values are centred horizontally, while captions from CreateCaptionLabel are left-aligned.
    /// </summary>
    private static Label CreateValueLabel()
    {
        return new Label
        {
            TextColor = Colors.Black,
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
    }

    /// <summary>
    /// The path is read against the span's inherited BindingContext, so the span stays empty until
    /// a context with that property is set.
    /// </summary>
    private static Span CreateBoundSpan(string path)
    {
        var span = new Span();
        span.SetBinding(Span.TextProperty, path);
        return span;
    }
	}
