using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;

/// <summary>One command to a device's point: cmd_23 writes a value, cmd_24 sets a remote-control mode.</summary>
public class CommandParameter
{
    public string SerialNumber { get; set; }
    public string CommandType { get; set; }
    public string PointAddress { get; set; }
    public string Value { get; set; }
    public string CurrentTime { get; set; }
    public double Volume { get; set; }
}

/// <summary>A device's backward valves: "prefix,mode" of the host's and of the fertiliser's.</summary>
public class DeviceConfigInfo
{
    public string SerialNumber { get; set; }
    public string HostsBackwardValve { get; set; }
    public string FertBackwardValve { get; set; }
}

/// <summary>The devices' configuration, as the server gives it.</summary>
public static class DevicesConfig
{
    public static List<DeviceConfigInfo> DeviceConfigInfos { get; set; } = new();
}

public static class CommandCommonModel
{
    /// <summary>Sends the commands to the server, which runs them on the devices; one result (ok, message) per command.</summary>
    public static List<KeyValuePair<bool, string>> BatchCommand(List<CommandParameter> commands)
    {
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
            var request = new HttpRequestMessage(HttpMethod.Post, "api/sfj/commands")
            {
                Content = new StringContent(JsonConvert.SerializeObject(commands), global::System.Text.Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos.token);
            using var response = client.Send(request);
            using var reader = new StreamReader(response.Content.ReadAsStream());
            var text = reader.ReadToEnd();
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<List<KeyValuePair<bool, string>>>(text) : commands.Select(c => new KeyValuePair<bool, string>(false, $"{c.PointAddress} 指令发送失败")).ToList();
        }
        catch (HttpRequestException)
        {
            return commands.Select(c => new KeyValuePair<bool, string>(false, $"{c.PointAddress} 指令发送失败")).ToList();
        }
    }
}
