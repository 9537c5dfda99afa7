using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;

namespace AgriIotMaui.DataLogic
{
    // The item kinds of the device lists. The list templates pick a card by the item's kind first, then by its
    // TypeId, so none of these derives from another.

    /// <summary>A device with one switch or plain readings (valves, soil sensors, rain gauge...).</summary>
    public class DeviceTypeModel : Equipment
    {
        /// <summary>0 digital, else analog.</summary>
        public int SignalType { get; set; }
        /// <summary>0 read, 1 write.</summary>
        public int RwMode { get; set; }
    }

    public class OneDeviceTypeList : Equipment { }
    public class TwoKZDeviceTypeList : Equipment { }
    public class ThreeDeviceTypeList : Equipment { }
    public class FourDeviceTypeList : Equipment { }
    public class ManyDeviceDateList : Equipment { }
    public class SensorFeedbackDeviceType : Equipment { }
    public class ShuangLuFanKuiTypeList : Equipment { }
    public class ShuangLuFanKuiDDFType : Equipment { }
}
