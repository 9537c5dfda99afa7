/*
 * Builds the page from markup, shows the program's name as the title, and hands its controls to
 * Attach.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>A common program's details, edited and saved, or deleted.</summary>
public partial class ProgramCommonInfoPage
{
    public ProgramCommonInfoPage(string deviceId, WaterFerilizerProgramModel program)
    {
        InitializeComponent();
        lbl_title.Text = program.Name;
        Attach(deviceId, program, lbl_Condition, grig_start_stop, lvwPoint, SegmentedControl, cg_collview, stack_jiange, lbl_PeiFang);
    }
}
