/*
 * Builds the view tree for one alarm history card and returns it as an untyped object, which the
 * enclosing page can use as data template content. A fixed-height Grid holds gray caption labels
 * in column 0 and value labels beside them that span the remaining columns. Every value reaches
 * the card only through bindings resolved against the card's BindingContext, so the bound item
 * must expose Name, LevelColor, AlarmTime, CategoryStr, TypeStr, Source, Content, StatusStr,
 * AckTime and HandleTime. Each call creates a fresh tree, so no views are shared between cards.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmHistoryPage : ContentPage
{
	private sealed partial class AlarmCardTemplateLoader
	{
		/// <summary>
		/// Returns a new card on every call; the return type is object, so callers cast it to the
		/// view they need.
		/// </summary>
		internal object LoadDataTemplate()
		{
			Grid grid = new Grid();
			grid.ColumnSpacing = 0.0;
			grid.RowSpacing = 0.0;
			// With vertical padding 3 + 3 on both listed platforms, the rows share 234 units by
			// weights summing to 7.2, so rows 0 and 3 get about 35.75 each and the others 32.5.
			// Changing a row weight or this height shifts every row.
			grid.HeightRequest = 240.0;
			grid.RowDefinitions.Add(new RowDefinition(new GridLength(1.1, GridUnitType.Star)));
			grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
			grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
			grid.RowDefinitions.Add(new RowDefinition(new GridLength(1.1, GridUnitType.Star)));
			grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
			grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
			grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
			// Column 0 is a fixed 80-unit caption column. Columns 1 and 3 size to their content,
			// and column 2 takes the leftover width, which pushes the time label in column 3 to
			// the right edge.
			grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(80.0)));
			grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
			grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
			grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

			// The strings are read as left, top, right, bottom, so Android gets an 8-unit right
			// inset that iOS does not. On any other platform the conversion falls back to the
			// unset default Thickness, which gives zero padding.
			OnPlatform<Thickness> padding = new OnPlatform<Thickness>();
			padding.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "10,3,0,3" });
			padding.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "10,3,8,3" });
			grid.Padding = (Thickness)padding;

			Label nameLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(nameLabel, 0);
			Grid.SetColumn(nameLabel, 0);
			// Spanning columns 0–2 leaves column 3 free for the alarm time on the same row.
			Grid.SetColumnSpan(nameLabel, 3);
			nameLabel.SetBinding(Label.TextProperty, "Name");
			// The name's colour comes from the item's LevelColor, so each card's title colour
			// follows that value rather than a fixed colour.
			nameLabel.SetBinding(Label.TextColorProperty, "LevelColor");
			grid.Children.Add(nameLabel);

			Label alarmTimeLabel = new Label
			{
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.End
			};
			Grid.SetRow(alarmTimeLabel, 0);
			// Column 3 is Auto-sized, so the widest time text sets that column's width.
			Grid.SetColumn(alarmTimeLabel, 3);
			alarmTimeLabel.SetBinding(Label.TextProperty, "AlarmTime");
			grid.Children.Add(alarmTimeLabel);

			Label typeCaption = new Label
			{
				Text = "报警类型",
				TextColor = Colors.Gray,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(typeCaption, 1);
			Grid.SetColumn(typeCaption, 0);
			grid.Children.Add(typeCaption);

			Label typeLabel = new Label
			{
				TextColor = Colors.Black,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(typeLabel, 1);
			Grid.SetColumn(typeLabel, 1);
			Grid.SetColumnSpan(typeLabel, 3);
			// Category and type are joined into one line from two bound spans around a literal
			// full-width comma separator. If either bound value is empty, the separator still
			// shows.
			FormattedString typeText = new FormattedString();
			Span categorySpan = new Span();
			categorySpan.SetBinding(Span.TextProperty, "CategoryStr");
			typeText.Spans.Add(categorySpan);
			typeText.Spans.Add(new Span { Text = "，" });
			Span typeSpan = new Span();
			typeSpan.SetBinding(Span.TextProperty, "TypeStr");
			typeText.Spans.Add(typeSpan);
			typeLabel.FormattedText = typeText;
			grid.Children.Add(typeLabel);

			Label sourceCaption = new Label
			{
				Text = "报警源",
				TextColor = Colors.Gray,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(sourceCaption, 2);
			Grid.SetColumn(sourceCaption, 0);
			grid.Children.Add(sourceCaption);

			Label sourceLabel = new Label
			{
				TextColor = Colors.Black,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(sourceLabel, 2);
			Grid.SetColumn(sourceLabel, 1);
			Grid.SetColumnSpan(sourceLabel, 3);
			sourceLabel.SetBinding(Label.TextProperty, "Source");
			grid.Children.Add(sourceLabel);

			Label contentCaption = new Label
			{
				Text = "报警内容",
				TextColor = Colors.Gray,
				MaxLines = 2,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(contentCaption, 3);
			Grid.SetColumn(contentCaption, 0);
			grid.Children.Add(contentCaption);

			Label contentLabel = new Label
			{
				MaxLines = 2,
				TextColor = Colors.Black,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(contentLabel, 3);
			Grid.SetColumn(contentLabel, 1);
			Grid.SetColumnSpan(contentLabel, 3);
			contentLabel.SetBinding(Label.TextProperty, "Content");
			grid.Children.Add(contentLabel);

			Label statusCaption = new Label
			{
				Text = "报警状态",
				TextColor = Colors.Gray,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(statusCaption, 4);
			Grid.SetColumn(statusCaption, 0);
			grid.Children.Add(statusCaption);

			Label statusLabel = new Label
			{
				TextColor = Colors.Black,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(statusLabel, 4);
			Grid.SetColumn(statusLabel, 1);
			Grid.SetColumnSpan(statusLabel, 3);
			// The status, AckTime and HandleTime values are each shown through a single bound
			// span, so extra styled spans can be added later without changing the Label's binding.
			FormattedString statusText = new FormattedString();
			Span statusSpan = new Span();
			statusSpan.SetBinding(Span.TextProperty, "StatusStr");
			statusText.Spans.Add(statusSpan);
			statusLabel.FormattedText = statusText;
			grid.Children.Add(statusLabel);

			Label ackCaption = new Label
			{
				Text = "响应时间",
				TextColor = Colors.Gray,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(ackCaption, 5);
			Grid.SetColumn(ackCaption, 0);
			grid.Children.Add(ackCaption);

			Label ackLabel = new Label
			{
				TextColor = Colors.Black,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(ackLabel, 5);
			Grid.SetColumn(ackLabel, 1);
			Grid.SetColumnSpan(ackLabel, 3);
			FormattedString ackText = new FormattedString();
			Span ackSpan = new Span();
			ackSpan.SetBinding(Span.TextProperty, "AckTime");
			ackText.Spans.Add(ackSpan);
			ackLabel.FormattedText = ackText;
			grid.Children.Add(ackLabel);

			Label handleCaption = new Label
			{
				Text = "处理时间",
				TextColor = Colors.Gray,
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(handleCaption, 6);
			Grid.SetColumn(handleCaption, 0);
			grid.Children.Add(handleCaption);

			Label handleLabel = new Label
			{
				TextColor = Colors.Black,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14.0,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(handleLabel, 6);
			Grid.SetColumn(handleLabel, 1);
			Grid.SetColumnSpan(handleLabel, 3);
			FormattedString handleText = new FormattedString();
			Span handleSpan = new Span();
			handleSpan.SetBinding(Span.TextProperty, "HandleTime");
			handleText.Spans.Add(handleSpan);
			handleLabel.FormattedText = handleText;
			grid.Children.Add(handleLabel);

			// Every child has already been placed by the attached Grid row and column properties,
			// so the grid is complete when returned.
			return grid;
		}
	}
}
