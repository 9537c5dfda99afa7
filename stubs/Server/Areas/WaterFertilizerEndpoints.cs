// Stand-in for the backend server: the water-fertilizer device list per land, its valve switches, a machine's
// state, settings and commands, and its pump-room points (the paths DeviceStaticConfig's services call).
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class WaterFertilizerEndpoints
    {
        static JsonArray One(JsonObject o) => new JsonArray(o);

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;
            JsonObject Machine(string code) => store.Find("wfDevices", code, "ComCode");
            IResult OfMachine(string code, Func<JsonObject, JsonNode> read)
            {
                lock (L)
                {
                    var d = Machine(code);
                    return Results.Json(d == null ? Store.Fail(1, "设备不存在") : Store.Ok(read(d)));
                }
            }

            app.MapGet("/api/wf/menus", () => { lock (L) return Results.Json(Store.Ok(Store.Copy(store.Coll("wfMenus")))); });
            app.MapGet("/api/wf/lands", () => { lock (L) return Results.Json(Store.Ok(Store.Copy(store.Coll("wfLands")))); });
            app.MapGet("/api/wf/lands/{id:int}/devices", (int id) =>
            {
                lock (L) return Results.Json(Store.Ok(new JsonArray(store.Items("wfDevices").Where(d => d["LandId"]?.GetValue<int>() == id).Select(d => d.DeepClone()).ToArray())));
            });
            app.MapPost("/api/wf/devices/{id:int}/switch", (int id, JsonObject body) =>
            {
                var point = body?["Point"]?.ToString() ?? "";
                lock (L)
                {
                    var d = store.Find("wfDevices", id);
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    if (!point.StartsWith("BooleanValue") || !d.ContainsKey(point)) return Results.Json(Store.Fail(1, "该设备没有这个阀门"));
                    if (d["Online"]?.GetValue<bool>() != true) return Results.Json(Store.Fail(1, "设备离线，操作失败"));
                    d[point] = body["On"]?.GetValue<bool>() == true;
                    d["UpdateTime"] = Store.Now();
                    return Results.Json(Store.Ok(null, "操作成功"));
                }
            });

            app.MapGet("/api/wf/machines/{code}/online", (string code) => OfMachine(code, d => One(new JsonObject { ["IsOnline"] = d["Online"]?.GetValue<bool>() })));
            app.MapGet("/api/wf/machines/{code}/controller-status", (string code) => OfMachine(code, d => One(new JsonObject { ["Remark"] = d["Remark"]?.ToString(), ["Description"] = d["Description"]?.ToString() })));
            app.MapGet("/api/wf/machines/{code}/running-state", (string code) => OfMachine(code, d => One(new JsonObject
            {
                ["CurrFlow"] = d["CurrFlow"]?.ToString(), ["SumFlow"] = d["SumFlow"]?.ToString(), ["IsRunning"] = d["IsRunning"]?.GetValue<bool>() == true
            })));
            app.MapGet("/api/wf/machines/{code}/iot-params", (string code) => OfMachine(code, d => new JsonArray(
                (d["Params"] as JsonObject ?? new JsonObject()).Select(p => (JsonNode)new JsonObject { ["ParamCode"] = p.Key, ["ParamValue"] = p.Value?.ToString() }).ToArray())));
            app.MapGet("/api/wf/machines/{code}/env", (string code) => OfMachine(code, d => One((JsonObject)Store.Copy(d["Env"]) ?? new JsonObject())));
            app.MapGet("/api/wf/machines/{code}/settings", (string code) => OfMachine(code, d => One(new JsonObject { ["ADMode"] = d["ADMode"]?.GetValue<bool>() == true, ["ValveGroup0"] = d["ValveGroup0"]?.ToString() })));
            app.MapGet("/api/wf/machines/{code}/irrigation", (string code) => OfMachine(code, d => new JsonObject
            {
                ["Valve"] = new JsonObject { ["Label"] = new JsonArray(new JsonObject { ["label"] = d["IsRunning"]?.GetValue<bool>() == true ? "[正在浇灌]" : "[空闲]" }).ToJsonString() }
            }));
            app.MapPost("/api/wf/machines/{code}/read", (string code) => OfMachine(code, d => { d["LastDate"] = Store.Now(); return null; }));

            // Commands: 0001 start, 0002 stop, 0003 manual mode, 0004 auto mode. An offline machine gets none.
            app.MapPost("/api/wf/machines/{code}/commands", (string code, JsonObject body) =>
            {
                var cmd = body?["CmdId"]?.ToString();
                lock (L)
                {
                    var d = Machine(code);
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    if (d["Online"]?.GetValue<bool>() != true) return Results.Json(Store.Fail(1, "设备离线，指令下发失败"));
                    switch (cmd)
                    {
                        case "0001": d["IsRunning"] = true; break;
                        case "0002": d["IsRunning"] = false; break;
                        case "0003": d["ADMode"] = true; break;
                        case "0004": d["ADMode"] = false; break;
                        default: return Results.Json(Store.Fail(1, "未知指令"));
                    }
                    store.Coll("wfCommands").Add(new JsonObject { ["DevCode"] = code, ["CmdId"] = cmd, ["Time"] = Store.Now() });
                    return Results.Json(Store.Ok(null, "指令已下发"));
                }
            });

            app.MapGet("/api/wf/machines/{code}/pump-points", (string code) =>
            {
                lock (L) return Results.Json(Store.Ok(new JsonArray(store.Items("wfPumpPoints").Where(p => p["DevCode"]?.ToString() == code).Select(p => p.DeepClone()).ToArray())));
            });
            app.MapPut("/api/wf/pump-points/{id:long}", (long id, JsonObject body) =>
            {
                var value = body?["Value"]?.ToString();
                lock (L)
                {
                    var p = store.Find("wfPumpPoints", id);
                    if (p == null) return Results.Json(Store.Fail(1, "点位不存在"));
                    if (p["RwMode"]?.GetValue<int>() != 1) return Results.Json(Store.Fail(1, "该点位不可写"));
                    if (!double.TryParse(value, out _)) return Results.Json(Store.Fail(1, "数值无效"));
                    p["Value"] = value;
                    p["Time"] = Store.Now();
                    return Results.Json(Store.Ok(null, "设置成功"));
                }
            });
        }
    }
}
