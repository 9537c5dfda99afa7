using AgriIotMaui.Api.Models;
using AgriIotMaui.DataLogic;
using AgriIotMaui.Utils;
using AgriIotMaui.Views;
using CommunityToolkit.Maui.Views;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// 扫一扫: reads a device's code with the camera (App.ScanCodeAsync), goes back and shows the code in
    /// BottomAddScanPopup, where the user picks the organisation and registers the device.
    /// A code is either the device's communication code or a JSON object of the popup's fields.
    /// </summary>
    public class MainScanerPage : ContentPage
    {
        bool scanned;
        BottomAddScanPopup popup;

        public MainScanerPage()
        {
            Title = "扫一扫";
            Content = new Label { Text = "请将设备二维码放入框内", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }

        // After the navigation, not on appearing: the page is on the stack only then, and the scan pops it.
        protected override async void OnNavigatedTo(NavigatedToEventArgs args)
        {
            base.OnNavigatedTo(args);
            if (scanned) return;
            scanned = true;
            var code = App.ScanCodeAsync == null ? null : await App.ScanCodeAsync();
            var stack = Navigation.NavigationStack;
            if (stack.LastOrDefault() != this) return;
            var below = stack.Count > 1 ? stack[stack.Count - 2] : null;
            try
            {
                await Navigation.PopAsync();
            }
            catch (ArgumentException)
            {
                // The user already left the scanner (the stack changed while the camera was open).
                return;
            }
            if (string.IsNullOrWhiteSpace(code) || below == null) return;
            var model = code.TrimStart().StartsWith("{") ? JsonUtil.Current.DeserializeObject<IotDeviceScanModel>(code) : new IotDeviceScanModel { ComCode = code.Trim() };
            popup = new BottomAddScanPopup(model, Register, ChooseGroup);
            below.ShowPopup(popup);
        }

        async void ChooseGroup(object sender)
        {
            var res = await App.ApiClient.GetUserDeviceGroupAsync();
            if (res.Status != 0 || res.Result == null)
            {
                ToastUtil.Current.Error(string.IsNullOrEmpty(res.Msg) ? "组织加载失败" : res.Msg);
                return;
            }
            var name = await Shell.Current.DisplayActionSheet("选择组织", "取消", null, res.Result.Select(g => g.Name).ToArray());
            var group = res.Result.FirstOrDefault(g => g.Name == name);
            if (group != null) popup.UpdatePopUpGroup(new DevGroup { Path = group.Path, Name = group.Name });
        }

        async void Register(object sender, object item)
        {
            var model = (IotDeviceScanModel)item;
            var res = await App.ApiClient.PostScanDeviceAsync(new IotDeviceScanInput
            {
                Name = model.Name,
                ComCode = model.ComCode,
                OrderNo = model.OrderNo,
                GroupPath = model.GroupPath,
                TypeName = model.TypeName,
                ProtocolName = model.ProtocolName
            });
            if (res.Status == 0) ToastUtil.Message(string.IsNullOrEmpty(res.Msg) ? "添加成功" : res.Msg);
            else ToastUtil.Current.Error(res.Msg);
        }
    }
}
