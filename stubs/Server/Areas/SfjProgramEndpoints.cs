// Stand-in for the backend server: water-fertilizer machines' irrigation programs, recipes and the message-queue
// commands ("Dalrirel/...") that add rotation programs and their control points, the users' rights, and the valve
// commands of a rotation program's details page.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class SfjProgramEndpoints
    {
        static JsonObject Reply(int code, string message, JsonNode data = null) => new() { ["StatusCode"] = code, ["Message"] = message, ["Data"] = data };

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;
            app.MapGet("/api/sfj/programs", (string deviceId) =>
            {
                lock (L) return Results.Json(new JsonArray(store.Items("sfjPrograms").Where(p => p["DeviceId"]?.ToString() == deviceId).Select(p => p.DeepClone()).ToArray()));
            });
            // One program with its control points (from the machine's pool) and its machine's name.
            app.MapGet("/api/sfj/programs/{id:int}", (int id) =>
            {
                lock (L)
                {
                    var p = store.Find("sfjPrograms", id);
                    if (p == null) return Results.NotFound("程序不存在");
                    var copy = (JsonObject)p.DeepClone();
                    var deviceNo = p["DeviceId"]?.ToString();
                    copy["DevType"] = "SFJ";
                    copy["DeviceName"] = store.Find("wfDevices", deviceNo, "ComCode")?["Name"]?.ToString();
                    var pool = store.Items("sfjCtrlpointPool").Where(c => c["DeviceNo"]?.ToString() == deviceNo).ToList();
                    copy["RoundPoints"] = new JsonArray((p["PointMarks"] as JsonArray ?? new JsonArray()).Select(m => pool.FirstOrDefault(c => c["PointMark"]?.ToString() == m?["PointMark"]?.ToString()))
                        .Where(c => c != null).Select(c => { var row = (JsonObject)c.DeepClone(); row["PointName"] = c["Name"]?.ToString(); row["tXDI"] = c["PointMark"]?.ToString(); return (JsonNode)row; }).ToArray());
                    return Results.Json(copy);
                }
            });
            // The signed-in user's rights and device menus.
            app.MapGet("/api/sfj/rights", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx)?["UserName"]?.ToString();
                lock (L)
                {
                    var rights = store.Find("sfjUserRights", user, "UserName");
                    return Results.Json(new JsonObject { ["Permissions"] = rights?["Permissions"]?.DeepClone() ?? new JsonArray(), ["Menus"] = rights?["Menus"]?.DeepClone() ?? new JsonArray() });
                }
            });
            app.MapGet("/api/sfj/deviceconfigs", () => { lock (L) return Results.Json(store.Coll("sfjDeviceConfigs").DeepClone()); });
            // Device commands, run in order on the valves' state; one result (Key ok, Value message) per command.
            app.MapPost("/api/sfj/commands", (JsonArray commands) =>
            {
                lock (L)
                {
                    var results = new JsonArray();
                    foreach (var c in commands.OfType<JsonObject>())
                    {
                        var (sn, address, value) = (c["SerialNumber"]?.ToString(), c["PointAddress"]?.ToString(), c["Value"]?.ToString());
                        if (store.Find("sfjDeviceConfigs", sn, "SerialNumber") == null)
                        {
                            results.Add(new JsonObject { ["Key"] = false, ["Value"] = $"{address} 设备{sn}不存在" });
                            continue;
                        }
                        var state = store.Items("sfjValveState").FirstOrDefault(v => v["SerialNumber"]?.ToString() == sn && v["PointAddress"]?.ToString() == address);
                        if (state == null) store.Coll("sfjValveState").Add(state = new JsonObject { ["SerialNumber"] = sn, ["PointAddress"] = address });
                        state["Value"] = value;
                        state["CurrentTime"] = c["CurrentTime"]?.ToString();
                        state["Volume"] = c["Volume"]?.DeepClone();
                        results.Add(new JsonObject { ["Key"] = true, ["Value"] = c["CommandType"]?.ToString() == "cmd_24" ? $"{address} 遥控{value} 成功" : $"{address} 写入{value} 成功" });
                    }
                    return Results.Json(results);
                }
            });
            app.MapPost("/api/sfj/programs", (JsonObject body) =>
            {
                if (string.IsNullOrWhiteSpace(body?["Name"]?.ToString())) return Results.BadRequest("请输入程序的名称!");
                lock (L)
                {
                    if (store.Items("sfjPrograms").Any(p => p["DeviceId"]?.ToString() == body["DeviceId"]?.ToString() && p["Name"]?.ToString() == body["Name"]?.ToString()))
                        return Results.BadRequest("程序名称已存在");
                    body["Id"] = store.NextId("sfjPrograms");
                    body["Running"] = false;
                    body["ExecCount"] = 0;
                    store.Coll("sfjPrograms").Add(body);
                    return Results.Json(body.DeepClone());
                }
            });
            app.MapPut("/api/sfj/programs/{id:int}", (int id, JsonObject body) =>
            {
                if (string.IsNullOrWhiteSpace(body?["Name"]?.ToString())) return Results.BadRequest("请输入程序的名称!");
                lock (L)
                {
                    var old = store.Find("sfjPrograms", id);
                    if (old == null) return Results.NotFound("程序不存在");
                    body["Id"] = id;
                    body["Running"] = old["Running"]?.DeepClone();
                    body["ExecCount"] = old["ExecCount"]?.DeepClone();
                    var list = store.Coll("sfjPrograms");
                    list[list.IndexOf(old)] = body;
                    return Results.Json(body.DeepClone());
                }
            });
            app.MapDelete("/api/sfj/programs/{id:int}", (int id) =>
            {
                lock (L)
                {
                    var old = store.Find("sfjPrograms", id);
                    if (old == null) return Results.NotFound();
                    store.Coll("sfjPrograms").Remove(old);
                    return Results.Ok();
                }
            });
            app.MapPost("/api/sfj/programs/{id:int}/status", (int id, JsonObject body) =>
            {
                lock (L)
                {
                    var p = store.Find("sfjPrograms", id);
                    if (p == null) return Results.NotFound();
                    var running = body?["Running"]?.GetValue<bool>() == true;
                    if (running && p["Running"]?.GetValue<bool>() != true) p["ExecCount"] = (p["ExecCount"]?.GetValue<int>() ?? 0) + 1;
                    p["Running"] = running;
                    return Results.Ok();
                }
            });
            app.MapGet("/api/sfj/recipes", (string deviceId) =>
            {
                lock (L) return Results.Json(new JsonArray(store.Items("sfjRecipes").Where(r => r["DeviceId"]?.ToString() == deviceId).Select(r => (JsonNode)new JsonObject { ["Name"] = r["Name"]?.ToString() }).ToArray()));
            });

            // The message-queue commands.
            app.MapPost("/api/msmq/Dalrirel/{command}", (string command, JsonObject body) =>
            {
                var deviceNo = body?["DeviceNo"]?.ToString();
                lock (L)
                {
                    switch (command)
                    {
                        case "GetCtrlpointPoolCmd":
                            return Results.Json(Reply(200, "", new JsonArray(store.Items("sfjCtrlpointPool").Where(p => p["DeviceNo"]?.ToString() == deviceNo)
                                .Select(p => (JsonNode)new JsonObject { ["PointMark"] = p["PointMark"]?.ToString(), ["Name"] = p["Name"]?.ToString() }).ToArray())));
                        case "AddRoundProgramCtrlpointCmd":
                            var mark = body?["PointMark"]?.ToString();
                            var pooled = store.Items("sfjCtrlpointPool").FirstOrDefault(p => p["DeviceNo"]?.ToString() == deviceNo && p["PointMark"]?.ToString() == mark);
                            if (pooled == null) return Results.Json(Reply(400, "控制点不存在"));
                            if (!store.Items("sfjRoundCtrlpoints").Any(p => p["DeviceNo"]?.ToString() == deviceNo && p["PointMark"]?.ToString() == mark))
                                store.Coll("sfjRoundCtrlpoints").Add(new JsonObject { ["DeviceNo"] = deviceNo, ["PointMark"] = mark, ["Name"] = pooled["Name"]?.ToString(), ["EntryOpen"] = "20", ["EntryMaxv"] = "1" });
                            return Results.Json(Reply(200, "添加成功"));
                        case "GetRoundProgramCtrlpointCmd":
                            return Results.Json(Reply(200, "", new JsonArray(store.Items("sfjRoundCtrlpoints").Where(p => p["DeviceNo"]?.ToString() == deviceNo).Select(p => p.DeepClone()).ToArray())));
                        case "GetWaterPlanCmd":
                            return Results.Json(Reply(200, "", new JsonArray(store.Items("sfjRecipes").Where(r => r["DeviceId"]?.ToString() == deviceNo).Select(r => (JsonNode)r["Name"]?.ToString()).ToArray())));
                        case "AddOne2WaterFertilizerConfigPlanRelationCmd":
                            store.Coll("sfjPlanRelations").Add(body.DeepClone());
                            return Results.Json(Reply(200, "配方已关联"));
                        case "AddRoundProgramCmd":
                            var name = body?["ProgramName"]?.ToString();
                            if (string.IsNullOrWhiteSpace(name)) return Results.Json(Reply(400, "请输入程序的名称!"));
                            var points = body["PointModels"] as JsonArray ?? new JsonArray();
                            if (points.Count == 0) return Results.Json(Reply(400, "请添加控制点"));
                            var seconds = body["StartTimeInt"]?.GetValue<int>() ?? 0;
                            store.Coll("sfjPrograms").Add(new JsonObject
                            {
                                ["Id"] = store.NextId("sfjPrograms"),
                                ["DeviceId"] = deviceNo,
                                ["Name"] = name,
                                ["ProgramType"] = 0,
                                ["TriggerMode"] = 0,
                                ["Running"] = false,
                                ["ExecCount"] = 0,
                                ["StartDate"] = DateTime.TryParse(body["StartDate"]?.ToString(), out var d) ? d.ToString("yyyy-MM-dd") : "",
                                ["StrStartTime"] = TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm"),
                                ["CycleCount"] = body["LoopNumber"]?.ToString(),
                                ["CycleInterval"] = body["IntervalMinute"]?.ToString(),
                                ["MaxV"] = body["MaxValveNumber"]?.ToString() ?? "",
                                ["StartValue"] = body["IntervalMinute"]?.ToString(),
                                ["Recipe"] = body["WateringPlanName"]?.ToString(),
                                ["PointMarks"] = points.DeepClone()
                            });
                            store.Coll("sfjRoundCtrlpoints").Where(p => p["DeviceNo"]?.ToString() == deviceNo).ToList().ForEach(p => store.Coll("sfjRoundCtrlpoints").Remove(p));
                            return Results.Json(Reply(200, "保存成功"));
                        default:
                            return Results.Json(Reply(404, "未知指令"));
                    }
                }
            });
        }
    }
}
