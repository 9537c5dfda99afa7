/*
 * Builds the add form for a common program. The constructor creates the controls and makes a new
 * program model with StartValue "20". It hands the model and several controls to Attach, then
 * binds the name, start-value and max entries to the model's properties. AddProgramPageTz passes
 * only the device id on; its other arguments are not used.
 */
using AgriIotMaui.DataLogic;
using AgriIotMaui.Views;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>添加普通程序: adds a common program to a machine.</summary>
public partial class AddCommonProgramPage
{
    private ClearEntry entry_name;
    private Label lbl_Condition;
    private Grid grig_start_stop;
    private ClearEntry entry_open;
    private StackLayout grid_aboutpoint;
    private ListView lvwPoint;
    private StackLayout stack_weekDay;
    private Plugin.Maui.SegmentedControl.SegmentedControl SegmentedControl;
    private CollectionView cg_collview;
    private Label stack_jiange;
    private CollectionView time_collection;
    private Label lblDropDown;
    private ClearEntry entry_maxv;

    public AddCommonProgramPage(string deviceId)
    {
        InitializeComponent();
        // Name is read from the entry before any binding, so it starts as whatever
        // InitializeComponent left there.
        var program = new WaterFerilizerProgramModel { Name = entry_name.Text, StartValue = "20" };
        Attach(deviceId, program, lbl_Condition, grig_start_stop, lvwPoint, SegmentedControl, cg_collview, stack_jiange, lblDropDown);
        // Set after Attach. nameof gives the bare paths "Name", "StartValue" and "MaxV", resolved
        // against each entry's BindingContext.
        entry_name.SetBinding(Entry.TextProperty, nameof(program.Name));
        entry_open.SetBinding(Entry.TextProperty, nameof(program.StartValue));
        entry_maxv.SetBinding(Entry.TextProperty, nameof(program.MaxV));
    }
}

/// <summary>The add form the program list opens for a common program.</summary>
public class AddProgramPageTz : AddCommonProgramPage
{
    public AddProgramPageTz(string deviceId, DeviceType deviceType, string programId, int count, bool isAdd) : base(deviceId)
    {
    }
}
