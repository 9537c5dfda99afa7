/*
 * Builds the trigger page's four pickers in code. When the page appears, the alarm-level picker is
 * filled from the fixed levels and the trigger-device picker from the server's point list. Save is
 * enabled only after both are filled. The open events only focus their picker.
 */
using AgriIotMaui.Service;

namespace AgriIotMaui.Pages.System.Trigger;

public partial class AddTriggerPage
{
    readonly DynamicPicker dropdownControl = new DynamicPicker("所属组织");
    readonly DynamicPicker drapdownCondition = new DynamicPicker("触发条件");
    readonly DynamicPicker drapdownDevicePoint = new DynamicPicker("触发设备");
    readonly DynamicPicker drapdownLevel = new DynamicPicker("报警级别");

    /// <summary>Fills the trigger-point and level pickers; the page can save once they are there.</summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Each level item carries its name as "name" and its ID as "value".
        drapdownLevel.ItemSource = Constants.AlarmLevels.Select(l => DynamicPicker.Item(("name", l.Name), ("value", l.ID))).ToList();
        drapdownLevel.SetItemsSource();
        var points = await Util.GetData_Jarray(Constants.objCommands.pointList);
        // Each point item carries pointName as text and point_id written as text.
        drapdownDevicePoint.ItemSource = points.Select(p => DynamicPicker.Item(("pointName", p.GetProperty("pointName").GetString()), ("point_id", p.GetProperty("point_id").ToString()))).ToList();
        drapdownDevicePoint.SetItemsSource();
        // Enabled only here, after both item sources are set, so saving needs the awaited point
        // list to have loaded.
        btnSave.IsEnabled = true;
    }

    private void drapdownCondition_openPickerEvent(object sender, TappedEventArgs e) => drapdownCondition.Focus();

    private void drapdownDevicePoint_openPickerEvent(object sender, TappedEventArgs e) => drapdownDevicePoint.Focus();

    private void drapdownLevel_openPickerEvent(object sender, TappedEventArgs e) => drapdownLevel.Focus();
}
