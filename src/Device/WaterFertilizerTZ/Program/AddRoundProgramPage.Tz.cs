namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class AddRoundProgramPage
{
    /// <summary>"HH:mm" as seconds since midnight.</summary>
    private static double ConvertToSeconds(string time)
        => TimeSpan.TryParseExact(time?.Trim(), @"h\:mm", null, out var t) ? t.TotalSeconds : 0;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        timer.Start();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        timer.Stop();
    }
}

/// <summary>The add form the program list opens for a rotation program, signed in as the current user.</summary>
public class AddTurnIrrigationWaterProgramPageTz : AddRoundProgramPage
{
    public AddTurnIrrigationWaterProgramPageTz(string deviceId, DeviceType deviceType, string programId, int count, bool isAdd)
        : base(deviceId, MauiProgram.userInfos.orgId, MauiProgram.userInfos.userId, MauiProgram.userInfos.token, 1)
    {
    }
}
