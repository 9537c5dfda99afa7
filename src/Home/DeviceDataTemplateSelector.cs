/*
 * Picks the item template for a device list entry: a device whose Status is Online gets
 * OnlineTemplate, and every other device gets OfflineTemplate.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// 设备在线/离线数据模板选择器
    /// </summary>
    public class DeviceDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OnlineTemplate { get; set; }
        public DataTemplate OfflineTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var model = item as DeviceBaseModel;
            if (model != null)
            {
                return model.Status == DevStatusEnum.Online ? OnlineTemplate : OfflineTemplate;
            }
            // Items that are not a DeviceBaseModel, including null, also get the offline template.
            return OfflineTemplate;
        }
    }
}
