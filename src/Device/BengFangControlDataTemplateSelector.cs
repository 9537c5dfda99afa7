/*
 * Picks the item template for a device point: a point with PointA set gets ElectTemplate, the two
 * motor points and the run-mode point get an on or off template chosen by BooleanValue, the
 * supply-voltage point gets HigherTemplate, and anything else gets NormalTemplate.
 */
namespace AgriIotMaui.Pages.Device;

public class BengFangControlDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate NormalTemplate { get; set; }
    public DataTemplate HigherTemplate { get; set; }
    public DataTemplate ElectTemplate { get; set; }

    public DataTemplate KaiTemplate { get; set; }
    public DataTemplate GuanTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is DataLogic.PointDataModel vm)
        {
            // PointA is checked first, so an electrical point uses ElectTemplate even if its name
            // also matches one of the checks below.
            if (vm.PointA != null)
            {
                return ElectTemplate;
            }
            if (vm.Name.Equals("1号电机") || vm.Name.Equals("2号电机") || vm.Name.Equals("运行模式"))
            {
                return vm.BooleanValue ? KaiTemplate:GuanTemplate;
            }
            if(vm.Name.Equals("电源电压"))
            {
                return HigherTemplate;
            }
        }
        return NormalTemplate;
    }
}
