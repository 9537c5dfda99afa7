/*
 * Builds this page's whole layout in code: a title bar with back and save actions, then the name,
 * condition, start-value, linked-point, weekday/time and settings sections stacked in one layout.
 * Named controls are registered in the page's name scope, and taps and clicks go to the page's
 * handlers.
 */
using System.Diagnostics.CodeAnalysis;
using AgriIotMaui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program
{
	public partial class AddCommonProgramPage : CommonProgramFormPage
	{
		/// <summary>
		/// These attributes let the compiler treat each listed field as non-null after this call,
		/// which holds because every one is assigned before any other step.
		/// </summary>
		[MemberNotNull(nameof(entry_name))]
		[MemberNotNull(nameof(lbl_Condition))]
		[MemberNotNull(nameof(grig_start_stop))]
		[MemberNotNull(nameof(entry_open))]
		[MemberNotNull(nameof(grid_aboutpoint))]
		[MemberNotNull(nameof(lvwPoint))]
		[MemberNotNull(nameof(stack_weekDay))]
		[MemberNotNull(nameof(SegmentedControl))]
		[MemberNotNull(nameof(cg_collview))]
		[MemberNotNull(nameof(stack_jiange))]
		[MemberNotNull(nameof(time_collection))]
		[MemberNotNull(nameof(lblDropDown))]
		[MemberNotNull(nameof(entry_maxv))]
		private void InitializeComponent()
		{
			var separatorColor = new Color(0.91764706f, 0.92156863f, 0.92156863f, 1f);

			entry_name = new ClearEntry();
			lbl_Condition = new Label();
			grig_start_stop = new Grid();
			entry_open = new ClearEntry();
			grid_aboutpoint = new StackLayout();
			lvwPoint = new ListView();
			stack_weekDay = new StackLayout();
			SegmentedControl = new global::Plugin.Maui.SegmentedControl.SegmentedControl();
			cg_collview = new CollectionView();
			stack_jiange = new Label();
			time_collection = new CollectionView();
			lblDropDown = new Label();
			entry_maxv = new ClearEntry();

			INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			void Register(string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
				{
					element.StyleId = name;
				}
			}
			Register("entry_name", entry_name);
			Register("lbl_Condition", lbl_Condition);
			Register("grig_start_stop", grig_start_stop);
			Register("entry_open", entry_open);
			Register("grid_aboutpoint", grid_aboutpoint);
			Register("lvwPoint", lvwPoint);
			Register("stack_weekDay", stack_weekDay);
			Register("SegmentedControl", SegmentedControl);
			Register("cg_collview", cg_collview);
			Register("stack_jiange", stack_jiange);
			Register("time_collection", time_collection);
			Register("lblDropDown", lblDropDown);
			Register("entry_maxv", entry_maxv);

			NavigationPage.SetHasBackButton(this, false);

			// Title bar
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
			var backButton = new ImageButton
			{
				Source = ImageSource.FromFile("back_white.png"),
				Aspect = Aspect.AspectFit,
				Scale = 0.6,
				Margin = new Thickness(-10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			backGrid.Add(backButton, 0);
			titleGrid.Add(backGrid, 0, 0);

			var backCover = new Frame { BackgroundColor = new Color(0f, 0f, 0f, 0f) };
			var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			backTap.Tapped += IbtnBack_Click;
			backCover.GestureRecognizers.Add(backTap);
			titleGrid.Add(backCover, 0, 0);

			var titleLabel = new Label
			{
				Text = "添加普通程序",
				TextColor = Colors.White,
				FontSize = 15,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			titleGrid.Add(titleLabel, 1, 0);

			var saveButton = new Button
			{
				Text = "保存",
				FontSize = 14,
				WidthRequest = 60,
				HeightRequest = 36,
				TextColor = new Color(0.19607843f, 0.6745098f, 0.21960784f, 1f),
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			saveButton.Clicked += BtnSave_Click;
			titleGrid.Add(saveButton, 2, 0);

			NavigationPage.SetTitleView(this, titleGrid);

			Resources.Add("BasePopupTemplate", new DataTemplate(LoadBasePopupTemplate));
			Resources.Add("DevicePointPopupTemplate", new DataTemplate(LoadDevicePointPopupTemplate));

			var rootLayout = new StackLayout { BackgroundColor = Colors.White, Spacing = 0 };

			// Program name and start condition
			var headerGrid = new Grid
			{
				Padding = new Thickness(10, 0, 10, 0),
				HeightRequest = 100,
				RowSpacing = 0,
				ColumnSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition(GridLength.Star),
					new RowDefinition(new GridLength(1)),
					new RowDefinition(GridLength.Star),
					new RowDefinition(new GridLength(1))
				},
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(100)),
					new ColumnDefinition(GridLength.Star)
				}
			};

			var programNameLabel = new Label
			{
				Text = "程序名称",
				FontSize = 14,
				TextColor = Colors.Gray,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center
			};
			headerGrid.Add(programNameLabel, 0, 0);

			entry_name.Text = "程序A";
			entry_name.MaxLength = 16;
			entry_name.FontSize = 14;
			entry_name.HorizontalTextAlignment = TextAlignment.Start;
			entry_name.TextColor = Colors.Black;
			entry_name.VerticalTextAlignment = TextAlignment.Center;
			headerGrid.Add(entry_name, 1, 0);

			var nameSeparator = new StackLayout { BackgroundColor = separatorColor };
			headerGrid.Add(nameSeparator, 0, 1);
			Grid.SetColumnSpan(nameSeparator, 2);

			var conditionLabel = new Label
			{
				Text = "开启条件",
				FontSize = 14,
				TextColor = Colors.Gray,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center
			};
			headerGrid.Add(conditionLabel, 0, 2);

			lbl_Condition.Padding = new Thickness(100, 0, 0, 0);
			lbl_Condition.BackgroundColor = Colors.Transparent;
			lbl_Condition.TextColor = Colors.Black;
			lbl_Condition.FontSize = 14;
			lbl_Condition.HorizontalTextAlignment = TextAlignment.Start;
			lbl_Condition.VerticalTextAlignment = TextAlignment.Center;
			var conditionTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			conditionTap.Tapped += drapdownCondition_openPickerEvent;
			lbl_Condition.GestureRecognizers.Add(conditionTap);
			headerGrid.Add(lbl_Condition, 0, 2);
			Grid.SetColumnSpan(lbl_Condition, 2);

			var conditionSeparator = new StackLayout { BackgroundColor = separatorColor };
			headerGrid.Add(conditionSeparator, 0, 3);
			Grid.SetColumnSpan(conditionSeparator, 2);

			rootLayout.Children.Add(headerGrid);

			// Start value
			grig_start_stop.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(new GridLength(1)));
			grig_start_stop.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(new GridLength(100)),
				new ColumnDefinition(GridLength.Star));
			grig_start_stop.RowSpacing = 0;
			grig_start_stop.ColumnSpacing = 0;
			grig_start_stop.Padding = new Thickness(10, 0, 10, 0);
			grig_start_stop.HeightRequest = 50;

			var startValueLabel = new Label
			{
				Text = "启动值",
				FontSize = 14,
				TextColor = Colors.Gray,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			grig_start_stop.Add(startValueLabel, 0, 0);

			entry_open.Placeholder = "请输入启动值";
			entry_open.PlaceholderColor = Colors.Gray;
			entry_open.FontSize = 14;
			entry_open.HorizontalTextAlignment = TextAlignment.Start;
			entry_open.TextColor = Colors.Black;
			entry_open.VerticalTextAlignment = TextAlignment.Center;
			grig_start_stop.Add(entry_open, 1, 0);

			var startValueSeparator = new StackLayout { BackgroundColor = separatorColor };
			grig_start_stop.Add(startValueSeparator, 0, 1);
			Grid.SetColumnSpan(startValueSeparator, 2);

			rootLayout.Children.Add(grig_start_stop);

			// Linked control points
			grid_aboutpoint.Spacing = 0;

			var pointHeaderGrid = new Grid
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
					new ColumnDefinition(new GridLength(50))
				}
			};

			var linkedPointLabel = new Label
			{
				Text = "关联测点",
				FontSize = 14,
				TextColor = Colors.Gray,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			pointHeaderGrid.Add(linkedPointLabel, 0, 0);

			var addPointButton = new ImageButton
			{
				Padding = new Thickness(3),
				Source = ImageSource.FromFile("add_green.png"),
				Scale = 0.9,
				Aspect = Aspect.AspectFit,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = new Color(0f, 0f, 0f, 0f)
			};
			addPointButton.Clicked += AddPoint_Click;
			pointHeaderGrid.Add(addPointButton, 2, 0);

			var deviceLabel = new Label
			{
				Text = "设备",
				TextColor = Colors.Gray,
				FontSize = 14,
				VerticalOptions = LayoutOptions.Center
			};
			pointHeaderGrid.Add(deviceLabel, 0, 1);

			var controlPointLabel = new Label
			{
				Text = "控制点",
				TextColor = Colors.Gray,
				FontSize = 14,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			pointHeaderGrid.Add(controlPointLabel, 1, 1);

			var actionLabel = new Label
			{
				Text = "操作",
				TextColor = Colors.Gray,
				FontSize = 14,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			pointHeaderGrid.Add(actionLabel, 2, 1);

			grid_aboutpoint.Children.Add(pointHeaderGrid);

			var pointHeaderSeparator = new StackLayout
			{
				HeightRequest = 1,
				BackgroundColor = separatorColor,
				Margin = new Thickness(10, 0, 0, 0)
			};
			grid_aboutpoint.Children.Add(pointHeaderSeparator);

			lvwPoint.RowHeight = 50;
			lvwPoint.SelectionMode = ListViewSelectionMode.Single;
			lvwPoint.HeightRequest = 150;
			lvwPoint.BackgroundColor = Colors.White;
			lvwPoint.ItemTemplate = new DataTemplate(LoadPointItemTemplate);
			grid_aboutpoint.Children.Add(lvwPoint);

			var pointListSeparator = new StackLayout { HeightRequest = 1, BackgroundColor = separatorColor };
			grid_aboutpoint.Children.Add(pointListSeparator);

			rootLayout.Children.Add(grid_aboutpoint);

			// Weekdays and start times
			stack_weekDay.Spacing = 0;

			var startTimeHeaderGrid = new Grid
			{
				Margin = new Thickness(0, 0, 6, 0),
				RowSpacing = 0,
				ColumnSpacing = 0,
				RowDefinitions = { new RowDefinition(new GridLength(45)) },
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(40)),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(new GridLength(50))
				}
			};

			var startTimeLabel = new Label
			{
				Text = "开启时间",
				TextColor = Colors.Black,
				FontSize = 14,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(10, 0, 0, 0)
			};
			startTimeHeaderGrid.Add(startTimeLabel, 1, 0);

			var addTimeButton = new ImageButton
			{
				Source = ImageSource.FromFile("add_green.png"),
				Scale = 0.8,
				Aspect = Aspect.AspectFit,
				BackgroundColor = new Color(0f, 0f, 0f, 0f),
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			addTimeButton.Clicked += dropdownControl_openTimeEvent;
			startTimeHeaderGrid.Add(addTimeButton, 2, 0);

			stack_weekDay.Children.Add(startTimeHeaderGrid);

			var weekDayGrid = new Grid
			{
				Padding = new Thickness(0),
				ColumnSpacing = 0,
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition(new GridLength(40)),
					new RowDefinition(GridLength.Auto)
				}
			};

			var weekDayBackground = new BoxView
			{
				CornerRadius = new CornerRadius(2),
				Color = Colors.White
			};
			weekDayGrid.Add(weekDayBackground, 0, 0);
			Grid.SetRowSpan(weekDayBackground, 2);

			SegmentedControl.TintColor = new Color(0.2509804f, 0.72156864f, 0.9254902f, 1f);
			SegmentedControl.TextColor = Colors.Black;
			SegmentedControl.SelectedTextColor = Colors.White;
			SegmentedControl.BackgroundColor = Colors.White;
			SegmentedControl.WidthRequest = 450;
			SegmentedControl.HorizontalOptions = LayoutOptions.FillAndExpand;
			SegmentedControl.ValueChanged += Handle_ValueChanged;
			SegmentedControl.Margin = new Thickness(5);
			weekDayGrid.Add(SegmentedControl);

			cg_collview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("WeekDayModels"));
			cg_collview.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
			cg_collview.SelectionMode = SelectionMode.None;
			cg_collview.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				Span = 7,
				VerticalItemSpacing = 0,
				HorizontalItemSpacing = 0
			};
			cg_collview.ItemTemplate = new DataTemplate(LoadWeekDayItemTemplate);
			weekDayGrid.Add(cg_collview, 0, 1);

			stack_jiange.IsVisible = false;
			stack_jiange.Text = "0";
			stack_jiange.FontSize = 16;
			stack_jiange.FontAttributes = FontAttributes.Bold;
			stack_jiange.HorizontalTextAlignment = TextAlignment.Center;
			stack_jiange.VerticalTextAlignment = TextAlignment.Center;
			stack_jiange.TextColor = Colors.Black;
			weekDayGrid.Add(stack_jiange, 0, 1);

			stack_weekDay.Children.Add(weekDayGrid);

			time_collection.Margin = new Thickness(10, 0, 10, 0);
			time_collection.HeightRequest = 100;
			time_collection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
			time_collection.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
			time_collection.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
			time_collection.SelectionMode = SelectionMode.None;
			time_collection.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				Span = 3,
				VerticalItemSpacing = 0,
				HorizontalItemSpacing = 0
			};
			time_collection.ItemTemplate = new DataTemplate(LoadTimeItemTemplate);
			stack_weekDay.Children.Add(time_collection);

			var timeSeparator = new StackLayout { HeightRequest = 1, BackgroundColor = separatorColor };
			stack_weekDay.Children.Add(timeSeparator);

			rootLayout.Children.Add(stack_weekDay);

			// Basic settings
			var settingsGrid = new Grid
			{
				Padding = new Thickness(10, 0, 10, 0),
				ColumnSpacing = 5,
				RowSpacing = 15,
				BackgroundColor = Colors.White,
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(60)),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(new GridLength(60)),
					new ColumnDefinition(GridLength.Star)
				},
				RowDefinitions =
				{
					new RowDefinition(new GridLength(40)),
					new RowDefinition(new GridLength(45)),
					new RowDefinition(new GridLength(45))
				}
			};

			var settingsBackground = new BoxView
			{
				CornerRadius = new CornerRadius(2),
				Color = Colors.White
			};
			settingsGrid.Add(settingsBackground, 0, 0);
			Grid.SetRowSpan(settingsBackground, 2);
			Grid.SetColumnSpan(settingsBackground, 4);

			var basicSettingsLabel = new Label
			{
				Text = "基础设置",
				FontSize = 14,
				TextColor = Colors.Black,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			settingsGrid.Add(basicSettingsLabel, 0, 0);
			Grid.SetColumnSpan(basicSettingsLabel, 4);

			var recipeLabel = new Label
			{
				Text = "关联配方",
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Colors.Gray,
				FontSize = 13
			};
			settingsGrid.Add(recipeLabel, 0, 1);

			var recipeFrame = new Frame
			{
				BorderColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(0),
				HasShadow = false
			};
			var recipeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			recipeTap.Tapped += drapdownPeiFang_openPickerEvent;
			recipeFrame.GestureRecognizers.Add(recipeTap);

			lblDropDown.Text = "请选择配方";
			lblDropDown.TextColor = Colors.Black;
			lblDropDown.FontSize = 14;
			lblDropDown.HorizontalTextAlignment = TextAlignment.Start;
			lblDropDown.VerticalTextAlignment = TextAlignment.Center;
			recipeFrame.Content = lblDropDown;
			settingsGrid.Add(recipeFrame, 1, 1);

			var maxValveLabel = new Label
			{
				Text = "最大开阀",
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Colors.Gray,
				FontSize = 13
			};
			settingsGrid.Add(maxValveLabel, 2, 1);

			entry_maxv.FontSize = 14;
			entry_maxv.Placeholder = "最大开阀数";
			entry_maxv.PlaceholderColor = Colors.Gray;
			entry_maxv.HorizontalTextAlignment = TextAlignment.Center;
			entry_maxv.TextColor = Colors.Black;
			entry_maxv.VerticalTextAlignment = TextAlignment.Center;
			settingsGrid.Add(entry_maxv, 3, 1);

			var timeLenButton = new StackLayout
			{
				Margin = new Thickness(40, 0, 40, 0),
				BackgroundColor = new Color(0f, 0.627451f, 0.9137255f, 1f)
			};
			var timeLenTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			timeLenTap.Tapped += TimeLen_Set_Tapped;
			timeLenButton.GestureRecognizers.Add(timeLenTap);

			var timeLenLabel = new Label
			{
				Text = "运行时长设置",
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = 45,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Colors.White,
				FontSize = 14
			};
			timeLenButton.Children.Add(timeLenLabel);
			settingsGrid.Add(timeLenButton, 0, 2);
			Grid.SetColumnSpan(timeLenButton, 4);

			rootLayout.Children.Add(settingsGrid);

			Content = rootLayout;
		}
	}
}
