using AgriIotMaui.Host;

namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>Taps the n-th switch of a card: its tap lands on the cover laid over the switch.</summary>
        public void TapSwitch(View card, int n)
        {
            var cell = (Layout)Ui.All<Switch>(card).ElementAt(n).Parent;
            Ui.Tap(cell.Children.OfType<View>().First(v => v.GestureRecognizers.Count > 0));
        }
    }
}
