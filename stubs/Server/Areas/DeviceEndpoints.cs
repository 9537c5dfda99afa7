// Stand-in for the backend server: the device pages' paths (a device's data tree, commands to the pump room and the
// kill lamp, a farm's sensor points and their batch on/off) and the realtime hub that pushes a device's status to the app.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

namespace AgriIotServer.Areas
{
    /// <summary>The app's realtime hub: devices' statuses go out as "NormalClientReceive".</summary>
    public class DeviceHub : Hub { }

    public static class DeviceEndpoints
    {
        static string S(JsonNode n) => n?.ToString();

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;
            app.MapHub<DeviceHub>("/hubs/device");
            var hub = app.Services.GetRequiredService<IHubContext<DeviceHub>>();

            app.MapGet("/api/device/tree/{code}", (string code) =>
            {
                lock (L)
                {
                    var d = store.Items("devices").FirstOrDefault(x => S(x["ComCode"]) == code);
                    if (d == null) return Results.NotFound();
                    return Results.Json(new JsonObject { ["Name"] = S(d["Name"]), ["Code"] = code, ["Props"] = Store.Copy(d["Props"]) ?? new JsonArray() });
                }
            });

            // A pump room command {commandType, content: "{PropName, PropValue}"}: the register's motor starts or stops,
            // the readings follow, and the new status is pushed.
            app.MapPost("/api/device/command", async (JsonObject body) =>
            {
                JsonNode content;
                try { content = JsonNode.Parse(S(body?["content"]) ?? ""); } catch (System.Text.Json.JsonException) { return Results.BadRequest(); }
                if (S(body["commandType"]) == "KillLampControl") return KillLamp(content);
                var prop = S(content?["PropName"]);
                JsonObject message;
                lock (L)
                {
                    var d = S(body["commandType"]) == "BengFangControl" ? store.Items("devices").FirstOrDefault(x => (x["Props"] as JsonArray)?.Any(p => S(p["Attributes"]?["RegisterCode"]) == prop) == true) : null;
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    var attrs = (d["Props"] as JsonArray).First(p => S(p["Attributes"]?["RegisterCode"]) == prop)["Attributes"];
                    if (attrs["Motor"] == null) return Results.Json(Store.Fail(1, "该寄存器不可控制"));
                    var status = d["Status"].AsObject();
                    var running = status["Litemlist"].AsArray();
                    if (content["PropValue"]?.GetValue<bool>() == true) running[int.Parse(S(attrs["Motor"])) - 1] = S(attrs["Run"]) == "true";
                    var rated = d["RatedPower"].AsArray();
                    double p1 = running[0].GetValue<bool>() ? rated[0].GetValue<double>() : 0, p2 = running[1].GetValue<bool>() ? rated[1].GetValue<double>() : 0;
                    status["Elec_J1_h0019"] = p1;
                    status["Elec_J2_h0019"] = p2;
                    status["Elec_TotalPower_h0019"] = p1 + p2;
                    status["MJYL"] = p1 + p2 > 0 ? d["OutletPressure"].GetValue<double>() : 0;
                    message = new JsonObject { ["ObjectId"] = S(d["ComCode"]), ["Content"] = status.DeepClone() };
                }
                await hub.Clients.All.SendAsync("NormalClientReceive", message);
                return Results.Json(Store.Ok());
            });

            // A kill lamp command {DeviceCode, Command 开启/关闭/停止, StartTime, StopTime "HH:mm"}: the lamp's state point
            // takes the command and the device keeps the time window.
            IResult KillLamp(JsonNode content)
            {
                var command = S(content?["Command"]);
                if (command is not ("开启" or "关闭" or "停止")) return Results.Json(Store.Fail(1, "命令无效"));
                var window = new[] { S(content["StartTime"]), S(content["StopTime"]) };
                if (window.Any(t => !TimeOnly.TryParseExact(t ?? "", "HH:mm", out _))) return Results.Json(Store.Fail(1, "时间无效"));
                lock (L)
                {
                    var d = store.Items("devices").FirstOrDefault(x => S(x["ComCode"]) == S(content["DeviceCode"]) && S(x["collectionType"]) == "杀虫灯");
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    var props = d["Props"].AsArray();
                    props[0]["Attributes"]["Value"] = window[0];
                    props[1]["Attributes"]["Value"] = window[1];
                    var state = store.Items("points").First(p => p["DeviceId"]?.GetValue<int>() == d["Id"].GetValue<int>() && S(p["Name"]) == "灯状态");
                    state["Value"] = command;
                    state["Time"] = Store.Now();
                    return Results.Json(Store.Ok());
                }
            }

            JsonObject Farm(string code) => store.Find("groups", code);
            IEnumerable<JsonObject> FarmPoints(JsonObject farm) => store.Items("devices")
                .Where(d => S(d["collectionType"]) == "农场传感测点" && (S(d["GroupPath"]) ?? "").StartsWith(S(farm["Path"])));

            app.MapGet("/api/farms/{code}/sensorpoints", (string code) =>
            {
                lock (L)
                {
                    var farm = Farm(code);
                    if (farm == null) return Results.NotFound();
                    return Results.Json(new JsonArray(FarmPoints(farm).Select(d => (JsonNode)new JsonObject
                    {
                        ["Code"] = S(d["ComCode"]),
                        ["Name"] = S(d["Name"]),
                        ["IsOnline"] = d["Online"]?.GetValue<bool>() == true ? "01" : "00",
                        ["PointName"] = S(d["PointName"]),
                        ["Value"] = S(d["Value"]),
                        ["SwitchOn"] = d["SwitchOn"]?.GetValue<bool>() == true,
                        ["UpdateTime"] = S(d["Time"])
                    }).ToArray()));
                }
            });

            // Batch on ("01") / off ("00") of a farm's sensor points by device code: {Code: 200} when every code is the farm's.
            app.MapPost("/api/farms/{code}/sensorpoints/ack", (string code, JsonObject body) =>
            {
                var onOff = S(body?["onOff"]);
                var codes = (body?["codes"] as JsonArray)?.Select(S).ToList();
                if ((onOff != "01" && onOff != "00") || codes == null || codes.Count == 0) return Results.Json(new JsonObject { ["Code"] = 400, ["Msg"] = "参数无效" });
                lock (L)
                {
                    var farm = Farm(code);
                    var points = farm == null ? new List<JsonObject>() : FarmPoints(farm).Where(d => codes.Contains(S(d["ComCode"]))).ToList();
                    if (points.Count != codes.Count) return Results.Json(new JsonObject { ["Code"] = 404, ["Msg"] = "测点不存在" });
                    foreach (var d in points) { d["SwitchOn"] = onOff == "01"; d["Time"] = Store.Now(); }
                    return Results.Json(new JsonObject { ["Code"] = 200, ["Msg"] = "控制成功" });
                }
            });
        }
    }
}
