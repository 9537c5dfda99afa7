using AgriIotMaui.Bean;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>Picks a tile template on the device page: gateways and PLCs have their own.</summary>
    public class DeviceManagerDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeviceTemplate { get; set; }
        public DataTemplate GatewayPlcTemplate { get; set; }
        public DataTemplate IosCenterTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var type = (item as CollectionRow)?.type ?? "";
            return type.Contains("网关") || type.Contains("PLC") ? GatewayPlcTemplate : DeviceTemplate;
        }
    }
}
