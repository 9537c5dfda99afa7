using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Models
{
    /// <summary>A tile of the pump room page: a motor switch (with its register code and spinner) or a reading.</summary>
    public class BengFangControlModel : PointDataModel
    {
        public ActivityIndicator Indicator { get; set; }
        /// <summary>The register code a command names.</summary>
        public string PropName { get => Get<string>(); set => Set(value); }
        public string Value { get => Get<string>(); set => Set(value); }
    }

    /// <summary>The pump room's pushed status: the motors' running states and whether each motor has synced.</summary>
    public class BengFangReceiveMessage
    {
        public bool[] Litemlist { get; set; } = Array.Empty<bool>();
        public bool Elec1Snyc { get; set; }
        public bool Elec2Snyc { get; set; }
    }

    /// <summary>A pump room command: the register to write and its value.</summary>
    public class SendBengFangControlCommandEntity
    {
        public string PropName { get; set; }
        public bool PropValue { get; set; }
    }
}
