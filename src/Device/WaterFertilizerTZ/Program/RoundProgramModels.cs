namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

/// <summary>A rotation program as the add form sends it (Dalrirel/AddRoundProgramCmd).</summary>
public class ProgramReqModel
{
    public string DeviceNo { get; set; }
    public DateTime? StartDate { get; set; }
    /// <summary>Seconds since midnight.</summary>
    public int StartTimeInt { get; set; }
    public int LoopNumber { get; set; }
    public int ScheduleStatus { get; set; }
    public string ConditionsType { get; set; }
    public int ConditionsValue { get; set; }
    public int IntervalMinute { get; set; }
    /// <summary>0 timed rotation, 1 head-to-tail rotation.</summary>
    public int DropType { get; set; }
    public int? MaxValveNumber { get; set; }
    public int NeedWaterPlanId { get; set; }
    public string NeedWaterPlanName { get; set; }
    public List<ProgramDPointReqModel> PointModels { get; set; }
    public string ProgramName { get; set; }
    public string WateringPlanName { get; set; }
}

public class ProgramDPointReqModel
{
    public string PointMark { get; set; }
}

/// <summary>A control point chosen for a machine's next rotation program.</summary>
public class RoundProgramDPointCustomModel
{
    public string PointMark { get; set; }
    public string Name { get; set; }
    public string EntryOpen { get; set; }
    public string EntryMaxv { get; set; }
}

public class RoundPointRequestModel
{
    public RoundPointRequestModel(string deviceNo)
    {
        DeviceNo = deviceNo;
    }

    public string DeviceNo { get; set; }
    public int GroupNo { get; set; }
    public string PointMark { get; set; }
}

/// <summary>Ties a recipe (配方) to a machine's program plan.</summary>
public class ConfigPlanRelationModel
{
    public string DeviceNo { get; set; }
    public string WritePlanParaId { get; set; }
    public string PlanName { get; set; }
}
