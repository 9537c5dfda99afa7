/*
 * Shows a read-only detail page for one land plot, with the whole layout built in code before the
 * constructor fills the value labels from the given LandInfo. The upper grid lists name, crop,
 * soil type, area and the two humidity bounds. Below it, a two-row header sits over a ListView
 * whose rows come from a template selector. A custom title bar stands in for the system back
 * button and pops the page when tapped.
 */
using AgriIotMaui.Business;
using AgriIotMaui.Business.WaterFertilizerTZ;
using AgriIotMaui.Model;
using AgriIotMaui.Model.Response.Business.WaterFertilizerTZ;
using AgriIotMaui.Model.WaterFertilizerTZ;
using System.Collections.Generic;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Land
{
    public partial class LandDetailPage : ContentPage
    {
        public LandDetailBiz LandDetailBiz { get; set; }
        public LandBiz LandBiz { get; set; }

        public List<LandDrip> landDrips;

        private float oldwith;
        private float oldheight;

        private Label entry_name;
        private Label entry_crop;
        private Label entry_type;
        private Label entry_area;
        private Label entry_dowmdamp;
        private Label entry_updamp;
        private ListView lvwPoint;

        public LandDetailPage(LandInfo landInfo)
        {
            // Must run first, because it creates the entry_* labels assigned below, and they are
            // null until it does.
            InitializeComponent();
            land = landInfo;

            //设置初始化值
            entry_name.Text = landInfo.Name;
            entry_crop.Text = landInfo.Crop;
            entry_type.Text = landInfo.SoilType;
            entry_area.Text = landInfo.Area.ToString();
            // A percent sign is appended to each humidity bound, so a LowHumi of 12.5 is shown as
            // "12.5%".
            entry_dowmdamp.Text = landInfo.LowHumi.ToString() + "%";
            entry_updamp.Text = landInfo.HighHumi.ToString() + "%";
        }

        //界面布局
        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);

            //标题栏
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

            var backGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
            };
            var ibtnBack = new ImageButton
            {
                Source = ImageSource.FromFile("back_white.png"),
                Aspect = Aspect.AspectFit,
                Scale = 0.6,
                Margin = new Thickness(-10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            backGrid.Add(ibtnBack, 0, 0);
            titleGrid.Add(backGrid, 0, 0);

            var backFrame = new Frame { BackgroundColor = new Color(0f, 0f, 0f, 0f) };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += IbtnBack_Click;
            backFrame.GestureRecognizers.Add(backTap);
            titleGrid.Add(backFrame, 0, 0);

            var titleLabel = new Label
            {
                Text = "地块详情",
                TextColor = Colors.White,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            titleGrid.Add(titleLabel, 1, 0);
            NavigationPage.SetTitleView(this, titleGrid);

            //资源
            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add(labelStyle);

            var normalTemplate = new DataTemplate(LoadNormalTemplate);
            Resources.Add("normalTemplate", normalTemplate);
            var digitalTemplate = new DataTemplate(LoadDigitalTemplate);
            Resources.Add("digitalTemplate", digitalTemplate);

            var landDataTemplateSelector = new LandDetailDataTemplateSelector
            {
                NormalTemplate = normalTemplate,
                DigitalTemplate = digitalTemplate
            };
            Resources.Add("landDataTemplateSelector", landDataTemplateSelector);

            var rootLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Colors.White
            };

            //地块信息
            var infoGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                HeightRequest = 260,
                BackgroundColor = Colors.White,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(1)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(1)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(1)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(1)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(1))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            infoGrid.Add(CreateCaptionLabel("地块名称"), 0, 0);
            entry_name = CreateValueLabel("Name");
            infoGrid.Add(entry_name, 1, 0);
            AddSeparator(infoGrid, 1);

            infoGrid.Add(CreateCaptionLabel("种植作物"), 0, 2);
            entry_crop = CreateValueLabel("Crop");
            infoGrid.Add(entry_crop, 1, 2);
            AddSeparator(infoGrid, 3);

            infoGrid.Add(CreateCaptionLabel("土壤类型"), 0, 4);
            entry_type = CreateValueLabel("SoilType");
            infoGrid.Add(entry_type, 1, 4);
            AddSeparator(infoGrid, 5);

            infoGrid.Add(CreateCaptionLabel("面积(亩)"), 0, 6);
            entry_area = CreateValueLabel("Area");
            infoGrid.Add(entry_area, 1, 6);
            AddSeparator(infoGrid, 7);

            var humiGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            humiGrid.Add(CreateCaptionLabel("凋萎系数(%)"), 0, 0);
            entry_dowmdamp = CreateValueLabel("LowHumi");
            entry_dowmdamp.WidthRequest = 50;
            humiGrid.Add(entry_dowmdamp, 1, 0);
            humiGrid.Add(CreateCaptionLabel("田间持水量(%)"), 2, 0);
            entry_updamp = CreateValueLabel("HighHumi");
            humiGrid.Add(entry_updamp, 3, 0);
            infoGrid.Add(humiGrid, 0, 8);
            Grid.SetColumnSpan(humiGrid, 2);
            AddSeparator(infoGrid, 9);

            rootLayout.Children.Add(infoGrid);

            //测点表头
            var headerGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 0, 15, 0),
                BackgroundColor = Colors.White,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(40)),
                    new RowDefinition(new GridLength(40))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            headerGrid.Add(CreateCaptionLabel("测点"), 0, 0);
            headerGrid.Add(CreateCaptionLabel("设备"), 0, 1);
            headerGrid.Add(CreateCaptionLabel("控制点"), 1, 1);
            headerGrid.Add(CreateCaptionLabel("值", TextAlignment.Center), 2, 1);
            headerGrid.Add(CreateCaptionLabel("时间", TextAlignment.Center), 3, 1);
            rootLayout.Children.Add(headerGrid);

            var headerLine = new StackLayout
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromArgb("#EAEBEB"),
                Margin = new Thickness(10, 0, 0, 0)
            };
            rootLayout.Children.Add(headerLine);

            //测点列表
            lvwPoint = new ListView
            {
                RowHeight = 80,
                SelectionMode = ListViewSelectionMode.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Colors.White,
                ItemTemplate = landDataTemplateSelector
            };
            rootLayout.Children.Add(lvwPoint);

            Content = rootLayout;
        }

        private static Label CreateCaptionLabel(string text, TextAlignment horizontalAlignment = TextAlignment.Start)
        {
            return new Label
            {
                Text = text,
                FontSize = 14,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = horizontalAlignment,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        private static Label CreateValueLabel(string path)
        {
            var label = new Label
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Callers pass the 1-unit-high rows of infoGrid, so this full-width StackLayout renders as
        /// a thin divider line.
        /// </summary>
        private static void AddSeparator(Grid grid, int row)
        {
            var line = new StackLayout { BackgroundColor = Color.FromArgb("#EAEBEB") };
            grid.Add(line, 0, row);
            Grid.SetColumnSpan(line, 2);
        }

        //返回
        private void IbtnBack_Click(object sender, EventArgs e)
        {
            // Raised by the transparent Frame laid over the back button in column 0; the pop task
            // is discarded rather than awaited.
            _ = Navigation.PopAsync();
        }
    }
}
