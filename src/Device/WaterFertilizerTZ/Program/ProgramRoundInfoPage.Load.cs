using AgriIotMaui.DataLogic;
using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;
using AgriIotMaui.Services;
using AgriIotMaui.ViewModels;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>The user's rights and device menus, as the server gives them.</summary>
public class SfjRights
{
    public List<string> Permissions { get; set; } = new();
    public List<string> Menus { get; set; } = new();
}

/// <summary>
/// A rotation program's details: the opener sets the program as BindingContext; each time the page shows, it loads the
/// program with its points and groups, the user's rights and the devices' configuration from the server.
/// </summary>
public partial class ProgramRoundInfoPage
{
    readonly ProgramApi _api = new ProgramApi(DeviceType.SFJ.ToString());

    /// <summary>The program's start (开始日期 and 开启时间) that the valve commands carry.</summary>
    DateTime StartTime => DateTime.TryParse($"{dpStartDate.Text} {start_label.Text}", out var time) ? time : DateTime.Today;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is not WaterFerilizerProgramModel shown) return;
        try
        {
            var rights = await _api.GetAsync<SfjRights>("api/sfj/rights");
            UserPermission.Permissions = rights.Permissions;
            CustomMenuViewModel.UserMenus = rights.Menus;
            DevicesConfig.DeviceConfigInfos = await _api.GetAsync<List<DeviceConfigInfo>>("api/sfj/deviceconfigs");
            var program = await _api.GetAsync<WaterFertilizerProgramInfo>($"api/sfj/programs/{shown.Id}");
            BindingContext = program;
            entry_peifang.Text = program.Recipe;
            lvwPoint.ItemsSource = program.RoundPoints;
            var machine = new DeviceProgramControl
            {
                is_equipment_exist = !string.IsNullOrEmpty(program.DeviceName),
                MenuItem = CustomMenuViewModel.AllItems.First(m => m.Name == "手动开阀"),
                DevName = program.DeviceName,
                SerialNumber = program.DeviceId,
                DevType = program.DevType,
                Program = program
            };
            lvwDevices.ItemsSource = new List<object> { machine }.Concat(program.Groups).ToList();
        }
        catch (HttpRequestException)
        {
            await DisplayAlert("提示", "获取程序失败", "确定");
        }
    }

    static Label Cell(string path, TextAlignment alignment = TextAlignment.Start)
    {
        var label = new Label { FontSize = 13, TextColor = Colors.Black, LineBreakMode = LineBreakMode.TailTruncation, HorizontalTextAlignment = alignment, VerticalTextAlignment = TextAlignment.Center };
        label.SetBinding(Label.TextProperty, path);
        return label;
    }

    static Grid Row(params View[] cells)
    {
        var grid = new Grid { Padding = new Thickness(10, 0), HeightRequest = 50, BackgroundColor = Colors.White };
        for (var i = 0; i < cells.Length; i++)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.Add(cells[i], i, 0);
        }
        return grid;
    }

    /// <summary>A point row: 设备, 控制点, 测点.</summary>
    object CreatePointItemView() => Row(Cell(nameof(PointOperationStatus.DeviceName)), Cell(nameof(PointOperationStatus.PointName)), Cell(nameof(PointOperationStatus.tXDI), TextAlignment.Center));

    /// <summary>A group row (分组名称, 开启时长, 压力), or the machine's row, which shows its name.</summary>
    object CreateDeviceItemView()
    {
        var name = new Grid { Children = { Cell(nameof(BackwardEquipmentAction.GroupName)), Cell(nameof(DeviceProgramControl.DevName)) } };
        return Row(name, Cell(nameof(BackwardEquipmentAction.StrTimeGroupSecond)), Cell(nameof(BackwardEquipmentAction.StrTimeAddMpa), TextAlignment.Center));
    }
}
