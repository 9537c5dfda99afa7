using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device.DeviceInfo;

/// <summary>Picks a kill lamp tile by its DataType: 1 the commands, 2 the time window, else a reading.</summary>
public class KillLampDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate BoolTemplate { get; set; }
    public DataTemplate NormalTemplate { get; set; }
    public DataTemplate TimeSpanTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        => (item as PointDataModel)?.DataType switch { 1 => BoolTemplate, 2 => TimeSpanTemplate, _ => NormalTemplate };
}
