using AgriIotMaui.Models;

namespace AgriIotMaui.Pages.System.Timing;

/// <summary>The time-span and linked-point rows, and deleting the program.</summary>
public partial class TimingEditPage
{
    /// <summary>The start minutes already taken in the time picker.</summary>
    readonly List<int> keys = new();

    void AddTimespan_Click(object sender, EventArgs e) => ShowCustomView();

    /// <summary>A span row tapped: its values go back into the span editor.</summary>
    void PopTimelenView_Tapped(object sender, TappedEventArgs e)
    {
        if (((BindableObject)sender).BindingContext is not TimespanModel span) return;
        time_point.Text = (TimeSpan.Parse(span.StartTime).TotalMinutes).ToString();
        time_len.Text = span.Duration;
        ShowCustomView();
    }

    void RemoveTimespan_Click(object sender, EventArgs e)
        => TimingModel.Spans.Remove((TimespanModel)((BindableObject)sender).BindingContext);

    async void AddPoint_Click(object sender, EventArgs e)
    {
        var point = await TimingPrograms.PickPointAsync(this, TimingModel.GroupId);
        if (point != null) TimingModel.Points.Add(new TimingPointModel { PointId = point.Id, DevName = point.DeviceName, DevCpName = point.Name });
    }

    void RemovePoint_Clicked(object sender, EventArgs e)
        => TimingModel.Points.Remove((TimingPointModel)((BindableObject)sender).BindingContext);

    /// <summary>删除程序: once deleted, back past the program's info page to the list.</summary>
    async void Delete_Program_Tapped(object sender, TappedEventArgs e)
    {
        if (!await TimingPrograms.DeleteAsync(this, TimingModel)) return;
        foreach (var info in Navigation.NavigationStack.OfType<TimingInfoPage>().ToList()) Navigation.RemovePage(info);
        await Navigation.PopAsync();
    }
}
