namespace AgriIotMaui.Model.IotData
{
    public class DevOnline
    {
        public bool? IsOnline { get; set; }
    }

    public class DeviceControllerStatusDTO
    {
        public string Remark { get; set; }
        public string Description { get; set; }
    }

    /// <summary>One parameter of a machine's IoT card (0002 signal, 0122 voltage, 0003/0082 pump load).</summary>
    public class IotParamModel
    {
        public string ParamCode { get; set; }
        public string ParamValue { get; set; }
    }
}
