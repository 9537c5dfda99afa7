/*
 * Opens a detail page for the point tapped in the list, handing on the API helper from the
 * DeviceInfoViewModel binding context: DigitalWriteDataModel points open WorkOutput and other
 * points open WorkInput.
 */
using System.Diagnostics;
using AgriIotMaui.Data.Models;
using AgriIotMaui.Pages.BasePage;
using AgriIotMaui.Viewmodels.Device;


namespace AgriIotMaui.Pages.Device;

using Controls = Microsoft.Maui.Controls;

public partial class ControlSensorPointsPage
{

    #region constructor

    public ControlSensorPointsPage()
    {
        InitializeComponent();
    }

    #endregion


    #region method

    private void IbtnBack_Click(object? sender, EventArgs e)
    {
        this.Navigation.PopAsync(true);
    }

    private void Device_SelectionChanged(object? sender, Controls.SelectionChangedEventArgs e)
    {
        try
        {
            IPointDataModel? selectedPoint = e.CurrentSelection
                   .FirstOrDefault() as IPointDataModel;

            // Empty selections and device rows open nothing, but finally still clears the
            // selection so the same row can be tapped again.
            if (selectedPoint != null && selectedPoint is DeviceDataModel == false)
            {
                // Without a DeviceInfoViewModel there is no API helper to pass on, so nothing
                // opens.
                if (BindingContext is not DeviceInfoViewModel mDataSource) { return; }

                if (selectedPoint is DigitalWriteDataModel writePoint)
                {
                    Navigation.PushAsync(new WorkOutput(mDataSource.ALMEVOApiHelper, writePoint), true);
                }
                else
                {
                    Navigation.PushAsync(new WorkInput(mDataSource.ALMEVOApiHelper, selectedPoint), true);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged and the page stays open.
            Debug.WriteLine($"Device_SelectionChanged: {ex.Message}");
        }
        finally
        {
            (sender as Controls.CollectionView)!.SelectedItem = null;
        }
    }

    #endregion

}
