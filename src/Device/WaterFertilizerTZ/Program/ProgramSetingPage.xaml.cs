/*
 * Lists a device's stored programs, split by a segmented control into program kinds, and opens
 * pages to add or open them. Each time the page appears, LoadPageData shows the busy indicator,
 * DataLoader fetches the full list into _programList, and Handle_ValueChanged filters it into the
 * list view by the selected segment. GlobalConfig.WaterFertilizerTZProgramType decides what each
 * segment means and which add page opens; values other than FARM and PEAK load nothing. UpdateData
 * reloads the same way when a program-list update arrives for this device.
 */
using AgriIotMaui.Common;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Services;
using AgriIotMaui.Views;
using Plugin.Maui.SegmentedControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Core;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProgramSetingPage : ContentPage, IDataUpdatable
{
    private string _deviceId;
    private readonly string _programType;
    /// <summary>
    /// Always SFJ here: the database query and the add pages use this value, not the deviceType
    /// passed to the constructor.
    /// </summary>
    private readonly DeviceType? _deviceType = DeviceType.SFJ;
    private readonly ProgramApi _programApi;
    /// <summary>
    /// Holds every loaded program of all kinds; the list view only ever gets filtered copies of it.
    /// </summary>
    private List<SfjProgramModel> _programList = new List<SfjProgramModel>();

    public ProgramSetingPage(string deviceId, string deviceType)
    {
        InitializeComponent();
        ((ProgramDataTemplateSelector)Resources["programDataTemplateSelector"]).CommonLinkDataTemplate = new DataTemplate(CreateProgramItemView);
        Header.SetHeaderInfo(this, $"程序设置");

        _deviceId = deviceId;
        // A null or blank deviceType falls back to "SFJ", which then picks the API that ProgramApi
        // talks to.
        _programType = string.IsNullOrWhiteSpace(deviceType) ? DeviceType.SFJ.ToString() : deviceType;
        _programApi = new ProgramApi(_programType);

        SetSegmentedControlForeground();
    }

    private void SetSegmentedControlForeground()
    {
        // Draws each segment option as a Label centred both ways.
        SegmentedControl.ForegroundGenerator = (control, option) =>
        {
            return new Label { Text = option.Text, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
        };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Fire-and-forget, since OnAppearing cannot await; DataLoader catches its own exceptions,
        // so none go unobserved here.
        var _ = LoadPageData();
    }

    private async Task LoadPageData()
    {
        indicator.IsVisible = true;
        indicator.IsRunning = true;

        var programType = (WaterFertilizerIns.TZProgramType)GlobalConfig.WaterFertilizerTZProgramType;
        switch (programType)
        {
            case WaterFertilizerIns.TZProgramType.FARM:
                await DataLoader();
                break;
            case WaterFertilizerIns.TZProgramType.PEAK:
                await DataLoader();
                break;
            default:
                break;
        }

        // Reached even when loading fails, because DataLoader logs errors instead of throwing, so
        // the indicator never stays on.
        indicator.IsVisible = false;
        indicator.IsRunning = false;
    }

    private async Task DataLoader()
    {
        try
        {
            // A null result becomes an empty list, so later filtering and Count need no null
            // checks.
            _programList = await _programApi.GetSfjProgramListFromDb(_deviceId, _deviceType) ?? [];
            lvw_program.ItemsSource = _programList;
            // The list shows only the kind of the selected segment, as a tap on it does.
            Handle_ValueChanged(SegmentedControl, null);
        }
        catch (Exception ex)
        {
            LogHelper.WriteExceptionLog(ex);
        }
    }

    public async Task UpdateData(string deviceId, DeviceType deviceType, DeviceStatus deviceStatus, string updateType)
    {
        // Updates for other devices are ignored.
        if (!string.Equals(deviceId, _deviceId))
        {
            return;
        }

        if (updateType == DeviceDataUpdateType.DEVICE_PROGRAM_LIST)
        {
            await DataLoader();
        }
    }

    private async void LvwProgram_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is SfjProgramModel program)
        {
            // Clearing the selection before navigating lets the same item be picked again on
            // return.
            lvw_program.SelectedItem = null;
            await OpenProgramAsync(program);
            return;
        }
        lvw_program.SelectedItem = null;
    }

    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    private void AddSFJProgram_Tapped(object sender, TappedEventArgs e)
    {
        var programType = (WaterFertilizerIns.TZProgramType)GlobalConfig.WaterFertilizerTZProgramType;
        switch (programType)
        {
            case WaterFertilizerIns.TZProgramType.FARM:
                if (SegmentedControl.SelectedIndex == 0)
                {
                    // _programList.Count counts programs of every kind, not only those shown in
                    // the current segment.
                    Navigation.PushAsync(new AddProgramPageTz(_deviceId, _deviceType ?? DeviceType.SFJ, string.Empty, _programList.Count, true));
                }
                else
                {
                    Navigation.PushAsync(new AddTurnIrrigationWaterProgramPageTz(_deviceId, _deviceType ?? DeviceType.SFJ, string.Empty, _programList.Count, true));
                }
                break;
            case WaterFertilizerIns.TZProgramType.PEAK:
                // PEAK opens the common add page whichever segment is selected.
                Navigation.PushAsync(new AddProgramPageTz(_deviceId, _deviceType ?? DeviceType.SFJ, string.Empty, _programList.Count, true));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Also called from DataLoader with a null e; e is never read, and only SelectedIndex matters.
    /// </summary>
    private void Handle_ValueChanged(object? sender, Plugin.Maui.SegmentedControl.ValueChangedEventArgs e)
    {
        lvw_program.IsEnabled = true;
        var programType = (WaterFertilizerIns.TZProgramType)GlobalConfig.WaterFertilizerTZProgramType;

        switch (programType)
        {
            case WaterFertilizerIns.TZProgramType.FARM:
                if (SegmentedControl.SelectedIndex == 0)
                {

                    var programs = _programList.Where(x => x.ProgramType == (int)WaterFertilizerIns.ProgramType.CommonProgram).ToList() ?? [];
                    lvw_program.ItemsSource = programs;
                }
                else
                {
                    var programs = _programList.Where(x => x.ProgramType == (int)WaterFertilizerIns.ProgramType.TurnIrrigationWaterProgram).ToList() ?? [];
                    lvw_program.ItemsSource = programs;
                }
                break;
            case WaterFertilizerIns.TZProgramType.PEAK:
                if (SegmentedControl.SelectedIndex == 0)
                {
                    var programs = _programList.Where(x => x.ProgramType == (int)WaterFertilizerIns.ProgramType.CommonProgram).ToList() ?? [];
                    lvw_program.ItemsSource = programs;
                }
                else
                {
                    // Under PEAK the second segment shows ProgramType.Ing instead of the
                    // turn-irrigation kind used under FARM.
                    var programs = _programList.Where(x => x.ProgramType == (int)WaterFertilizerIns.ProgramType.Ing).ToList() ?? [];
                    lvw_program.ItemsSource = programs;
                }
                break;
            default:
                break;
        }
    }
}
