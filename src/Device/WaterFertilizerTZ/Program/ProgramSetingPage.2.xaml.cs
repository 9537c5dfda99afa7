using AgriIotMaui.Common;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Services;
using Microsoft.Maui.Controls;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramSetingPage : ContentPage, IDataUpdatable
{
    /// <summary>Asks which water-fertilizer machine, then opens its program list.</summary>
    public static async Task OpenForMachineAsync(Page from)
    {
        var machines = await new ProgramApi(DeviceType.SFJ.ToString()).GetMachinesAsync();
        var names = machines.Select(m => m.Name).ToArray();
        var index = Array.IndexOf(names, await from.DisplayActionSheet("选择水肥机", "取消", null, names));
        if (index >= 0) await from.Navigation.PushAsync(new ProgramSetingPage(machines[index].Code, DeviceType.SFJ.ToString()));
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
        if (program.ProgramType == (int)WaterFertilizerIns.ProgramType.TurnIrrigationWaterProgram) return;
        await Navigation.PushAsync(new ProgramCommonInfoPage(_deviceId, program));
    }
}
