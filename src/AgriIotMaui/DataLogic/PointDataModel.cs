using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AgriIotMaui.DataLogic
{
    /// <summary>A point of a device as the device pages' tiles bind it: its name, value, unit and time; every property raises a change notice.</summary>
    public class PointDataModel : INotifyPropertyChanged
    {
        readonly Dictionary<string, object> values = new();
        public event PropertyChangedEventHandler PropertyChanged;

        protected T Get<T>([CallerMemberName] string name = null) => values.TryGetValue(name, out var v) && v is T t ? t : default;
        protected void Set(object value, [CallerMemberName] string name = null) { values[name] = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }

        public long Id { get => Get<long>(); set => Set(value); }
        public string Name { get => Get<string>(); set => Set(value); }
        public string Unit { get => Get<string>(); set => Set(value); }
        public bool BooleanValue { get => Get<bool>(); set => Set(value); }
        /// <summary>The point's partner (an electric tile's second reading); null for a plain point.</summary>
        public object PointA { get => Get<object>(); set => Set(value); }
        /// <summary>0 digital, else analog.</summary>
        public int SignalType { get => Get<int>(); set => Set(value); }
        /// <summary>0 read, 1 write.</summary>
        public int RwMode { get => Get<int>(); set => Set(value); }
        public int DataType { get => Get<int>(); set => Set(value); }
        public string Image { get => Get<string>(); set => Set(value); }
        public string FullValue { get => Get<string>(); set => Set(value); }
        public string UpdateTime { get => Get<string>(); set => Set(value); }
        public bool BLineShow { get => Get<bool>(); set => Set(value); }
    }
}
