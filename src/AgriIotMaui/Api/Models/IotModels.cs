/*
 * Plain data models of the IoT API's payloads, filled by Newtonsoft from server replies or
 * serialized as request bodies, with no behaviour of their own. A property's name is the JSON key
 * it is written under and read from, so renaming one changes the wire format.
 */
namespace AgriIotMaui.Api.Models
{
    public class IotFrePoints
    {
        /// <summary>
        /// These four are named in lower case, unlike the other models, and are serialized under
        /// exactly these keys.
        /// </summary>
        public int frePoint1 { get; set; }
        public int frePoint2 { get; set; }
        public int frePoint3 { get; set; }
        public int frePoint4 { get; set; }
    }

    public class IotMapLocation
    {
        /// <summary>
        /// Lng comes first and Lat second, both as doubles.
        /// </summary>
        public double Lng { get; set; }
        public double Lat { get; set; }
        public string Address { get; set; }
    }

    public class QueryPointsParams
    {
        /// <summary>
        /// Ids are longs, the same type as PointIdentity.Id and IotDevicePoint.Id.
        /// </summary>
        public long[] Ids { get; set; }
        /// <summary>
        /// Both times travel as strings, so the caller sets their format.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }

    public class IotUser
    {
        public int Id { get; set; }
        public string UserName { get; set; }
    }

    public class IotDeviceScanInput
    {
        public string Name { get; set; }
        public string ComCode { get; set; }
        public string OrderNo { get; set; }
        public string GroupPath { get; set; }
        public string TypeName { get; set; }
        public string ProtocolName { get; set; }
    }

    public class IotGateway
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int RestartCount { get; set; }
    }

    /// <summary>
    /// Adds FrePoints to the IotGateway fields; one JSON object fills both the base and the derived
    /// properties.
    /// </summary>
    public class TzGatewayEx : IotGateway
    {
        public IotFrePoints FrePoints { get; set; }
    }

    public class TzDeviceEx
    {
        public string Name { get; set; }
        public string ComCode { get; set; }
    }

    public class MiniDTUDeviceInfo
    {
        public string Imei { get; set; }
    }

    public class PointIdentity
    {
        /// <summary>
        /// Point ids are long while device ids such as IotDevicePoint.DeviceId are int.
        /// </summary>
        public long Id { get; set; }
        public string Name { get; set; }
        public string DeviceName { get; set; }
    }

    public class EnumMemberBasis
    {
        public string Value { get; set; }
        public string Name { get; set; }
    }

    public class PointValue
    {
        public string Value { get; set; }
        public string Time { get; set; }
    }

    public class EnumPointValue
    {
        public string Name { get; set; }
    }

    public class PointData6
    {
        /// <summary>
        /// Each entry holds a value and its time, both as strings.
        /// </summary>
        public List<PointValue> Values { get; set; }
    }

    public class IotDevicePoint
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int DeviceId { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// Value and Time are kept as strings whatever the PointType.
        /// </summary>
        public string Value { get; set; }
        public string Unit { get; set; }
        public string Time { get; set; }
        /// <summary>0 read, 1 write.</summary>
        public int RwMode { get; set; }
        /// <summary>0 analog, 1 digital (on/off), 2 enum.</summary>
        public int PointType { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        /// <summary>The control status its last write was made under.</summary>
        public string ControlStatus { get; set; }
    }

    public class DeviceGroup
    {
        /// <summary>
        /// Group ids are strings here, unlike the int ids of users and gateways.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
    }
}
