using System.Collections.ObjectModel;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Irrigation;

namespace AgriIotMaui.Pages.System.Timing;

/// <summary>The organisation, time-span, point and start-time pickers and the state they fill.</summary>
public partial class AddTimingPage
{
    long selectOrgId;
    /// <summary>The spans added so far (the page's binding context).</summary>
    readonly TimingModel timing = new();
    readonly ObservableCollection<PointItem> pointItems = new();
    /// <summary>The chosen points, the list the save sends; lvw_points shows them.</summary>
    readonly ListView localpoints = new();
    /// <summary>The result views OnPointTapped shows; this page lays out none, so they stay off screen.</summary>
    readonly View mianview = new ContentView(), ratview = new ContentView();

    int GetCurrentQuarter() => (DateTime.Now.Month - 1) / 3 + 1;

    bool IsInCurrentQuarter(DateTime? date, int quarter)
        => date is DateTime d && d.Year == DateTime.Now.Year && (d.Month - 1) / 3 + 1 == quarter;

    async void dropdownControl_openPickerEvent(object sender, TappedEventArgs e)
    {
        var group = await TimingPrograms.PickOrgAsync(this);
        if (group == null) return;
        drapdown_org.Text = group.Name;
        selectOrgId = long.Parse(group.Id);
    }

    void AddTimespan_Click(object sender, EventArgs e)
    {
        pop_timelen_view.IsVisible = true;
        bgStack.IsVisible = true;
    }

    void time_Focused(object sender, FocusEventArgs e) => ((Entry)sender).Keyboard = Keyboard.Numeric;

    void TimeSettingConcel_Clicked(object sender, EventArgs e)
    {
        pop_timelen_view.IsVisible = false;
        bgStack.IsVisible = false;
    }

    async void TimeSettingConfirm_Clicked(object sender, EventArgs e)
    {
        if (time_point.Text == null || time_len.Text == null) return;
        var message = TimingEditPage.AddSpan(timing.Spans, time_point, time_len);
        if (message != null)
        {
            await DisplayAlert("提示", message, "确定");
            return;
        }
        pop_timelen_view.IsVisible = false;
        bgStack.IsVisible = false;
        btnSave.IsEnabled = true;
    }

    async void AddPoint_Click(object sender, EventArgs e)
    {
        var point = await TimingPrograms.PickPointAsync(this, selectOrgId);
        if (point != null) pointItems.Add(new PointItem { Id = point.Id, Name = point.Name, DeviceName = point.DeviceName });
    }

    /// <summary>保存: the last step, the start-time picker, whose 确定 saves.</summary>
    void BtnNext_Clicked(object sender, EventArgs e)
    {
        new_timepicker.InitPickerView();
        customView.IsVisible = true;
        bgStack.IsVisible = true;
    }

    void SlBackground_Tapped(object sender, EventArgs e)
    {
        customView.IsVisible = false;
        pop_timelen_view.IsVisible = false;
        bgStack.IsVisible = false;
    }
}
