/*
 * Shows pest prediction rows for a device, fetched from the remote receiver endpoint and turned
 * into list items by the shared view model, plus a pop-up panel over a background layer. The
 * constructor binds the view model and starts the fetch, and the tap handlers open or close the
 * panel by setting both visibilities together.
 */
using AgriIotMaui.Model.Api;
using AgriIotMaui.Utils;
using static AgriIotMaui.Utils.ApiUtil;
using AgriIotMaui.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using Debug = System.Diagnostics.Debug;
using System.Net;

namespace AgriIotMaui.Pages.Device;
public partial class PestPredictDevicePage : ContentPage
{
    List<RfInfoForPestPredict> RfInfoForPestPredicts = new List<RfInfoForPestPredict>();
    int boxHeight;
    AlarmsInfoForPestPredict _AlarmsInfoForPestPredict;
    TapGestureRecognizer TapGestureRecognizerTap;
    int reportCount = 0;

    public PestPredictDevicePage(DevicePageViewModel devicePageViewModel)
    {
        InitializeComponent();
        BindingContext = devicePageViewModel;
        AddContentView();


        // The GET runs off the UI thread, so the page shows at once and fills its list when the
        // server answers; reportCount is still 0 here, so the path always ends in "/0".
        string url = ApiAddress.RemoteAddress + "/receiver/pestpredict/"+reportCount;
        Dispatcher.Dispatch(async () =>
        {
            // Task.Run keeps the blocking PostUtil.Get call off the UI thread, and the tuple
            // carries the status code, a state value and the body text.
            var (statusCode, state, responseText) = await Task.Run(() => PostUtil.Get(url, ""));
            if (statusCode == HttpStatusCode.OK)
            {
                // An OK reply with an empty body leaves the list as it is and shows no message.
                if (responseText != "")
                {
                    CvwPoints.ItemsSource = devicePageViewModel.PestRows(responseText);
                }
            }
            else
            {
                // Any status other than OK shows a toast instead of filling the list.
                ToastUtil.Message("服务器连接失败");
            }
        });
    }

    private void AddContentView()
    {

    }

    private void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        Navigation.PopAsync();
    }

    private void IbtnMore_Click(object sender, TappedEventArgs e)
    {
        // pop_view and bgStack always change together, so the background layer is visible exactly
        // while the panel is.
        if (pop_view.IsVisible)
        {
            pop_view.IsVisible = bgStack.IsVisible = false;
        }
        else
        {
            // The width is set again on each opening to leave a 40-unit margin; for example, a
            // 400-wide page gives a 360-wide panel.
            pop_view.WidthRequest = Width - 40;
            pop_view.IsVisible = bgStack.IsVisible = true;
        }
    }

    private void More_TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        pop_view.IsVisible = bgStack.IsVisible = true;
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        pop_view.IsVisible = bgStack.IsVisible = false;
    }

    /// <summary>
    /// Tapping the background closes the panel the same way Button_Clicked does.
    /// </summary>
    private void SlBackground_Tapped(object sender, TappedEventArgs e)
    {
        pop_view.IsVisible = bgStack.IsVisible = false;
    }
}
