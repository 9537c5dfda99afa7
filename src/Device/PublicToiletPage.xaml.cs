/*
 * Shows one device's point data. The constructor titles the page with the device name, binds a
 * view model built from the device id and hides the loading indicator. The back button pops the
 * page only once, and tapping a point's grid opens that point's history page.
 */
using AgriIotMaui.DataLogic;
using AgriIotMaui.Pages.Home.Basic;
using AgriIotMaui.ViewModel;

namespace AgriIotMaui.Pages.Device;

public partial class PublicToiletPage : ContentPage
{
	/// <summary>
	/// Set on the first back press, so later presses return early instead of popping the page
	/// again.
	/// </summary>
	private bool m_disposed = false;

    private readonly int m_deviceId;
    private readonly string m_deviceName;


    public PublicToiletPage(DeviceBaseModel model)
	{
        InitializeComponent();
        m_deviceName = model.Name;
        lblTitle.Text = m_deviceName;
        m_deviceId = model.Id;
        BindingContext = new PublicToileViewModel(m_deviceId);
        indicator.IsRunning = false;
        indicator.IsVisible = false;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    private void IbtnBack_Click(object sender, EventArgs e)
    {
        lock (this)
        {
            if (m_disposed)
            {
                return;
            }
            Navigation.PopAsync();
            m_disposed = true;
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // 強制轉型
        if (sender is not Grid controlHost)
        {
            return;
        }
        // A tapped grid whose binding context is not a point model is ignored.
        if (controlHost.BindingContext is not PointDataModel model)
        {
            return;
        }
        Navigation.PushAsync(new HistoricalDataPage(model.Id, model.Name, model.Unit));
    }
}
