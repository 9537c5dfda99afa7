/*
 * Shows one timing program and reloads it from the server each time the page appears. An edit
 * button is added to the title bar, and deleting the program goes back once the server confirms.
 */
using AgriIotMaui.Models;

namespace AgriIotMaui.Pages.System.Timing;

/// <summary>定时程序信息: one program as the server holds it; 编辑 opens TimingEditPage.</summary>
public partial class TimingInfoPage
{
    Label lblName;
    ListView lvw_timespans, lvw_points;
    TimingModel program;

    public TimingInfoPage(TimingModel program)
    {
        InitializeComponent();
        BindingContext = this.program = program;
        var edit = new Button { Text = "编辑", FontSize = 12, WidthRequest = 60, HeightRequest = 36, TextColor = Color.FromArgb("#32AC38"), BackgroundColor = Colors.White, HorizontalOptions = LayoutOptions.End };
        // The handler reads the field when it is clicked, so it passes the most recently loaded
        // program, not the one the page was built with.
        edit.Clicked += async (s, e) => await Navigation.PushAsync(new TimingEditPage(this.program));
        ((Grid)NavigationPage.GetTitleView(this)).Add(edit, 2, 0);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // When the reload returns null, the page keeps the program it already had.
        var loaded = await TimingPrograms.GetAsync(program.Id);
        if (loaded == null) return;
        BindingContext = program = loaded;
        lblName.Text = loaded.Name;
    }

    async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    /// <summary>
    /// Clears the selection right after it is made, so no row stays highlighted.
    /// </summary>
    void lvw_points_ItemSelected(object sender, SelectedItemChangedEventArgs e) => lvw_points.SelectedItem = null;

    async void Delete_Program_Tapped(object sender, TappedEventArgs e)
    {
        if (await TimingPrograms.DeleteAsync(this, program)) await Navigation.PopAsync();
    }
}
