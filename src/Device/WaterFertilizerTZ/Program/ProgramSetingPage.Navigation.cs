using AgriIotMaui.Common;
using AgriIotMaui.Model.MonitorData;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Services;
using Microsoft.Maui.Controls;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramSetingPage : ContentPage, IDataUpdatable, IQueryAttributable
{
    /// <summary>Opened by the route a machine's operation page names, for that machine.</summary>
    public ProgramSetingPage() : this(null, null)
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue(nameof(DataMonitorDevices), out var device) && device is DataMonitorDevices machine)
            _deviceId = machine.DevCode;
    }

    /// <summary>A row's status tap starts a stopped program and stops a running one.</summary>
    private async void CheckBoxView_Tapped(object sender, TappedEventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is not SfjProgramModel program) return;
        if (!await _programApi.SetRunningAsync(program.Id, !program.Running))
        {
            await DisplayAlert("提示", "指令发送失败", "确定");
            return;
        }
        await DataLoader();
    }

    /// <summary>Opens a program's page: a common program's form, or a rotation program's details.</summary>
    private async Task OpenProgramAsync(SfjProgramModel program)
    {
        if (program.ProgramType == (int)WaterFertilizerIns.ProgramType.TurnIrrigationWaterProgram)
        {
            await Navigation.PushAsync(new ProgramRoundInfoPage { BindingContext = program });
            return;
        }
        await Navigation.PushAsync(new ProgramCommonInfoPage(_deviceId, program));
    }
}
