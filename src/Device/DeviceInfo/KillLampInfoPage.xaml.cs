/*
 * Builds the page's whole interface in code: a title bar with back and "more" taps, a points list,
 * a three-column grid whose cells are chosen by a template selector, and an input popup over a
 * dimmed overlay.
 */
using System.Diagnostics.CodeAnalysis;
using AgriIotMaui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace AgriIotMaui.Pages.Device.DeviceInfo;

public partial class KillLampInfoPage : ContentPage
{
    /// <summary>
    /// Registers each named element in the page's name scope before assigning its field, so every
    /// field listed here is set once the method returns; the overlay, white box and popup all start
    /// hidden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [MemberNotNull(nameof(lblTitle))]
    [MemberNotNull(nameof(Stack_Layout))]
    [MemberNotNull(nameof(lvwPoints))]
    [MemberNotNull(nameof(CvwPoints))]
    [MemberNotNull(nameof(bgStack))]
    [MemberNotNull(nameof(groupView))]
    [MemberNotNull(nameof(pop_view))]
    [MemberNotNull(nameof(Entry_Number))]
    [MemberNotNull(nameof(Entry_Confirm))]
    [MemberNotNull(nameof(Entry_Cancel))]
    private void InitializeComponent()
    {
        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        var lblTitle = new Label();
        nameScope.RegisterName("lblTitle", lblTitle); if (lblTitle.StyleId is null) lblTitle.StyleId = "lblTitle";
        var Stack_Layout = new StackLayout();
        nameScope.RegisterName("Stack_Layout", Stack_Layout); if (Stack_Layout.StyleId is null) Stack_Layout.StyleId = "Stack_Layout";
        var lvwPoints = new ListView();
        nameScope.RegisterName("lvwPoints", lvwPoints); if (lvwPoints.StyleId is null) lvwPoints.StyleId = "lvwPoints";
        var CvwPoints = new CollectionView();
        nameScope.RegisterName("CvwPoints", CvwPoints); if (CvwPoints.StyleId is null) CvwPoints.StyleId = "CvwPoints";
        var bgStack = new StackLayout();
        nameScope.RegisterName("bgStack", bgStack); if (bgStack.StyleId is null) bgStack.StyleId = "bgStack";
        var groupView = new BoxView();
        nameScope.RegisterName("groupView", groupView); if (groupView.StyleId is null) groupView.StyleId = "groupView";
        var pop_view = new StackLayout();
        nameScope.RegisterName("pop_view", pop_view); if (pop_view.StyleId is null) pop_view.StyleId = "pop_view";
        var Entry_Number = new CustomEntry();
        nameScope.RegisterName("Entry_Number", Entry_Number); if (Entry_Number.StyleId is null) Entry_Number.StyleId = "Entry_Number";
        var Entry_Confirm = new Button();
        nameScope.RegisterName("Entry_Confirm", Entry_Confirm); if (Entry_Confirm.StyleId is null) Entry_Confirm.StyleId = "Entry_Confirm";
        var Entry_Cancel = new Button();
        nameScope.RegisterName("Entry_Cancel", Entry_Cancel); if (Entry_Cancel.StyleId is null) Entry_Cancel.StyleId = "Entry_Cancel";
        this.lblTitle = lblTitle;
        this.Stack_Layout = Stack_Layout;
        this.lvwPoints = lvwPoints;
        this.CvwPoints = CvwPoints;
        this.bgStack = bgStack;
        this.groupView = groupView;
        this.pop_view = pop_view;
        this.Entry_Number = Entry_Number;
        this.Entry_Confirm = Entry_Confirm;
        this.Entry_Cancel = Entry_Cancel;

        this.SetValue(NavigationPage.HasBackButtonProperty, false);

        // Customize the title bar.
        var titleGrid = new Grid();
        titleGrid.SetValue(View.MarginProperty, new Thickness(0, 0, 10, 0));
        titleGrid.SetValue(Grid.ColumnSpacingProperty, 0.0);
        titleGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(60)));
        titleGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        titleGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(60)));

        var backGrid = new Grid();
        backGrid.SetValue(Grid.RowProperty, 0);
        backGrid.SetValue(Grid.ColumnProperty, 0);
        backGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        var backButton = new ImageButton();
        backButton.SetValue(Grid.ColumnProperty, 0);
        backButton.SetValue(ImageButton.SourceProperty, ImageSource.FromFile("back_white.png"));
        backButton.SetValue(ImageButton.AspectProperty, Aspect.AspectFit);
        backButton.SetValue(VisualElement.ScaleProperty, 0.6);
        backButton.SetValue(View.MarginProperty, new Thickness(-10, 0, 0, 0));
        backButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
        backButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        backGrid.Children.Add(backButton);
        titleGrid.Children.Add(backGrid);

        var backFrame = new Frame();
        backFrame.SetValue(Grid.RowProperty, 0);
        backFrame.SetValue(Grid.ColumnProperty, 0);
        backFrame.SetValue(VisualElement.BackgroundColorProperty, new Color(0f, 0f, 0f, 0f));
        var backTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1,
        };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Children.Add(backFrame);

        lblTitle.SetValue(Grid.RowProperty, 0);
        lblTitle.SetValue(Grid.ColumnProperty, 1);
        lblTitle.SetValue(Label.TextColorProperty, Colors.White);
        lblTitle.SetValue(Label.FontSizeProperty, 14d);
        lblTitle.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        lblTitle.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        titleGrid.Children.Add(lblTitle);

        var moreStack = new StackLayout();
        moreStack.SetValue(Grid.RowProperty, 0);
        moreStack.SetValue(Grid.ColumnProperty, 2);
        moreStack.SetValue(StackBase.SpacingProperty, 0.0);
        var moreTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1,
        };
        moreTap.Tapped += IbtnMore_Click;
        moreStack.GestureRecognizers.Add(moreTap);
        var moreImage = new Image();
        moreImage.SetValue(Image.SourceProperty, ImageSource.FromFile("more.png"));
        moreImage.SetValue(VisualElement.ScaleProperty, 0.6);
        moreImage.SetValue(View.MarginProperty, new Thickness(-10, 0, 0, 0));
        moreImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
        moreImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
        moreStack.Children.Add(moreImage);
        titleGrid.Children.Add(moreStack);

        this.SetValue(NavigationPage.TitleViewProperty, titleGrid);

        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
        labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        this.Resources.Add(labelStyle);

        var nomalTemplate = new DataTemplate(() =>
        {
            var element = new Grid();
            element.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            element.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            var nameGrid = new Grid();
            nameGrid.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 8));
            nameGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            var nameLabel = new Label { StyleId = "NameLabel" };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameGrid.Add(nameLabel);
            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, "FullValue");
            valueLabel.SetValue(VisualElement.WidthRequestProperty, 310d);
            valueLabel.SetValue(Label.TextColorProperty, Colors.Black);
            valueLabel.SetValue(Label.FontSizeProperty, 16d);
            valueLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Start);
            valueLabel.SetValue(Grid.RowProperty, 1);
            nameGrid.Add(valueLabel);
            element.Add(nameGrid);
            element.Add(new BoxView { Color = new Color(0.878431392f, 0.878431392f, 0.878431392f, 1f), HeightRequest = 0.5 });
            return element;
        });
        this.Resources.Add("nomalTemplate", nomalTemplate);

        var boolTemplate = new DataTemplate(() =>
        {
            var element = new Grid();
            element.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            element.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            var nameGrid = new Grid();
            nameGrid.SetValue(View.MarginProperty, new Thickness(10, 10, 0, 0));
            nameGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            nameGrid.Add(new Label { StyleId = "bNameLabel", Text = "命令" });
            element.Add(nameGrid);
            var buttonFrame = new Frame();
            buttonFrame.SetValue(Grid.RowProperty, 1);
            buttonFrame.SetValue(Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 5f);
            var openButton = new Button { StyleId = "OpenButton", BackgroundColor = new Color(0f, 0.8745098f, 0.4392157f, 1f), Text = "开启", TextColor = new Color(1f, 1f, 1f, 0.8f), CornerRadius = 0 };
            openButton.Clicked += BButton_Click;
            var closeButton = new Button { StyleId = "CloseButton", BackgroundColor = new Color(0f, 0.8745098f, 0.4392157f, 1f), CornerRadius = 0, Text = "关闭", TextColor = new Color(1f, 1f, 1f, 0.8f) };
            closeButton.Clicked += BButton_Click;
            var stopButton = new Button { StyleId = "StopButton", BackgroundColor = new Color(0.972549021f, 0.6392157f, 0.2784314f, 1f), CornerRadius = 0, Text = "停止", TextColor = new Color(1f, 1f, 1f, 0.8f) };
            stopButton.Clicked += BButton_Click;
            Grid.SetColumn(closeButton, 1);
            Grid.SetColumn(stopButton, 2);
            buttonFrame.Content = new Grid { ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition() }, Children = { openButton, closeButton, stopButton } };
            element.Add(buttonFrame);
            return element;
        });
        this.Resources.Add("boolTemplate", boolTemplate);

        var timeItems = new[] { "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23" };
        var minuteItems = Enumerable.Range(0, 60).Select(m => m.ToString("00")).ToArray();
        Picker CreateTimePicker(string styleId, int column)
        {
            var picker = new Picker { StyleId = styleId };
            foreach (var item in styleId.EndsWith("MM") ? minuteItems : timeItems)
                picker.Items.Add(item);
            picker.SetBinding(Picker.SelectedItemProperty, styleId, BindingMode.TwoWay);
            Grid.SetColumn(picker, column);
            return picker;
        }
        Label CreateSeparator(string text, int column)
        {
            var separator = new Label { Text = text };
            Grid.SetColumn(separator, column);
            return separator;
        }
        var timeSpanTemplate = new DataTemplate(() =>
        {
            var element = new Grid();
            element.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            element.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            var timeGrid = new Grid();
            timeGrid.SetValue(VisualElement.BackgroundColorProperty, new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f));
            timeGrid.SetValue(View.MarginProperty, new Thickness(10, 10, 0, 0));
            timeGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            timeGrid.Add(new Label { StyleId = "bNameLabel", Text = "时间" });
            var pickersGrid = new Grid
            {
                StyleId = "PickersGrid",
                Margin = new Thickness(0, 0, 10, 10),
                RowDefinitions = { new RowDefinition(new GridLength(35)) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(10)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(10)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(10)),
                    new ColumnDefinition(GridLength.Star),
                },
            };
            pickersGrid.Add(CreateTimePicker("StartHH", 0));
            pickersGrid.Add(CreateSeparator(":", 1));
            pickersGrid.Add(CreateTimePicker("StartMM", 2));
            pickersGrid.Add(CreateSeparator("-", 3));
            pickersGrid.Add(CreateTimePicker("StopHH", 5));
            pickersGrid.Add(CreateSeparator(":", 6));
            pickersGrid.Add(CreateTimePicker("StopMM", 7));
            timeGrid.Add(pickersGrid);
            element.Add(timeGrid);
            element.Add(new BoxView { Color = new Color(0.878431392f, 0.878431392f, 0.878431392f, 1f), HeightRequest = 0.5 });
            return element;
        });
        this.Resources.Add("timeSpanTemplate", timeSpanTemplate);

        this.Resources.Add("kilampDataTemplateSelector", new KillLampDataTemplateSelector
        {
            BoolTemplate = (DataTemplate)this.Resources["boolTemplate"],
            NormalTemplate = (DataTemplate)this.Resources["nomalTemplate"],
            TimeSpanTemplate = (DataTemplate)this.Resources["timeSpanTemplate"],
        });

        var rootLayout = new AbsoluteLayout();

        Stack_Layout.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rect(0, 0, 1, 1));
        Stack_Layout.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
        Stack_Layout.SetValue(VisualElement.BackgroundColorProperty, Colors.White);
        Stack_Layout.SetValue(StackBase.SpacingProperty, 0.0);

        var listStack = new StackLayout();
        listStack.SetValue(StackBase.SpacingProperty, 0.0);
        listStack.SetValue(VisualElement.HeightRequestProperty, 50.0);
        listStack.SetValue(VisualElement.BackgroundColorProperty, Colors.White);

        lvwPoints.SetValue(VisualElement.MinimumHeightRequestProperty, 60.0);
        lvwPoints.SetValue(ListView.SelectionModeProperty, ListViewSelectionMode.Single);
        lvwPoints.ItemSelected += LvwPoints_ItemSelected;
        lvwPoints.ItemTemplate = new DataTemplate(() =>
        {
            var element = new PointItem();
            element.SetBinding(PointItem.pointIdProperty, "Id");
            element.SetBinding(PointItem.pointProperty, "Name");
            return element;
        });
        listStack.Children.Add(lvwPoints);
        Stack_Layout.Children.Add(listStack);

        var gridStack = new StackLayout();
        gridStack.SetValue(StackBase.SpacingProperty, 0.0);
        gridStack.SetValue(VisualElement.BackgroundColorProperty, Colors.White);
        CvwPoints.SetValue(StructuredItemsView.ItemsLayoutProperty, new ItemsLayoutTypeConverter().ConvertFromInvariantString("VerticalGrid, 3"));
        CvwPoints.SetValue(StructuredItemsView.ItemSizingStrategyProperty, ItemSizingStrategy.MeasureFirstItem);
        CvwPoints.ItemTemplate = (DataTemplate)this.Resources["kilampDataTemplateSelector"];
        CvwPoints.SetValue(VisualElement.HeightRequestProperty, 350.0);
        gridStack.Children.Add(CvwPoints);
        Stack_Layout.Children.Add(gridStack);
        rootLayout.Children.Add(Stack_Layout);

        bgStack.SetValue(VisualElement.IsVisibleProperty, false);
        bgStack.SetValue(VisualElement.BackgroundColorProperty, new Color(0f, 0f, 0f, 0.6666667f));
        bgStack.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rect(0, 0, 1, 1));
        bgStack.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
        var backgroundTap = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1,
        };
        backgroundTap.Tapped += SlBackground_Tapped;
        bgStack.GestureRecognizers.Add(backgroundTap);
        rootLayout.Children.Add(bgStack);

        groupView.SetValue(BoxView.ColorProperty, Colors.White);
        groupView.SetValue(VisualElement.IsVisibleProperty, false);
        groupView.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rect(0.5, 0.5, 0.8, 0.2));
        groupView.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
        groupView.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(2.0));
        rootLayout.Children.Add(groupView);

        pop_view.SetValue(VisualElement.IsVisibleProperty, false);
        pop_view.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(0, 10, 0, 10));
        pop_view.SetValue(VisualElement.BackgroundColorProperty, Colors.White);
        pop_view.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rect(0.5, 0.3, 0.8, 0.3));
        pop_view.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);

        var popupGrid = new Grid();
        popupGrid.SetValue(Grid.RowSpacingProperty, 0.0);
        popupGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
        popupGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        popupGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        popupGrid.RowDefinitions.Add(new RowDefinition(new GridLength(48.0)));

        var promptLabel = new Label();
        promptLabel.SetValue(Grid.RowProperty, 0);
        promptLabel.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 8));
        promptLabel.SetValue(Label.TextProperty, "请输入数据");
        promptLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
        promptLabel.SetValue(Label.TextColorProperty, Colors.Black);
        promptLabel.SetValue(Label.FontSizeProperty, 16.0);
        promptLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Start);
        popupGrid.Add(promptLabel);

        Entry_Number.SetValue(Grid.RowProperty, 1);
        Entry_Number.SetValue(View.MarginProperty, new Thickness(10, 0, 10, 0));
        Entry_Number.SetValue(Entry.HorizontalTextAlignmentProperty, TextAlignment.Center);
        Entry_Number.SetValue(Entry.PlaceholderColorProperty, new Color(0.7294118f, 0.7294118f, 0.7294118f, 1f));
        Entry_Number.SetValue(Entry.FontSizeProperty, 16.0);
        popupGrid.Add(Entry_Number);

        var buttonStack = new StackLayout();
        buttonStack.SetValue(Grid.RowProperty, 2);
        buttonStack.SetValue(View.MarginProperty, new Thickness(10, 10, 10, 0));
        buttonStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
        buttonStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);

        Entry_Confirm.SetValue(VisualElement.WidthRequestProperty, 80.0);
        Entry_Confirm.SetValue(Button.TextProperty, "确定");
        Entry_Confirm.SetValue(VisualElement.BackgroundColorProperty, new Color(0.21960784f, 0.5921569f, 0.9411765f, 1f));
        Entry_Confirm.SetValue(Button.TextColorProperty, Colors.White);
        Entry_Confirm.Clicked += Button_Clicked;
        buttonStack.Children.Add(Entry_Confirm);

        Entry_Cancel.SetValue(VisualElement.WidthRequestProperty, 80.0);
        Entry_Cancel.SetValue(View.MarginProperty, new Thickness(10, 0, 0, 0));
        Entry_Cancel.SetValue(Button.TextProperty, "取消");
        Entry_Cancel.SetValue(VisualElement.BackgroundColorProperty, new Color(0.21960784f, 0.5921569f, 0.9411765f, 1f));
        Entry_Cancel.SetValue(Button.TextColorProperty, Colors.White);
        Entry_Cancel.Clicked += Button_Clicked;
        buttonStack.Children.Add(Entry_Cancel);

        popupGrid.Add(buttonStack);
        pop_view.Children.Add(popupGrid);
        rootLayout.Children.Add(pop_view);

        this.SetValue(ContentPage.ContentProperty, rootLayout);
    }
}
