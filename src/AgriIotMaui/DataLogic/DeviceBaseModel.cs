namespace AgriIotMaui.DataLogic
{
    public enum DevStatusEnum
    {
        Offline = 0,
        Online = 1,
        Alarm = 2
    }

    /// <summary>A device as the device pages receive it.</summary>
    public class DeviceBaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DevStatusEnum Status { get; set; }
    }
}
