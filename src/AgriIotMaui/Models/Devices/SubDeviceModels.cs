/*
 * Shapes for deserializing a gateway's sub-device list and the result of adding or deleting a
 * sub-device. ListLogAll wraps ListLogA, which wraps ListLogARes, which holds the subDevices list.
 */
namespace AgriIotMaui.Models.Devices
{
    /// <summary>A gateway's sub-device; status 0 离线, 1 在线, 3 报警.</summary>
    public class SUBDEVICE
    {
        public string name { get; set; }
        public string mac { get; set; }
        public string protocol { get; set; }
        public string type { get; set; }
        public string templetType { get; set; }
        /// <summary>
        /// Held as a plain int; nothing here limits it to the listed codes.
        /// </summary>
        public int status { get; set; }
    }

    public class WGLY
    {
    }

    /// <summary>Reply of gateSubDevicesList: {success, data:{rows:{subDevices:[...]}}}.</summary>
    public class ListLogAll
    {
        public bool success { get; set; }
        /// <summary>
        /// Readers reach the list through data.rows.subDevices, so each level can be null when
        /// absent from the reply.
        /// </summary>
        public ListLogA data { get; set; }
    }

    public class ListLogA
    {
        public ListLogARes rows { get; set; }
    }

    public class ListLogARes
    {
        public List<SUBDEVICE> subDevices { get; set; }
    }

    /// <summary>Reply of gateSubDevices (add or delete).</summary>
    public class DeleteDeviceResModel
    {
        public bool success { get; set; }
    }
}
