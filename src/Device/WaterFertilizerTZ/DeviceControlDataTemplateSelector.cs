/*
 * Picks the data template for each device-control list item. It first tests the item's runtime
 * type, then its TypeId, so the same id can render differently under different item types. The
 * template properties are assigned from outside, and OnSelectTemplate only reads them. Everything
 * unmatched ends at NormalDataTemplate: an unknown item type, a known type with an unlisted
 * TypeId, or an exception during the checks.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ
{
    /// <summary>
    /// 模板选择
    /// </summary>
    public class DeviceControlDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Fallback for every unmatched item; if it is never assigned it stays null and null is
        /// what gets returned.
        /// </summary>
        public DataTemplate NormalDataTemplate { get; set; }
        public DataTemplate ShuangKongDCDataTemplate { get; set; }//双控电磁
        public DataTemplate ShuangKongDDFDataTemplate { get; set; }//双控定值
        public DataTemplate DiancifaDataTemplate { get; set; }//液位,电磁阀
        public DataTemplate WuXianDDFDataTemplate { get; set; }//无线定值
        public DataTemplate ShuiBiaoCGQDataTemplate { get; set; }//水表
        public DataTemplate DampYePHYaliDataTemplate { get; set; }
        public DataTemplate RainFallDataTemplate { get; set; }//雨量传感器
        public DataTemplate DampYaliFankuiDataTemplate { get; set; }//压力反馈
        public DataTemplate SoilNPKTempDampSoilDataTemplate { get; set; }//土壤NPK温湿度
        public DataTemplate FourTempDampDataTemplate { get; set; }//传感器
        public DataTemplate SixTempDampDataTemplate { get; set; }
        public DataTemplate ShuangKongFanKuiDataTemplate { get; set; }
        public DataTemplate StateFanKuiDataTemplate { get; set; }
        public DataTemplate YaliFankuiDDFDataTemplate { get; set; }
        public DataTemplate ShuangKongYaliFankuiDDFDataTemplate { get; set; }
        /// <summary>
        /// The container argument is never read, so the choice depends only on the item itself.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                // The if/else-if chain stops at the first type test that succeeds. A matched item
                // is never tried against later branches, even when its TypeId is unlisted in its
                // own switch. Reordering branches could change results if one of these types
                // derives from another.
                if (item is ThreeDeviceTypeList threeDevice)
                {
                    switch (threeDevice.TypeId)
                    {
                        case 18://无线模块定值
                            return WuXianDDFDataTemplate;
                        case 21://定值双控
                            return ShuangKongDDFDataTemplate;
                        // Ids 4 and 31 share one template through case fall-through.
                        case 4://土壤温湿度肥五参
                        case 31://土壤温湿度肥三参
                            return SoilNPKTempDampSoilDataTemplate;
                    }
                }
                else if (item is TwoKZDeviceTypeList twoDevice)
                {
                    switch (twoDevice.TypeId)
                    {
                        // Four ids, 9, 17, 37 and 38, all map to ShuangKongDCDataTemplate.
                        case 9://双控电磁
                        case 17:
                        case 37://双回路电磁阀
                        case 38://自锁双回路电磁阀
                            return ShuangKongDCDataTemplate;
                    }
                }
                else if (item is ShuangLuFanKuiTypeList shuangLuFanKui)
                {
                    switch (shuangLuFanKui.TypeId)
                    {
                        // Id 37 also appears in the TwoKZDeviceTypeList branch. A
                        // ShuangLuFanKuiTypeList item with TypeId 37 gets
                        // ShuangKongFanKuiDataTemplate, while a TwoKZDeviceTypeList item with 37
                        // gets ShuangKongDCDataTemplate.
                        case 37:
                            return ShuangKongFanKuiDataTemplate;
                        case 59:
                            return StateFanKuiDataTemplate;
                    }

                }
                else if (item is OneDeviceTypeList oneDevice)
                {
                    // Ids 1, 5, 14, 15 and 23 share ShuiBiaoCGQDataTemplate; for example, TypeId 2
                    // here falls through to NormalDataTemplate.
                    switch (oneDevice.TypeId)
                    {
                        case 1:
                        case 5:
                        case 14:
                        case 15:
                        case 23:
                            return ShuiBiaoCGQDataTemplate;
                    }
                }
                else if (item is DeviceTypeModel deviceType)
                {
                    // This one switch feeds three templates: ids 6, 8, 43 and 44, then ids 3, 7,
                    // 24 and 26, then id 13 alone.
                    switch (deviceType.TypeId)
                    {
                        case 6://液位//电磁阀6路
                        case 8://9路
                        case 43://4路
                        case 44://2
                            return DiancifaDataTemplate;
                        case 3://土壤水份水位/土壤JK-GPJ-S/其它
                        case 7://土壤可三1
                        case 24://土壤可五1
                        case 26://土壤可四1
                            return DampYePHYaliDataTemplate;
                        case 13://雨量
                            return RainFallDataTemplate;
                    }
                }
                else if (item is SensorFeedbackDeviceType feedbackDevice)
                {
                    switch (feedbackDevice.TypeId)
                    {
                        // Ids 22 and 36 share one template, while 64 on the same type gets a
                        // different one.
                        case 22:
                        case 36:
                            return DampYaliFankuiDataTemplate;
                        case 64:
                            return YaliFankuiDDFDataTemplate;

                    }
                }
                else if (item is FourDeviceTypeList fourDevice)
                {
                    switch (fourDevice.TypeId)
                    {
                        case 10:
                        case 25:
                            return FourTempDampDataTemplate;
                    }
                }
                else if (item is ManyDeviceDateList manyDvie)
                {
                    switch (manyDvie.TypeId)
                    {
                        case 33:
                            return SixTempDampDataTemplate;
                    }
                }
                else if (item is ShuangLuFanKuiDDFType shuangLuFanKuiDDF)
                {
                    switch (shuangLuFanKuiDDF.TypeId)
                    {
                        case 66:
                            return ShuangKongYaliFankuiDDFDataTemplate;
                    }

                }
            }
            catch { }
            // Reached by every item not returned by a case above.
            return NormalDataTemplate;
        }
    }
}
