/*
 * Lists the trigger rules from the server, each showing its name with its condition text below. 添加
 * opens an empty AddTriggerPage. Tapping a row builds a TriggerDetailPage, fills it with that
 * rule, then pushes it. Each time the page appears, global data is loaded first, then the rules
 * are fetched. The rule whose ID matches the selector query value is then selected.
 */
using AgriIotMaui.Model;
using AgriIotMaui.Service;

namespace AgriIotMaui.Pages.System.Trigger
{
    /// <summary>预警设置: the server's triggers; 添加 opens AddTriggerPage, a row opens its details.</summary>
    [QueryProperty(nameof(selector), "selector")]
    public class TriggerListPage : ContentPage
    {
        readonly ListView list = new ListView { RowHeight = 50 };
        List<Rule> rules = new List<Rule>();

        /// <summary>The rule that TriggerDetailPage returns to.</summary>
        public string selector { get; set; }

        public TriggerListPage()
        {
            Title = "预警设置";
            list.ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label { FontSize = 15, TextColor = Colors.Black };
                name.SetBinding(Label.TextProperty, nameof(Rule.Name));
                var condition = new Label { FontSize = 12, TextColor = Colors.Gray };
                condition.SetBinding(Label.TextProperty, nameof(Rule.StrCondition));
                return new ViewCell { View = new VerticalStackLayout { Padding = new Thickness(10, 4), Children = { name, condition } } };
            });
            list.ItemTapped += async (s, e) =>
            {
                var page = new TriggerDetailPage();
                // The rule is passed in before the push, so the detail page has its data before it
                // appears.
                page.InitData((Rule)e.Item);
                await Navigation.PushAsync(page);
            };
            var add = new Button { Text = "添加", BackgroundColor = Color.FromArgb("#32AC38"), TextColor = Colors.White, Margin = new Thickness(10) };
            add.Clicked += async (s, e) => await Navigation.PushAsync(new AddTriggerPage());
            // Row 0 is sized to the add button and row 1 holds the list.
            Content = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, Children = { add } };
            ((Grid)Content).Add(list, 0, 1);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Awaited before the rules are fetched, so the two loads run one after the other.
            await GlobalData.LoadAsync();
            list.ItemsSource = rules = await Util.GetData<List<Rule>>(Constants.objCommands.taskRules);
            // The ID is compared as text with selector. A null selector or an ID that matches no
            // rule leaves nothing selected.
            list.SelectedItem = rules.FirstOrDefault(r => r.ID.ToString() == selector);
        }
    }
}
