/*
 * Walks from HomePage to one device's page through the device manager: organisation picker, type
 * tile, then device list. The steps run in that order because each waits for the page the previous
 * step opened.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.Pages.Home;
using FlyoutBase = AgriIotMaui.Pages.Home.FlyoutBase;

namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>From HomePage: 设备, the organisation 一号温室, the device type, then taps the device; returns its page.</summary>
        public async Task<T> OpenDevice<T>(string type, string name) where T : Page
        {
            await Home();
            Tap("设备");
            await WaitPage<DeviceManagePage>();
            var types = All<CollectionView>().First();
            await WaitFor(() => Ui.Items(types).Count > 0, "device type tiles");
            Tap("请选择");
            // The picker counts as open once the page has changed and 一号温室 is listed.
            await WaitFor(() => Page is not DeviceManagePage && Texts().Contains("一号温室"), "organisation picker");
            Tap("一号温室");
            Tap("确定");
            // The wanted type appears among the tiles only after the chosen group's tiles load.
            await WaitFor(() => Page is DeviceManagePage && Ui.Items(types).OfType<CollectionRow>().Any(r => r.type == type), "group tiles");
            Pick<CollectionRow>(types, r => r.type == type);
            await WaitPage<FlyoutBase>();
            var list = All<CollectionView>().First();
            await WaitFor(() => Ui.Items(list).OfType<BaseDevice>().Any(x => x.name == name), "device list");
            Pick<BaseDevice>(list, x => x.name == name);
            return await WaitPage<T>();
        }
    }
}
