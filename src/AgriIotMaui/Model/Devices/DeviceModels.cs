namespace AgriIotMaui.Model.Devices
{
    /// <summary>The signed-in user as the device pages show it.</summary>
    public class AppUser
    {
        public string UserName { get; set; }
    }

    /// <summary>A water-fertilizer machine's settings: ADMode true is manual mode; ValveGroup0 the valve plan.</summary>
    public class WaterFertilizerMachineSettingsModel
    {
        public bool? ADMode { get; set; }
        public string ValveGroup0 { get; set; }
    }

    /// <summary>A land (or device group) chip of the water-fertilizer device list.</summary>
    public class DeviceLand
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
