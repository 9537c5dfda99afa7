/*
 * Handles the single-channel machine page. Each handler reads the view model through
 * BindingContext, shows or hides the popups, and writes a new value to one of the model's controls
 * through WriteAsync. OnAppearing loads the model and then shows the current run mode, whose
 * position in Modes decides which of the three mode panels is visible. The value popup and the
 * mode list share the bgStack background. HidePopups closes both, and a tap on that background
 * does the same.
 */
using AgriIotMaui.ViewModels;

namespace AgriIotMaui.Pages.Device;

/// <summary>The single-channel machine's handlers: each change is written to the device's point on the server, then shown.</summary>
public partial class SingleChannelSFJPage
{
    SingleChannelSFJViewModel Model => BindingContext as SingleChannelSFJViewModel;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // With no view model bound, nothing is loaded.
        if (Model == null) return;
        await Model.LoadAsync();
        ShowMode();
    }

    /// <summary>The run mode's name, and the panel of that mode (temperature linkage, irrigation time, water-fertilizer amount).</summary>
    private void ShowMode()
    {
        var mode = Model.ModeControl;
        if (mode == null) return;
        lbl_model.Text = mode.BoolLamp;
        // FindIndex gives -1 when the mode's value is not in Modes. index <= 0 then still shows
        // the temperature-linkage panel. An index above 2 shows no panel.
        var index = Model.Modes.FindIndex(m => m.Value == mode.Value);
        grid_damp.IsVisible = index <= 0;
        grid_water.IsVisible = index == 1;
        grid_shuifeiji.IsVisible = index == 2;
    }

    private void HidePopups()
    {
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
        pop_view.IsVisible = false;
        stack_list.IsVisible = false;
    }

    private async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    /// <summary>Opens the popup that sets the machine's value.</summary>
    private void IbtnMore_Click(object sender, TappedEventArgs e)
    {
        if (Model?.ValueControl == null) return;
        Entry_Number.Text = "";
        Entry_Number.Placeholder = Model.ValueControl.Name;
        bgStack.IsVisible = true;
        groupView.IsVisible = true;
        pop_view.IsVisible = true;
    }

    private void SlBackground_Tapped(object sender, TappedEventArgs e) => HidePopups();

    /// <summary>Turns the auto/manual switch over.</summary>
    private async void Switch_Toggled(object sender, TappedEventArgs e)
    {
        // Uses the switch's own binding context when it is an AutoHandleControlModel, otherwise
        // the model's AutoHandleControl.
        var tile = (sender as BindableObject)?.BindingContext as AutoHandleControlModel ?? Model?.AutoHandleControl;
        if (tile == null) return;
        // Writes "0" when the switch is on and "1" when it is off; nothing on the page is updated
        // here.
        await Model.WriteAsync(tile, tile.BooleanValue ? "0" : "1");
    }

    /// <summary>Shows the run modes to choose from.</summary>
    private void Select_Model_Tapped(object sender, TappedEventArgs e)
    {
        if (Model == null) return;
        type_listview.ItemsSource = Model.Modes.Select(m => m.Name).ToList();
        bgStack.IsVisible = true;
        stack_list.IsVisible = true;
    }

    private async void DataType_listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (e.SelectedItem is not string name) return;
        // Clearing the selection lets the same mode be chosen again.
        type_listview.SelectedItem = null;
        HidePopups();
        // The first mode with that name is taken; the names listed come from Modes, so a listed
        // name is found.
        var mode = Model.Modes.First(m => m.Name == name);
        // The panels change only when the write reports success.
        if (await Model.WriteAsync(Model.ModeControl, mode.Value)) ShowMode();
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // Any button other than Entry_Confirm acts as cancel.
        if (sender != Entry_Confirm)
        {
            HidePopups();
            return;
        }
        if (string.IsNullOrWhiteSpace(Entry_Number.Text))
        {
            await DisplayAlert("温馨提示", "请输入数据", "确定");
            return;
        }
        // The trimmed text is written; the popup stays open if the write fails.
        if (await Model.WriteAsync(Model.ValueControl, Entry_Number.Text.Trim())) HidePopups();
    }
}
