namespace AgriIotMaui.DataLogic
{
    /// <summary>A scanned device before it is registered: what the code tells, and the group, name and order the user gives.</summary>
    public class IotDeviceScanModel
    {
        public string GroupPath { get; set; }
        public string GroupPathName { get; set; }
        public string ProtocolName { get; set; }
        public string TypeName { get; set; }
        public string ComCode { get; set; }
        public string Name { get; set; }
        public string OrderNo { get; set; }
    }

    public class DevGroup
    {
        public string Path { get; set; }
        public string Name { get; set; }
    }

    public class MyLocation
    {
    }
}
