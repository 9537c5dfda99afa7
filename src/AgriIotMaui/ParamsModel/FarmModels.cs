using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;

namespace AgriIotMaui.ParamsModel
{
    /// <summary>A farm (a group of the user's organisation) by its code.</summary>
    public class FarmsModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>A sensor point device of a farm; IsOnline "01" means online, BooleanValue is its switch.</summary>
    public class DeviceModel : Equipment
    {
        public string Code { get; set; }
        public string IsOnline { get; set; }
        public string Rain { get => (string)this[nameof(Rain)]; set => this[nameof(Rain)] = value; }
    }

    /// <summary>An irrigation run as the farm page shows it.</summary>
    public class IrriExecutesModel
    {
        public string Name { get; set; }
    }

    /// <summary>The colours of the app's theme.</summary>
    public class ThemeModel
    {
        public Color ItemColor { get; set; }
        public Color ItemBgColor { get; set; }
    }
}
