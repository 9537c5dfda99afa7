using AgriIotMaui.Model;

namespace AgriIotMaui.Pages.Alarm;

/// <summary>Picks an alarm row's look by its state: ignored gray, open or acked red, handled green, graded blue.</summary>
public class AlarmDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate IgnoreTemplate { get; set; }
    public DataTemplate AckedTemplate { get; set; }
    public DataTemplate HandledTemplate { get; set; }
    public DataTemplate GradedTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => (item as Alarms)?.status switch
    {
        4 => IgnoreTemplate,
        3 => GradedTemplate,
        2 => HandledTemplate,
        _ => AckedTemplate,
    };
}
