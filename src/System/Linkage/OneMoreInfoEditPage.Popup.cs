using AgriIotMaui.Entity;
using AgriIotMaui.Service;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System.Linkage;

public partial class OneMoreInfoEditPage
{
    /// <summary>触发设备: shows the point popup (选择设备) with the points the page offers.</summary>
    private void DevicePoint_Tapped(object sender, TappedEventArgs e)
    {
        more_point_listview.ItemsSource = EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem;
        pop_enable = true;
        bgStack.IsVisible = groupView.IsVisible = groupStack.IsVisible = true;
        lbl_poptitle.IsVisible = more_point_listview.IsVisible = stack_btn.IsVisible = true;
    }

    /// <summary>删除程序: after confirming, the server deletes the program and the page goes back.</summary>
    private async void Remove_Tapped(object sender, TappedEventArgs e)
    {
        if (!await DisplayAlert("删除程序", "确定删除吗？", "删除", "取消")) return;
        var result = await Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.linkageDelete, JsonConvert.SerializeObject(new { sItem.Sid }));
        UiUtils.ShowToast(result.Msg);
        if (result.Status == "1") await Shell.Current.GoToAsync("..");
    }
}
