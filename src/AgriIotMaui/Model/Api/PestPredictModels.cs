namespace AgriIotMaui.Model.Api
{
    /// <summary>A pest forecast report of a device: the pest, how many were caught and when.</summary>
    public class RfInfoForPestPredict
    {
        public int DeviceId { get; set; }
        public string PestName { get; set; }
        public int Count { get; set; }
        public string Time { get; set; }
    }

    /// <summary>A pest forecast alarm of a device: what it says and when it was raised.</summary>
    public class AlarmsInfoForPestPredict
    {
        public int DeviceId { get; set; }
        public string Content { get; set; }
        public string Time { get; set; }
    }

    /// <summary>The reply of "/receiver/pestpredict/{count}": the reports after the first count, and the alarms.</summary>
    public class PestPredictReply
    {
        public List<RfInfoForPestPredict> Reports { get; set; } = new();
        public List<AlarmsInfoForPestPredict> Alarms { get; set; } = new();
    }
}
