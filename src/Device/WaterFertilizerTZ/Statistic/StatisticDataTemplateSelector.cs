/*
 * Chooses a statistic row's template by its stat_type: a WaterFertilizerRunStatisticModel with
 * stat_type 0 gets ValveDataTemplate, and every other item, including null or another type, gets
 * ProgramDataTemplate.
 */
using AgriIotMaui.Pages.Device.Model;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Statistic
{
    /// <summary>阀门统计 rows take the valve template, 程序统计 rows the program template.</summary>
    public class StatisticDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ValveDataTemplate { get; set; }
        public DataTemplate ProgramDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is WaterFertilizerRunStatisticModel { stat_type: 0 } ? ValveDataTemplate : ProgramDataTemplate;
        }
    }
}
