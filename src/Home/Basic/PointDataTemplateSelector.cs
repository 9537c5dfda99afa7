/*
 * Reads RwMode, PointControl and PointType by reflection, so any item type with those property
 * names works. A missing property, a null item or an unparsable value counts as 0. For example,
 * PointType 1, RwMode 0 and PointControl 2 count as writable and give DigitalWriteTemplate.
 * PointType 0 with RwMode 0 and PointControl 0 gives AnalogReadTemplate. Any template left unset
 * falls back to AnalogReadTemplate.
 */
namespace AgriIotMaui.Pages.Home.Basic
{
    /// <summary>
    /// Picks a point's cell: by its PointType (0 analog, 1 digital, 2 enum) and whether it can be written
    /// (RwMode 1, or a non-zero PointControl).
    /// </summary>
    public class PointDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DigitalReadTemplate { get; set; }
        public DataTemplate DigitalWriteTemplate { get; set; }
        public DataTemplate AnalogReadTemplate { get; set; }
        public DataTemplate LiuLuTemplate { get; set; }
        public DataTemplate AnalogWriteTemplate { get; set; }
        public DataTemplate WeatherReadTemplate { get; set; }
        public DataTemplate PLCReadTemplate { get; set; }
        public DataTemplate NoStoreTemplate { get; set; }
        public DataTemplate BoolReadTemplate { get; set; }
        public DataTemplate EnumDataTemplate { get; set; }

        static int Number(object item, string name)
            => int.TryParse(item?.GetType().GetProperty(name)?.GetValue(item)?.ToString(), out var n) ? n : 0;

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var writable = Number(item, "RwMode") == 1 || Number(item, "PointControl") != 0;
            switch (Number(item, "PointType"))
            {
                case 1: return (writable ? DigitalWriteTemplate : DigitalReadTemplate) ?? AnalogReadTemplate;
                case 2: return EnumDataTemplate ?? AnalogReadTemplate;
                // PointType 0 and any value other than 1 or 2 land here.
                default: return (writable ? AnalogWriteTemplate : AnalogReadTemplate) ?? AnalogReadTemplate;
            }
        }
    }
}
