namespace AgriIotMaui.Views
{
    /// <summary>
    /// A wheel-style time picker: five digit columns, the hour (tens, ones), the minute (tens, ones) and a length.
    /// </summary>
    public class CustomTimePicker : ContentView
    {
        static readonly int[] Counts = { 3, 10, 6, 10, 10 };
        readonly Picker[] pickers = new Picker[5];

        /// <summary>The five digits picked.</summary>
        public int[] time = [0, 0, 0, 0, 0];

        /// <summary>The time of day the digits make.</summary>
        public TimeSpan? Time => new TimeSpan(Math.Min(time[0] * 10 + time[1], 23), time[2] * 10 + time[3], 0);

        public CustomTimePicker()
        {
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(Counts.Select(_ => new ColumnDefinition(GridLength.Star)).ToArray()) };
            for (int i = 0; i < pickers.Length; i++)
            {
                int column = i;
                pickers[i] = new Picker { ItemsSource = Enumerable.Range(0, Counts[i]).Select(n => n.ToString()).ToList() };
                pickers[i].SelectedIndexChanged += (s, e) => time[column] = Math.Max(pickers[column].SelectedIndex, 0);
                grid.Add(pickers[i], i, 0);
            }
            Content = grid;
        }

        /// <summary>Shows the current digits on the wheels.</summary>
        public void InitPickerView()
        {
            for (int i = 0; i < pickers.Length; i++) pickers[i].SelectedIndex = time[i];
        }
    }
}
