/*
 * Turns a point's numeric type into its label for bindings; conversion works in one direction
 * only.
 */
using System.Globalization;

namespace AgriIotMaui.Converters
{
    /// <summary>A point's type as text: 0 模拟量, 1 开关量, 2 枚举量.</summary>
    public class PointTypeEnumConverter : IValueConverter
    {
        /// <summary>
        /// Null counts as 0, any number other than 1 or 2 reads as 模拟量, and a non-numeric string
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => System.Convert.ToInt32(value ?? 0) switch { 1 => "开关量", 2 => "枚举量", _ => "模拟量" };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
