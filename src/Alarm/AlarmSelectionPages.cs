using AgriIotMaui.Model;

namespace AgriIotMaui.Pages.Alarm;

/// <summary>
/// A list to choose one value from, opened by route with Title and Selected (a key or "全部"); the chosen
/// text goes back to the page that opened it by message, then the page closes.
/// </summary>
public abstract class AlarmSelectionPage : ContentPage, IQueryAttributable
{
    private readonly IEnumerable<KeyValuePair<string, string>> _items;
    private readonly VerticalStackLayout _list = new() { Padding = new Thickness(20, 10), Spacing = 0 };

    protected AlarmSelectionPage(IEnumerable<KeyValuePair<string, string>> items)
    {
        _items = items;
        Content = new ScrollView { Content = _list };
        Fill(null);
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("Title", out var title)) Title = $"{title}";
        query.TryGetValue("Selected", out var selected);
        Fill($"{selected}");
    }

    private void Fill(string selected)
    {
        _list.Children.Clear();
        foreach (var (key, text) in _items)
        {
            bool chosen = key == selected || text == selected;
            var label = new Label { Text = text, FontSize = 16, Padding = new Thickness(0, 12), TextColor = chosen ? Color.FromArgb("#32AC38") : Colors.Black, FontAttributes = chosen ? FontAttributes.Bold : FontAttributes.None };
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => { Send(text); await Shell.Current.GoToAsync(".."); }) });
            _list.Children.Add(label);
        }
    }

    protected abstract void Send(string text);
}

/// <summary>报警类别: chooses an alarm category.</summary>
public class AlarmCategorySelectionPage : AlarmSelectionPage
{
    public const string Message = "AlarmCategorySelected";

    public AlarmCategorySelectionPage() : base(AlarmDict.Categories) { }

    protected override void Send(string text) => MessagingCenter.Send(this, Message, text);
}

/// <summary>报警级别: chooses an alarm level.</summary>
public class AlarmLevelSelectionPage : AlarmSelectionPage
{
    public const string Message = "AlarmLevelSelected";

    public AlarmLevelSelectionPage() : base(AlarmDict.Levels.Select(l => new KeyValuePair<string, string>($"{l.Key}", l.Value))) { }

    protected override void Send(string text) => MessagingCenter.Send(this, Message, text);
}
