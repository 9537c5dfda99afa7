/*
 * Lists the server's timing programs, showing each one's name with its group name below. 添加 opens
 * an empty AddTimingPage, and tapping a row opens that program's info page. The list reloads every
 * time the page appears.
 */
using AgriIotMaui.Models;

namespace AgriIotMaui.Pages.System.Timing;

/// <summary>定时程序: the server's timing programs; 添加 opens AddTimingPage, a row its TimingInfoPage.</summary>
public class TimingSetPage : ContentPage
{
    readonly ListView list;

    public TimingSetPage()
    {
        Title = "定时程序";
        var add = new Button { Text = "添加", BackgroundColor = Color.FromArgb("#25AB38"), TextColor = Colors.White, Margin = new Thickness(10) };
        add.Clicked += async (s, e) => await Navigation.PushAsync(new AddTimingPage());
        list = new ListView
        {
            RowHeight = 60,
            ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label { FontSize = 15, TextColor = Colors.Black };
                name.SetBinding(Label.TextProperty, nameof(TimingModel.Name));
                var group = new Label { FontSize = 13, TextColor = Colors.Gray };
                group.SetBinding(Label.TextProperty, nameof(TimingModel.GroupName));
                return new ViewCell { View = new VerticalStackLayout { Padding = new Thickness(10, 5), Children = { name, group } } };
            })
        };
        // The tapped item is the TimingModel row itself, and it is handed to the info page.
        list.ItemTapped += async (s, e) => await Navigation.PushAsync(new TimingInfoPage((TimingModel)e.Item));
        // Row 0 is sized to the add button and row 1 takes the rest of the height for the list.
        Content = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, Children = { add } };
        ((Grid)Content).Add(list, 0, 1);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Reloading here makes programs added, edited or deleted on later pages show up on return.
        list.ItemsSource = await TimingPrograms.ListAsync();
    }

    /// <summary>Opened as the shell's own item (//TimingSetPage), back leads home.</summary>
    protected override bool OnBackButtonPressed()
    {
        // With a page underneath, back behaves as usual. As the only page, it goes to the home
        // route instead, and returning true stops the default back action.
        if (Navigation.NavigationStack.Count > 1) return base.OnBackButtonPressed();
        Shell.Current.GoToAsync("///HomePage");
        return true;
    }
}
