/*
 * Holds one device's displayed state as named values in a single dictionary and raises
 * PropertyChanged on every write. Each typed property reads and writes through the string indexer
 * under its own member name, so setting Name and setting this["Name"] change the same value and
 * raise the same notice. Setting Online also sets IsOnlineColor, which raises a second notice.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AgriIotMaui.LocalHelper.LocalDataHelpers.Tables
{
    /// <summary>
    /// One device of the water-fertilizer device list, as its cards bind it: names, readings, switch states and
    /// spinners. Every property raises a change notice, so a card shows a new value as soon as it is set.
    /// </summary>
    public class Equipment : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every property, keyed by property name; a name that was never set is
        /// absent rather than holding a default.
        /// </summary>
        readonly Dictionary<string, object> values = new();
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>A property by its name (the switch handlers set a card's own switch and spinner this way).</summary>
        public object this[string name]
        {
            // A missing name reads as null, which Get then turns into the type's default (0, false
            // or null).
            get => values.TryGetValue(name, out var v) ? v : null;
            // Raises the notice on each write, even when the new value equals the old one; any
            // string key may be set, including one with no typed property.
            set { values[name] = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so Id's getter looks up "Id". A
        /// stored value of another type also yields the default: a string "1" stored under "Id"
        /// reads as 0.
        /// </summary>
        T Get<T>([CallerMemberName] string name = null) => this[name] is T v ? v : default;
        /// <summary>
        /// Also keyed by the calling property's name; the value is stored exactly as given, with no
        /// conversion.
        /// </summary>
        void Set(object value, [CallerMemberName] string name = null) => this[name] = value;

        public int Id { get => Get<int>(); set => Set(value); }
        public int TypeId { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// Also sets the status colour, #49D357 for true and #FF3333 for false, so two notices fire
        /// with Online's first. Until Online is set, IsOnlineColor reads as null.
        /// </summary>
        public bool Online { get => Get<bool>(); set { Set(value); IsOnlineColor = Color.FromArgb(value ? "#49D357" : "#FF3333"); } }
        public Color IsOnlineColor { get => Get<Color>(); set => Set(value); }
        public string Name { get => Get<string>(); set => Set(value); }
        public string ComCode { get => Get<string>(); set => Set(value); }
        public string LastDate { get => Get<string>(); set => Set(value); }
        public string UpdateTime { get => Get<string>(); set => Set(value); }
        public string UpdateTime2 { get => Get<string>(); set => Set(value); }
        public string UpdateTime3 { get => Get<string>(); set => Set(value); }
        public string TwoUpdateTime { get => Get<string>(); set => Set(value); }
        public string ThreeUpdateTime { get => Get<string>(); set => Set(value); }
        public string PointName { get => Get<string>(); set => Set(value); }
        public string PointName2 { get => Get<string>(); set => Set(value); }
        public string PointName3 { get => Get<string>(); set => Set(value); }
        public string PointName4 { get => Get<string>(); set => Set(value); }
        public string PointName5 { get => Get<string>(); set => Set(value); }
        public string PointName6 { get => Get<string>(); set => Set(value); }
        public string FullValue { get => Get<string>(); set => Set(value); }
        public string FullValue2 { get => Get<string>(); set => Set(value); }
        public string FullValueThree { get => Get<string>(); set => Set(value); }
        public string FullValueFour { get => Get<string>(); set => Set(value); }
        public string FullValueFive { get => Get<string>(); set => Set(value); }
        public string FullValueSix { get => Get<string>(); set => Set(value); }
        public string Value2 { get => Get<string>(); set => Set(value); }
        public string Unit2 { get => Get<string>(); set => Set(value); }
        public string Value4 { get => Get<string>(); set => Set(value); }
        public string Unit4 { get => Get<string>(); set => Set(value); }
        public string PowerTitle { get => Get<string>(); set => Set(value); }
        public string SignalTitle { get => Get<string>(); set => Set(value); }
        public string ElectricName3 { get => Get<string>(); set => Set(value); }
        public string DevImage { get => Get<string>(); set => Set(value); }
        public string PowerImage { get => Get<string>(); set => Set(value); }
        public string SignalImage { get => Get<string>(); set => Set(value); }
        public string Image2 { get => Get<string>(); set => Set(value); }
        public string Image4 { get => Get<string>(); set => Set(value); }
        public bool IsSwitch { get => Get<bool>(); set => Set(value); }
        public bool IsSwitch3 { get => Get<bool>(); set => Set(value); }
        public bool BooleanValue { get => Get<bool>(); set => Set(value); }
        public bool BooleanValueTwo { get => Get<bool>(); set => Set(value); }
        public bool BooleanValue3 { get => Get<bool>(); set => Set(value); }
        public bool BooleanValueThree { get => Get<bool>(); set => Set(value); }
        public bool Switching1 { get => Get<bool>(); set => Set(value); }
        public bool Switching2 { get => Get<bool>(); set => Set(value); }
        public bool Switching3 { get => Get<bool>(); set => Set(value); }
    }
}
