/*
 * Builds a pump-room monitoring page in code: a title bar with a back tap area, a grouped
 * three-column list of points whose cell template is chosen per item, and a hidden input overlay.
 * Selecting a list item passes the selected model to ShowInput. The confirm and cancel buttons
 * both hide the overlay, and confirm first starts SavePointAsync. The overlay is three views
 * stacked in one AbsoluteLayout: a dimming background, a white rounded box and the input panel.
 * These three are hidden together.
 */
using AgriIotMaui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class BengFangSetingPage : ContentPage
{
    ActivityIndicator indicator;
    CollectionView lvwPoints;
    StackLayout bgStack;
    BoxView groupView;
    StackLayout pop_view;
    CustomEntry Entry_Number;
    Button Entry_Confirm;
    Button Entry_Cancel;

    public BengFangSetingPage()
	{
		// Builds the whole view tree and assigns the fields above, which the event handlers rely
		// on.
		InitializeComponent();
    }

    /// <summary>
    /// 构建界面
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);

        //标题栏
        Grid titleGrid = new Grid
        {
            Margin = new Thickness(0, 0, 10, 0),
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(60) },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(60) }
            }
        };

        Grid backGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        Grid.SetRow(backGrid, 0);
        Grid.SetColumn(backGrid, 0);

        ImageButton backButton = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(backButton, 0);
        backGrid.Children.Add(backButton);
        titleGrid.Children.Add(backGrid);

        Frame backFrame = new Frame
        {
            BackgroundColor = new Color(0f, 0f, 0f, 0f)
        };
        Grid.SetRow(backFrame, 0);
        Grid.SetColumn(backFrame, 0);
        TapGestureRecognizer backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Children.Add(backFrame);

        Label titleLabel = new Label
        {
            Text = "泵房监测",
            TextColor = Colors.White,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetRow(titleLabel, 0);
        Grid.SetColumn(titleLabel, 1);
        titleGrid.Children.Add(titleLabel);

        NavigationPage.SetTitleView(this, titleGrid);

        //资源
        Style labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
        labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        Resources.Add(labelStyle);

        Style imageStyle = new Style(typeof(Image));
        imageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Color(0f, 0f, 0f, 0f) });
        Resources.Add(imageStyle);

        DataTemplate digitalReadTemplate = new DataTemplate(LoadDigitalReadTemplate);
        Resources.Add("digitalReadTemplate", digitalReadTemplate);
        DataTemplate digtalWriteTemplate = new DataTemplate(LoadDigitalWriteTemplate);
        Resources.Add("digtalWriteTemplate", digtalWriteTemplate);
        DataTemplate analogReadTemplate = new DataTemplate(LoadAnalogReadTemplate);
        Resources.Add("analogReadTemplate", analogReadTemplate);
        DataTemplate analogWriteTemplate = new DataTemplate(LoadAnalogWriteTemplate);
        Resources.Add("analogWriteTemplate", analogWriteTemplate);
        DataTemplate grayImgTemplate = new DataTemplate(LoadGrayImgTemplate);
        Resources.Add("grayImgTemplate", grayImgTemplate);
        DataTemplate greenImgTemplate = new DataTemplate(LoadGreenImgTemplate);
        Resources.Add("greenImgTemplate", greenImgTemplate);
        DataTemplate noStoreTemplate = new DataTemplate(LoadNoStoreTemplate);
        Resources.Add("noStoreTemplate", noStoreTemplate);

        BengFangDataTemplateSelector bfDataTemplateSelector = new BengFangDataTemplateSelector
        {
            DigitalReadTemplate = digitalReadTemplate,
            DigitalWriteTemplate = digtalWriteTemplate,
            AnalogReadTemplate = analogReadTemplate,
            AnalogWriteTemplate = analogWriteTemplate,
            GrayImgTemplate = grayImgTemplate,
            GreenImgTemplate = greenImgTemplate,
            NoStoreTemplate = noStoreTemplate
        };
        Resources.Add("bfDataTemplateSelector", bfDataTemplateSelector);

        //主体
        AbsoluteLayout rootLayout = new AbsoluteLayout();

        Grid listGrid = new Grid
        {
            Margin = new Thickness(10, 0),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        AbsoluteLayout.SetLayoutBounds(listGrid, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(listGrid, AbsoluteLayoutFlags.All);

        indicator = new ActivityIndicator
        {
            IsRunning = true,
            Color = Color.FromArgb("#32AC38")
        };
        Grid.SetRow(indicator, 0);
        listGrid.Children.Add(indicator);

        lvwPoints = new CollectionView
        {
            IsGrouped = true,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = bfDataTemplateSelector,
            SelectionMode = SelectionMode.Single,
            GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 3,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            }
        };
        Grid.SetRow(lvwPoints, 1);
        lvwPoints.SelectionChanged += LvwPoints_ItemSelected;
        listGrid.Children.Add(lvwPoints);
        rootLayout.Children.Add(listGrid);

        //弹窗背景
        bgStack = new StackLayout
        {
            IsVisible = false,
            BackgroundColor = Color.FromArgb("#AA000000")
        };
        AbsoluteLayout.SetLayoutBounds(bgStack, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(bgStack, AbsoluteLayoutFlags.All);
        TapGestureRecognizer backgroundTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backgroundTap.Tapped += SlBackground_Tapped;
        bgStack.GestureRecognizers.Add(backgroundTap);
        rootLayout.Children.Add(bgStack);

        groupView = new BoxView
        {
            IsVisible = false,
            Color = Colors.White,
            CornerRadius = new CornerRadius(10)
        };
        AbsoluteLayout.SetLayoutBounds(groupView, new Rect(0.5, 0.3, 0.8, 0.3));
        AbsoluteLayout.SetLayoutFlags(groupView, AbsoluteLayoutFlags.All);
        rootLayout.Children.Add(groupView);

        //弹窗
        pop_view = new StackLayout
        {
            IsVisible = false,
            Padding = new Thickness(0, 10, 0, 10),
            BackgroundColor = Colors.White
        };
        AbsoluteLayout.SetLayoutBounds(pop_view, new Rect(0.5, 0.3, 0.8, 0.3));
        AbsoluteLayout.SetLayoutFlags(pop_view, AbsoluteLayoutFlags.All);

        Grid popGrid = new Grid
        {
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = new GridLength(48) }
            }
        };

        Label popTitle = new Label
        {
            Margin = new Thickness(0, 0, 0, 8),
            Text = "请输入数据",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.Black,
            FontSize = 16,
            VerticalTextAlignment = TextAlignment.Start
        };
        Grid.SetRow(popTitle, 0);
        popGrid.Children.Add(popTitle);

        Entry_Number = new CustomEntry
        {
            Margin = new Thickness(10, 0, 10, 0),
            HorizontalTextAlignment = TextAlignment.Center,
            PlaceholderColor = Color.FromArgb("#BABABA"),
            FontSize = 16
        };
        Grid.SetRow(Entry_Number, 1);
        popGrid.Children.Add(Entry_Number);

        StackLayout buttonStack = new StackLayout
        {
            Margin = new Thickness(10, 10, 10, 0),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        Grid.SetRow(buttonStack, 2);

        Entry_Confirm = new Button
        {
            WidthRequest = 80,
            Text = "确定",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White
        };
        Entry_Confirm.Clicked += Button_Clicked;
        buttonStack.Children.Add(Entry_Confirm);

        Entry_Cancel = new Button
        {
            WidthRequest = 80,
            Margin = new Thickness(10, 0, 0, 0),
            Text = "取消",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White
        };
        Entry_Cancel.Clicked += Button_Clicked;
        buttonStack.Children.Add(Entry_Cancel);

        popGrid.Children.Add(buttonStack);
        pop_view.Children.Add(popGrid);
        rootLayout.Children.Add(pop_view);

        Content = rootLayout;
    }

    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void IbtnBack_Click(object sender, EventArgs e)
    {
        //返回
        await Navigation.PopAsync();
    }

    /// <summary>
    /// 信号量过滤点击行
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void LvwPoints_ItemSelected(object sender, SelectionChangedEventArgs e)
    {
        // Gets null when the selection is cleared or the item is not a BengFangSetingModel.
        ShowInput(e.CurrentSelection.FirstOrDefault() as BengFangSetingModel);
    }

    /// <summary>
    /// 背景点击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SlBackground_Tapped(object sender, EventArgs e)
    {
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // The save is not awaited, so the overlay closes without waiting for its result.
        if (sender == Entry_Confirm) _ = SavePointAsync();

        // Proportional bounds of width and height 0 collapse the box at point (0.5, 0.3) before
        // the size is reset to 1 × 1 below.
        AbsoluteLayout.SetLayoutBounds(groupView, new Rect(0.5, 0.3, 0, 0));
        AbsoluteLayout.SetLayoutFlags(groupView, AbsoluteLayoutFlags.All);

        //初次启动动画，确定弹窗从哪里以多大弹出
        groupView.Scale = 0.2;
        // None of these animations is awaited, so the visibility changes below run at once.
        groupView.FadeTo(1, 200, Easing.CubicInOut);
        AbsoluteLayout.SetLayoutBounds(groupView, new Rect(0.5, 0.3, 1, 1));
        groupView.TranslateTo(0, 0, 200);
        groupView.ScaleTo(1, 200, Easing.CubicInOut);

        groupView.IsVisible = false;
        bgStack.IsVisible = false;
        pop_view.IsVisible = false;
    }



    #region 模板选择器
    /// <summary>
    /// 查找元素的父对象
    /// </summary>
    /// <param name="element">对象</param>
    /// <returns></returns>
    public static BindableObject FindParentNull(BindableObject element)
    {
        // Looks only one level up: a Page or an orphan element gives null, anything else gives its
        // direct Parent.
        if (element is Page)
        {
            return null;
        }
        Element parent = (element as Element)?.Parent;
        if (parent == null)
        {
            return null;
        }
        return parent;
    }

    #endregion

    public class BengFangDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 数字输出
        /// </summary>
        public DataTemplate DigitalWriteTemplate { get; set; }

        /// <summary>
        /// 数字输入
        /// </summary>
        public DataTemplate DigitalReadTemplate { get; set; }
        /// <summary>
        /// 模拟输出
        /// </summary>
        public DataTemplate AnalogWriteTemplate { get; set; }
        /// <summary>
        /// 模拟输入
        /// </summary>
        public DataTemplate AnalogReadTemplate { get; set; }
        /// <summary>
        /// 灰色
        /// </summary>
        public DataTemplate GrayImgTemplate { get; set; }
        /// <summary>
        /// 绿色
        /// </summary>
        public DataTemplate GreenImgTemplate { get; set; }
        /// <summary>
        /// 无数据信息
        /// </summary>
        public DataTemplate NoStoreTemplate { get; set; }


        /// <summary>
        /// Null Value wins first; e.g. SignalType 0 with RwMode 2 and Value "1" gives green, "0"
        /// gray, while SignalType 1 with RwMode 1 gives analog write.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            Console.WriteLine("OnSelectTemplate");
            if (item is BengFangSetingModel info)
            {
                if (info.Value == null) return this.NoStoreTemplate;
                if (info.SignalType == 0) return info.RwMode == 1 ? this.DigitalWriteTemplate : info.Value == "1" ? this.GreenImgTemplate : this.GrayImgTemplate;
                return info.RwMode == 1 ? this.AnalogWriteTemplate : this.AnalogReadTemplate;
            }
            return this.NoStoreTemplate;
        }
    }
}
