using AgriIotMaui.Model.Menus;

namespace AgriIotMaui.Pages.Device;

/// <summary>The operation page's manual/auto switch: on is manual mode; turning it sends the mode command.</summary>
public partial class DeviceControlPage
{
    bool _modeBusy;

    /// <summary>Shows what the server holds once the page has loaded: menu buttons, info card, mode.</summary>
    void ShowDevice()
    {
        LoadMenuButtons(_deviceMode == true);
        InitBottomSection();
        _modeBusy = true;
        DevIsAuto.IsToggled = _deviceMode == true;
        _modeBusy = false;
    }

    async void DevIsAuto_Toggled(object sender, ToggledEventArgs e)
    {
        if (_modeBusy) return;
        _modeBusy = true;
        await RelayCommand(new MenuDeviceChildrenNewProject { ActionAlias = "DevMode", ButtonName = "手自动" });
        _modeBusy = false;
    }
}
