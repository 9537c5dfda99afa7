// Stand-in for the Plugin.Maui.SegmentedControl package (not served here): a row of options, one selected at a time.
using System.Collections.ObjectModel;

namespace Plugin.Maui.SegmentedControl
{
    public class ValueChangedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class SegmentedControlOption : Element
    {
        public string Text { get; set; }
    }

    [ContentProperty(nameof(Children))]
    public class SegmentedControl : ContentView
    {
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SegmentedControl)b).OnSelected((int)n));

        readonly Grid _row = new Grid { ColumnSpacing = 0 };

        public SegmentedControl()
        {
            var children = new ObservableCollection<SegmentedControlOption>();
            children.CollectionChanged += (s, e) => Build();
            Children = children;
            Content = _row;
        }

        public IList<SegmentedControlOption> Children { get; }
        /// <summary>
        /// These colours are plain properties, read only when the cells are built or a segment is
        /// selected, so a later change is not redrawn; the plugin's are bindable properties.
        /// </summary>
        public Color TintColor { get; set; }
        public Color TextColor { get; set; }
        public Color SelectedTextColor { get; set; }
        Func<SegmentedControl, SegmentedControlOption, View> _foreground;
        public Func<SegmentedControl, SegmentedControlOption, View> ForegroundGenerator
        {
            get => _foreground;
            set { _foreground = value; Build(); }
        }
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public int SelectedSegment
        {
            get => (int)GetValue(SelectedSegmentProperty);
            set => SetValue(SelectedSegmentProperty, value);
        }

        public int SelectedIndex
        {
            get => SelectedSegment;
            set => SelectedSegment = value;
        }

        void OnSelected(int index)
        {
            Paint();
            ValueChanged?.Invoke(this, new ValueChangedEventArgs { NewValue = index });
        }

        void Build()
        {
            _row.Children.Clear();
            _row.ColumnDefinitions.Clear();
            for (int i = 0; i < Children.Count; i++)
            {
                var index = i;
                var option = Children[i];
                var view = ForegroundGenerator?.Invoke(this, option) ?? new Label { Text = option.Text, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                var cell = new ContentView { Content = view, HeightRequest = 36 };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectedIndex = index;
                cell.GestureRecognizers.Add(tap);
                _row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                _row.Add(cell, i, 0);
            }
            Paint();
        }

        void Paint()
        {
            for (int i = 0; i < _row.Children.Count; i++)
            {
                var cell = (ContentView)_row.Children[i];
                cell.BackgroundColor = i == SelectedIndex ? TintColor : Colors.Transparent;
                if (cell.Content is Label label) label.TextColor = i == SelectedIndex ? SelectedTextColor : TextColor;
            }
        }
    }
}
