/*
 * Maps a device's collectionType to the page that opens it. Matching is by exact string, and any
 * other type, null included, opens DeviceInfoPage. 泵房控制器 is the only case that awaits: it saves
 * the device's sn under "Device_Code" in Preferences, then builds the page from the data tree
 * fetched for that sn. The other cases build their page at once, some with a view model as
 * BindingContext.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Pages.Device;
using AgriIotMaui.Pages.Device.DeviceInfo;
using AgriIotMaui.Pages.Home.Basic;
using AgriIotMaui.ViewModels;
using AgriIotMaui.Viewmodels.Device;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>The one place where a tapped device opens its page, by device type.</summary>
    public static class DevicePages
    {
        public static async Task<Page> For(BaseDevice device)
        {
            switch (device.collectionType)
            {
                case "控制测点": return new ControlSensorPointsPage { BindingContext = new DeviceInfoViewModel(device) };
                case "公共厕所": return new PublicToiletPage(new DeviceBaseModel { Id = device.id, Name = device.name, Status = device.online ? DevStatusEnum.Online : DevStatusEnum.Offline });
                case "单通道水肥机": return new SingleChannelSFJPage { BindingContext = new SingleChannelSFJViewModel(device) };
                case "泵房控制器": Preferences.Default.Set("Device_Code", device.sn); return new BengFangControlPage(await new Models.Service.Http.HttpService().GetDataTreeAsync(device.sn));
                case "农场传感测点": return new FarmSensorPointsPage();
                case "杀虫灯": return new KillLampInfoPage(device);
                case "滑阀": return new SlideValveInfoPage { BindingContext = device };
                case "虫情预测": return new PestPredictDevicePage(new DevicePageViewModel(device));
                default: return new DeviceInfoPage(device);
            }
        }
    }
}
