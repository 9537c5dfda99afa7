/*
 * Plain data holder pairing a DeviceId with three integer counts; it has no behavior of its own.
 */
namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ
{
    public class SFJLandCount
    {
        public long DeviceId { get; set; }

        public int IrriCount { get; set; }

        public int DampLowCount { get; set; }
        public int DampHighCount { get; set; }
    }
}
