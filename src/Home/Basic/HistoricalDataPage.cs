/*
 * Lists one point's history from the server, for the seven days up to now, newest first. The page
 * is built in code: a name label above a list whose cells show the value with the unit, and the
 * time. The constructor starts Load without awaiting it, so the rows appear when the request
 * finishes. On failure a toast is shown and the list stays empty.
 */
using AgriIotMaui.Api.Models;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Home.Basic
{
    /// <summary>One point's values of the last seven days from the server, newest first.</summary>
    public class HistoricalDataPage : ContentPage
    {
        readonly CollectionView list = new CollectionView();

        public HistoricalDataPage(long id, string name, string unit)
        {
            Title = name;
            list.ItemTemplate = new DataTemplate(() =>
            {
                var value = new Label { TextColor = Color.FromArgb("#32AC38"), FontSize = 14 };
                // The unit is appended through the format string, e.g. Value 23.5 and unit "℃"
                // give "23.5℃".
                value.SetBinding(Label.TextProperty, new Binding(nameof(PointValue.Value), stringFormat: "{0}" + unit));
                var time = new Label { TextColor = Colors.Black, FontSize = 12, HorizontalOptions = LayoutOptions.End };
                time.SetBinding(Label.TextProperty, nameof(PointValue.Time));
                Grid.SetColumn(time, 1);
                return new Grid { Padding = new Thickness(15, 8), ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }, Children = { value, time } };
            });
            Content = new VerticalStackLayout { Children = { new Label { Text = name, FontSize = 16, TextColor = Colors.Black, Padding = 15 }, list } };
            Load(id);
        }

        async void Load(long id)
        {
            // Both ends come from one reading of the clock, so the span is exactly seven days.
            var now = DateTime.Now;
            var res = await App.ApiClient.GetPointHistAsync(id, now.AddDays(-7).ToString("yyyy-MM-dd HH:mm:ss"), now.ToString("yyyy-MM-dd HH:mm:ss"));
            if (res.Status != 0)
            {
                ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "历史数据加载失败" : res.Msg);
                return;
            }
            // The server's rows are sorted by Time, highest first.
            list.ItemsSource = res.Result.OrderByDescending(v => v.Time).ToList();
        }
    }
}
