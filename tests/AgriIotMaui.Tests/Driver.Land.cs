namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>The field a form shows right of its caption (same grid row, next column).</summary>
        public View Beside(string caption)
        {
            var label = All<Label>().First(l => l.Text == caption);
            var grid = (Grid)label.Parent;
            return grid.Children.OfType<View>().First(v => grid.GetRow(v) == grid.GetRow(label) && grid.GetColumn(v) == grid.GetColumn(label) + 1);
        }

        public void Fill(string caption, string text) => Ui.Type((InputView)Beside(caption), text);
    }
}
