/*
 * Chooses a row template by item type: strings get the condition template, and anything else, null
 * included, gets the point template.
 */
namespace AgriIotMaui.Pages.System.RotateProgram;

/// <summary>
/// 轮灌程序列表模板: 条件项（文字）用条件模板，其余（测点）用测点模板
/// </summary>
public class RotateProgramTemplateSelector : DataTemplateSelector
{
    public DataTemplate ConditionTemplateSel { get; set; }

    public DataTemplate PointTemplateSel { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        => item is string ? ConditionTemplateSel : PointTemplateSel;
}
