using AgriIotMaui.Models.ProgramControlModels;
using AgriIotMaui.ViewModels;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>A rotation program with its points and groups, as the server gives one program.</summary>
public class WaterFertilizerProgramInfo : SfjProgramModel
{
    public string DevType { get; set; }
    /// <summary>The machine's name; empty when the machine is gone.</summary>
    public string DeviceName { get; set; }
    public List<ProgramDPointReqModel> PointMarks { get; set; } = new();
    public List<PointOperationStatus> RoundPoints { get; set; } = new();
    public List<BackwardEquipmentAction> Groups { get; set; } = new();
}

/// <summary>A control point of a rotation program and the valve device behind it.</summary>
public class PointOperationStatus
{
    public string PointMark { get; set; }
    public string DeviceName { get; set; }
    public string PointName { get; set; }
    public string tXDI { get; set; }
    public string EventName { get; set; }
    public string DeviceSn { get; set; }
    public string ExecuteVol { get; set; }
    public string Volume { get; set; }
}

/// <summary>A group (分组) of a rotation program: how long it opens, at what pressure, and its device's backward valves.</summary>
public class BackwardEquipmentAction
{
    public string GroupName { get; set; }
    public int TimeGroupSecond { get; set; }
    public string AddMpa { get; set; }
    public string tXDI { get; set; }
    public string EquipmentSn { get; set; }
    public string EventName { get; set; }
    public string Volume { get; set; }
    public string BackwardValve { get; set; }
    public string FertBackwardValve { get; set; }
    public string StrTimeGroupSecond => $"{TimeGroupSecond}秒";
    public string StrTimeAddMpa => AddMpa;
}

/// <summary>The machine that runs a program, with the device menu its row opens.</summary>
public class DeviceProgramControl
{
    public bool is_equipment_exist { get; set; }
    public MenuListViewItem MenuItem { get; set; }
    public string DevName { get; set; }
    public string SerialNumber { get; set; }
    public string DevType { get; set; }
    public WaterFertilizerProgramInfo Program { get; set; }
}

public enum WaterFertilizerDeviceType
{
    SFJ = 0
}

/// <summary>The rotation program editor that the details page opens.</summary>
public class ModifyRoundsIrrigationPage : ProgramRoundInfoEditPage
{
    public ModifyRoundsIrrigationPage(DeviceProgramControl control) : base(control)
    {
    }
}
