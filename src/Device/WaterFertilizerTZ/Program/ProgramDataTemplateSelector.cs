/*
 * Chooses the template for each irrigation program item in a MAUI list: rotation programs get the
 * rounding template, programs with a positive trigger mode get the linked one, and all others get
 * the common one.
 */
using Microsoft.Maui.Controls;
using AgriIotMaui.Common;
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public class ProgramDataTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// A template that is never set stays null, and null is what gets returned for items that
    /// select it.
    /// </summary>
    public DataTemplate CommonDataTemplate { get; set; }
    public DataTemplate CommonLinkDataTemplate { get; set; }
    public DataTemplate RoundingDataTemplate { get; set; }
    
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var program = item as WaterFerilizerProgramModel;
        if (program != null)
        {
            // Checked before TriggerMode, so a rotation program with a trigger still gets
            // RoundingDataTemplate.
            if (program.ProgramType == (int)WaterFertilizerIns.ProgramType.TurnIrrigationWaterProgram) return RoundingDataTemplate;
            
            //联动
           if (program.TriggerMode > 0) return CommonLinkDataTemplate;
            
            return CommonDataTemplate;
        }
        // Null items and items of any other type end up here.
        return CommonDataTemplate;
    }
}
