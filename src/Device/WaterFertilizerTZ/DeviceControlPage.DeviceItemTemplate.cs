/*
 * Builds, in code, the visual tree for one device entry on the device control page, and returns it
 * as an untyped object. The root grid has four fixed-height rows and three columns. The image,
 * name, code, reading, update time and power/signal status each sit in their own cell or span.
 * Every value shown comes from a binding by property name against the grid's BindingContext.
 * Renaming a property on the bound item leaves the matching element empty instead of failing at
 * compile time.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ;

public partial class DeviceControlPage : ContentPage
{
	private sealed partial class DeviceItemTemplate
	{
		internal object LoadDataTemplate()
		{
			// Builds a new, unshared tree on each call, so every item gets its own element
			// instances.
			Grid root = new Grid();
			// Rows total 30 + 25 + 25 + 11 = 91 units, plus the 10-unit top margin. Only the last
			// row holds the divider.
			root.RowDefinitions = new RowDefinitionCollection(new RowDefinition(new GridLength(30.0)), new RowDefinition(new GridLength(25.0)), new RowDefinition(new GridLength(25.0)), new RowDefinition(new GridLength(11.0)));
			root.Margin = new Thickness(0.0, 10.0, 0.0, 0.0);
			root.Padding = new Thickness(10.0, 0.0);
			// Column 0 is a fixed 60-unit image column, column 1 takes the remaining width, and
			// column 2 sizes to its widest child. That child is either pointGrid or
			// updateTimeLabel.
			root.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(60.0)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
			root.ColumnSpacing = 10.0;
			root.RowSpacing = 0.0;

			// Spanning rows 0–2 keeps the image beside the three text rows without reaching into
			// the divider row.
			Grid imageGrid = new Grid();
			Grid.SetRow(imageGrid, 0);
			Grid.SetColumn(imageGrid, 0);
			Grid.SetRowSpan(imageGrid, 3);
			imageGrid.RowSpacing = 0.0;
			imageGrid.ColumnSpacing = 0.0;

			Image devImage = new Image();
			devImage.Scale = 1.0;
			devImage.Aspect = Aspect.AspectFit;
			devImage.SetBinding(Image.SourceProperty, "DevImage");
			imageGrid.Children.Add(devImage);

			// Both children of imageGrid share its single cell, so the dot is drawn over the
			// device image. Because it is added later, it appears on top.
			BoxView onlineDot = new BoxView();
			onlineDot.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
			onlineDot.Margin = new Thickness(0.0, 5.0, 0.0, 0.0);
			// A corner radius of half the 10×10 size turns the box into a circle.
			onlineDot.CornerRadius = new CornerRadius(5.0);
			onlineDot.WidthRequest = 10.0;
			onlineDot.HeightRequest = 10.0;
			// End with Start vertical placement pins the dot to the image cell's top-right corner,
			// offset 5 units down by its margin.
			onlineDot.HorizontalOptions = LayoutOptions.EndAndExpand;
			onlineDot.VerticalOptions = LayoutOptions.Start;
			imageGrid.Children.Add(onlineDot);
			root.Children.Add(imageGrid);

			Label nameLabel = new Label();
			Grid.SetRow(nameLabel, 0);
			Grid.SetColumn(nameLabel, 1);
			// The name spans columns 1 and 2 in row 0, the same cell pointGrid occupies. pointGrid
			// is added later, so it draws over the right end of the name.
			Grid.SetColumnSpan(nameLabel, 2);
			nameLabel.SetBinding(Label.TextProperty, "Name");
			nameLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
			nameLabel.MaxLines = 1;
			nameLabel.FontSize = 14.0;
			nameLabel.TextColor = Colors.Black;
			nameLabel.HorizontalTextAlignment = TextAlignment.Start;
			nameLabel.VerticalTextAlignment = TextAlignment.Center;
			root.Children.Add(nameLabel);

			Label codeLabel = new Label();
			Grid.SetRow(codeLabel, 1);
			Grid.SetColumn(codeLabel, 1);
			codeLabel.SetBinding(Label.TextProperty, "ComCode");
			codeLabel.FontSize = 14.0;
			codeLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			codeLabel.LineBreakMode = LineBreakMode.TailTruncation;
			codeLabel.MaxLines = 1;
			codeLabel.TextColor = Colors.Black;
			codeLabel.HorizontalTextAlignment = TextAlignment.Start;
			codeLabel.VerticalTextAlignment = TextAlignment.Center;
			root.Children.Add(codeLabel);

			// Placed in column 2 of the last text row, right-aligned under the reading shown in
			// pointGrid.
			Label updateTimeLabel = new Label();
			Grid.SetRow(updateTimeLabel, 2);
			Grid.SetColumn(updateTimeLabel, 2);
			updateTimeLabel.SetBinding(Label.TextProperty, "UpdateTime");
			updateTimeLabel.FontSize = 13.0;
			updateTimeLabel.TextColor = Colors.Black;
			updateTimeLabel.HorizontalTextAlignment = TextAlignment.End;
			updateTimeLabel.VerticalTextAlignment = TextAlignment.Center;
			root.Children.Add(updateTimeLabel);

			Grid pointGrid = new Grid();
			Grid.SetRow(pointGrid, 0);
			Grid.SetColumn(pointGrid, 2);
			Grid.SetRowSpan(pointGrid, 2);
			pointGrid.HorizontalOptions = LayoutOptions.EndAndExpand;
			pointGrid.Padding = new Thickness(0.0, 0.0, 5.0, 0.0);
			// The point name takes only the width it needs, and the value takes the rest of
			// pointGrid's width.
			pointGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			pointGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			Label pointNameLabel = new Label();
			Grid.SetColumn(pointNameLabel, 0);
			pointNameLabel.SetBinding(Label.TextProperty, "PointName");
			pointNameLabel.HorizontalTextAlignment = TextAlignment.Center;
			pointNameLabel.FontSize = 14.0;
			pointNameLabel.TextColor = Colors.Black;
			pointNameLabel.VerticalTextAlignment = TextAlignment.Center;
			pointNameLabel.Padding = new Thickness(0.0, 0.0, 5.0, 0.0);
			pointGrid.Children.Add(pointNameLabel);

			Label fullValueLabel = new Label();
			Grid.SetColumn(fullValueLabel, 1);
			fullValueLabel.SetBinding(Label.TextProperty, "FullValue");
			fullValueLabel.FontSize = 15.0;
			fullValueLabel.FontAttributes = FontAttributes.Bold;
			// Color built from 0–255 red, green, blue and alpha components.
			fullValueLabel.TextColor = new Color(50, 172, 56, 255);
			fullValueLabel.HorizontalOptions = LayoutOptions.Center;
			fullValueLabel.VerticalOptions = LayoutOptions.Center;
			pointGrid.Children.Add(fullValueLabel);
			root.Children.Add(pointGrid);

			Grid statusGrid = new Grid();
			Grid.SetRow(statusGrid, 2);
			Grid.SetColumn(statusGrid, 1);
			statusGrid.RowSpacing = 0.0;
			statusGrid.ColumnSpacing = 10.0;
			statusGrid.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
			// Power and signal icons get fixed 22- and 17-unit columns, and their captions size to
			// their text. With spacing 10, the icons start 10 units after each preceding column.
			statusGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(22.0)), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(new GridLength(17.0)), new ColumnDefinition(GridLength.Auto));

			Image powerImage = new Image();
			Grid.SetColumn(powerImage, 0);
			powerImage.SetBinding(Image.SourceProperty, "PowerImage");
			powerImage.Scale = 1.0;
			powerImage.Aspect = Aspect.AspectFit;
			statusGrid.Children.Add(powerImage);

			Label powerTitleLabel = new Label();
			Grid.SetColumn(powerTitleLabel, 1);
			powerTitleLabel.SetBinding(Label.TextProperty, "PowerTitle");
			powerTitleLabel.FontSize = 13.0;
			powerTitleLabel.TextColor = Colors.Black;
			powerTitleLabel.VerticalTextAlignment = TextAlignment.Center;
			powerTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
			statusGrid.Children.Add(powerTitleLabel);

			Image signalImage = new Image();
			Grid.SetColumn(signalImage, 2);
			signalImage.SetBinding(Image.SourceProperty, "SignalImage");
			signalImage.Scale = 1.0;
			signalImage.Aspect = Aspect.AspectFit;
			statusGrid.Children.Add(signalImage);

			Label signalTitleLabel = new Label();
			Grid.SetColumn(signalTitleLabel, 3);
			signalTitleLabel.SetBinding(Label.TextProperty, "SignalTitle");
			signalTitleLabel.FontSize = 13.0;
			signalTitleLabel.TextColor = Colors.Black;
			signalTitleLabel.VerticalTextAlignment = TextAlignment.Center;
			signalTitleLabel.HorizontalTextAlignment = TextAlignment.Start;
			statusGrid.Children.Add(signalTitleLabel);
			root.Children.Add(statusGrid);

			// A childless StackLayout used only for its background. Row 3 is 11 units tall and the
			// top margin takes 10, so the visible line is 11 − 10 = 1 unit thick.
			StackLayout divider = new StackLayout();
			Grid.SetRow(divider, 3);
			divider.Margin = new Thickness(0.0, 10.0, 0.0, 0.0);
			// Spanning all three columns makes the line run the full width inside the root
			// padding.
			Grid.SetColumnSpan(divider, 3);
			divider.BackgroundColor = new Color(234, 235, 235, 255);
			root.Children.Add(divider);

			return root;
		}
	}
}
