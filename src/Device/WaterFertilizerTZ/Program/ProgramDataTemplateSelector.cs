using Microsoft.Maui.Controls;
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public class ProgramDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate CommonDataTemplate { get; set; }
    public DataTemplate CommonLinkDataTemplate { get; set; }
    public DataTemplate RoundingDataTemplate { get; set; }
    
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var program = item as WaterFerilizerProgramModel;
        if (program != null)
        {
            // Checked before TriggerMode, so a type 0 program with a trigger still gets
            // RoundingDataTemplate.
            if (program.ProgramType == 0) return RoundingDataTemplate;
            
            //联动
           if (program.TriggerMode > 0) return CommonLinkDataTemplate;
            
            return CommonDataTemplate;
        }
        // Null items and items of any other type also get the default layout.
        return CommonDataTemplate;
    }
}
