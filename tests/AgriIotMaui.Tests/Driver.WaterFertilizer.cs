using AgriIotMaui.Host;
using AgriIotMaui.LocalHelper.LocalDataHelpers.Tables;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ;
using OperationPage = AgriIotMaui.Pages.Device.DeviceControlPage;

namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>HomePage → 水肥设备 → the machine's card: its operation page, loaded.</summary>
        public async Task<OperationPage> OpenMachine(string name)
        {
            await Home();
            Tap("水肥设备");
            var page = await WaitPage<DeviceControlPage>();
            var list = Ui.All<CollectionView>(page).Last();
            await WaitFor(() => Ui.Items(list).Count > 0, "devices of the first land");
            Ui.Select(list, Ui.Items(list).Cast<Equipment>().ToList().FindIndex(e => e.Name == name));
            var machine = await WaitPage<OperationPage>();
            await WaitFor(() => Texts().Contains("加载成功"), "machine loaded");
            return machine;
        }

        /// <summary>
        /// Waits for the reload that a sent command starts: the page builds its menu anew (the button taken before the
        /// command is gone) and then hides its spinner. Until then a tap or a switch races the reload.
        /// </summary>
        public Task WaitReload(OperationPage page, Button before)
            => WaitFor(() => !Ui.All<Button>(page).Contains(before) && !Ui.All<ActivityIndicator>(page).Single().IsVisible, "reload after the command");

        /// <summary>Taps the n-th switch of a card: its tap lands on the cover laid over the switch.</summary>
        public void TapSwitch(View card, int n)
        {
            var cell = (Layout)Ui.All<Switch>(card).ElementAt(n).Parent;
            Ui.Tap(cell.Children.OfType<View>().First(v => v.GestureRecognizers.Count > 0));
        }
    }
}
