// Stand-in for the backend server: the paths that ApiClient calls (gateways, devices, points, user), on the seed data.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class ApiClientEndpoints
    {
        static bool Under(JsonObject o, string groupPath)
            => string.IsNullOrEmpty(groupPath) || (o["GroupPath"]?.ToString() ?? "").StartsWith(groupPath);

        static bool Matches(JsonObject o, string keyword, params string[] keys)
            => string.IsNullOrEmpty(keyword) || keys.Any(k => (o[k]?.ToString() ?? "").Contains(keyword));

        static JsonArray Arr(IEnumerable<JsonObject> items) => new JsonArray(items.Select(i => (JsonNode)i.DeepClone()).ToArray());

        static IResult Page(IEnumerable<JsonObject> items, int pageIndex, int pageSize)
        {
            var list = items.ToList();
            if (pageIndex < 1 || pageSize < 1) return Results.BadRequest();
            var o = Store.Ok(Arr(list.Skip((pageIndex - 1) * pageSize).Take(pageSize)));
            o["Total"] = list.Count;
            return Results.Json(o);
        }

        static bool TryTime(string s, out DateTime t) => DateTime.TryParse(s, out t);

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;

            // ---- gateways ----
            app.MapPut("/api/v1/gateways/{id:int}/frepoints", (int id, JsonObject body) =>
            {
                lock (L)
                {
                    var gw = store.Find("gateways", id);
                    if (gw == null) return Results.NotFound();
                    var f = new JsonObject();
                    for (int i = 1; i <= 4; i++) f["frePoint" + i] = body?["frePoint" + i]?.GetValue<int>() ?? 0;
                    gw["FrePoints"] = f;
                    return Results.Json(Store.Ok(new JsonArray(f.DeepClone())));
                }
            });
            app.MapGet("/api/v1/gateways/{id:int}/net-card", (int id) =>
            {
                lock (L)
                {
                    var gw = store.Find("gateways", id);
                    return Results.Json(gw == null ? Store.Fail(1, "网关不存在") : Store.Ok(gw["NetCard"]?.ToString()));
                }
            });
            app.MapGet("/api/v1/gateways/devices/{id:int}/device-info", (int id) =>
            {
                lock (L)
                {
                    var d = store.Find("devices", id);
                    return Results.Json(d == null ? Store.Fail(1, "设备不存在") : Store.Ok(d.DeepClone()));
                }
            });
            app.MapGet("/api/v1/gateways/{id:int}/gateway-info", (int id) =>
            {
                lock (L)
                {
                    var gw = store.Find("gateways", id);
                    return Results.Json(gw == null ? Store.Fail(1, "网关不存在") : Store.Ok(gw.DeepClone()));
                }
            });
            app.MapGet("/api/mqtt/v1/mini-dtus/{id:int}/device-info", (int id) =>
            {
                lock (L)
                {
                    var d = store.Find("minidtus", id);
                    return Results.Json(d == null ? Store.Fail(1, "设备不存在") : Store.Ok(d.DeepClone()));
                }
            });
            app.MapGet("/api/mqtt/v1/image-devices/{id:int}/upload-image", (int id) =>
            {
                lock (L)
                {
                    if (store.Find("devices", id) == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    return Results.Json(Store.Ok(null, "已通知设备上传图片"));
                }
            });
            app.MapGet("/api/v1/other-gateways/page", (int pageIndex, int pageSize, string groupPath, string keyword) =>
            {
                lock (L) return Page(store.Items("gateways").Where(g => g["Other"]?.GetValue<bool>() == true && Under(g, groupPath) && Matches(g, keyword, "Name", "Code")), pageIndex, pageSize);
            });
            app.MapGet("/api/v1/gateways", (string keyword) =>
            {
                lock (L) return Results.Json(Store.Ok(Arr(store.Items("gateways").Where(g => g["Other"]?.GetValue<bool>() != true && Matches(g, keyword, "Name", "Code")))));
            });
            app.MapGet("/api/v1/gateways/page", (int pageIndex, int pageSize, string groupPath, string keyword) =>
            {
                lock (L) return Page(store.Items("gateways").Where(g => g["Other"]?.GetValue<bool>() != true && Under(g, groupPath) && Matches(g, keyword, "Name", "Code")), pageIndex, pageSize);
            });
            app.MapPut("/api/v1/gateways/{id:int}/restart", (int id) =>
            {
                lock (L)
                {
                    var gw = store.Find("gateways", id);
                    if (gw == null) return Results.Json(Store.Fail(1, "网关不存在"));
                    gw["RestartCount"] = (gw["RestartCount"]?.GetValue<int>() ?? 0) + 1;
                    return Results.Json(Store.Ok(null, "重启指令已下发"));
                }
            });

            // ---- devices ----
            app.MapPut("/api/v1/devices/{id:int}/location", (int id, JsonObject body) =>
            {
                lock (L)
                {
                    var d = store.Find("devices", id);
                    double lng = body?["Lng"]?.GetValue<double>() ?? 999, lat = body?["Lat"]?.GetValue<double>() ?? 999;
                    if (Math.Abs(lng) > 180 || Math.Abs(lat) > 90) return Results.BadRequest();
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    d["Lng"] = lng; d["Lat"] = lat; d["Address"] = body["Address"]?.ToString();
                    return Results.Json(Store.Ok());
                }
            });
            app.MapPost("/api/v1/devices/scan-create", (JsonObject body) =>
            {
                var name = body?["Name"]?.ToString();
                var code = body?["ComCode"]?.ToString();
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(code)) return Results.BadRequest();
                lock (L)
                {
                    if (store.Find("devices", code, "ComCode") != null) return Results.Json(Store.Fail(1, "设备已存在"));
                    var group = store.Find("groups", body["GroupPath"]?.ToString(), "Path");
                    if (group == null) return Results.Json(Store.Fail(1, "请选择组织"));
                    var d = new JsonObject
                    {
                        ["Id"] = store.NextId("devices"),
                        ["Name"] = name,
                        ["ComCode"] = code,
                        ["OrderNo"] = body["OrderNo"]?.ToString(),
                        ["TypeName"] = body["TypeName"]?.ToString(),
                        ["ProtocolName"] = body["ProtocolName"]?.ToString(),
                        ["GroupPath"] = group["Path"]?.ToString(),
                        ["GroupId"] = group["Id"]?.ToString(),
                        ["GatewayId"] = 0,
                        ["Online"] = false
                    };
                    store.Coll("devices").Add(d);
                    return Results.Json(Store.Ok(null, "添加成功"));
                }
            });
            app.MapDelete("/api/v1/devices/{id:int}", (int id) =>
            {
                lock (L)
                {
                    var d = store.Find("devices", id);
                    if (d == null) return Results.Json(Store.Fail(1, "设备不存在"));
                    store.Coll("devices").Remove(d);
                    return Results.Json(Store.Ok(null, "删除成功"));
                }
            });

            // ---- points ----
            JsonArray Identities(Func<JsonObject, bool> kind, string groupPath, int gatewaysId = 0)
                => new JsonArray(store.Items("points").Where(p => kind(p) && Under(p, groupPath) && (gatewaysId <= 0 || p["GatewayId"]?.GetValue<int>() == gatewaysId))
                    .Select(p => (JsonNode)new JsonObject { ["Id"] = p["Id"]?.GetValue<long>(), ["Name"] = p["Name"]?.ToString(), ["DeviceName"] = p["DeviceName"]?.ToString(), ["GroupPath"] = p["GroupPath"]?.ToString(), ["GatewayId"] = p["GatewayId"]?.GetValue<int>() }).ToArray());
            app.MapGet("/api/v1/points/control-identities", (string groupPath) => { lock (L) return Results.Json(Store.Ok(Identities(p => p["RwMode"]?.GetValue<int>() == 1, groupPath))); });
            app.MapGet("/api/v1/points/digital-identities", (string groupPath, int? gatewaysId) => { lock (L) return Results.Json(Store.Ok(Identities(p => p["PointType"]?.GetValue<int>() == 1, groupPath, gatewaysId ?? 0))); });
            app.MapGet("/api/v1/points/sensor-identities", (string groupPath) => { lock (L) return Results.Json(Store.Ok(Identities(p => p["RwMode"]?.GetValue<int>() == 0, groupPath))); });
            app.MapGet("/api/v1/points/{id:long}/value", (long id) =>
            {
                lock (L)
                {
                    var p = store.Find("points", id);
                    return Results.Json(p == null ? Store.Fail(1, "测点不存在") : Store.Ok(p["Value"]?.ToString()));
                }
            });
            app.MapPut("/api/v1/points/{id:long}/value", (long id, JsonObject body) =>
            {
                var value = body?["Value"]?.ToString();
                if (string.IsNullOrWhiteSpace(value)) return Results.BadRequest();
                lock (L)
                {
                    var p = store.Find("points", id);
                    if (p == null) return Results.Json(Store.Fail(1, "测点不存在"));
                    if (p["RwMode"]?.GetValue<int>() != 1) return Results.Json(Store.Fail(1, "该测点不可写"));
                    if (p["PointType"]?.GetValue<int>() == 2 && !store.Items("enumMembers").Any(m => m["PointId"]?.GetValue<long>() == id && m["Value"]?.ToString() == value))
                        return Results.Json(Store.Fail(1, "枚举值无效"));
                    var isNumber = double.TryParse(value, out var number);
                    if (p["PointType"]?.GetValue<int>() != 2 && !isNumber) return Results.Json(Store.Fail(1, "数值无效"));
                    if (p["PointType"]?.GetValue<int>() == 0 && (number < p["Min"].GetValue<double>() || number > p["Max"].GetValue<double>())) return Results.Json(Store.Fail(1, "数值超出范围"));
                    var now = Store.Now();
                    p["Value"] = value; p["Time"] = now;
                    store.Coll("pointHistory").Add(new JsonObject { ["PointId"] = id, ["Value"] = value, ["Time"] = now });
                    return Results.Json(Store.Ok(null, "设置成功"));
                }
            });
            app.MapGet("/api/v1/points/{id:long}/enum-members", (long id) =>
            {
                lock (L) return Results.Json(Store.Ok(Arr(store.Items("enumMembers").Where(m => m["PointId"]?.GetValue<long>() == id))));
            });
            IResult History(long id, string startTime, string endTime, bool named)
            {
                if (!TryTime(startTime, out var s) || !TryTime(endTime, out var e) || e < s) return Results.BadRequest();
                lock (L)
                {
                    var rows = store.Items("pointHistory").Where(h => h["PointId"]?.GetValue<long>() == id && TryTime(h["Time"]?.ToString(), out var t) && t >= s && t <= e)
                        .Select(h =>
                        {
                            var o = new JsonObject { ["Value"] = h["Value"]?.ToString(), ["Time"] = h["Time"]?.ToString() };
                            if (named) o["Name"] = store.Items("enumMembers").FirstOrDefault(m => m["PointId"]?.GetValue<long>() == id && m["Value"]?.ToString() == h["Value"]?.ToString())?["Name"]?.ToString();
                            return o;
                        }).ToList();
                    var r = Store.Ok(Arr(rows));
                    r["Total"] = rows.Count;
                    return Results.Json(r);
                }
            }
            app.MapGet("/api/v1/points/{id:long}/data", (long id, string startTime, string endTime) => History(id, startTime, endTime, false));
            app.MapGet("/api/v1/points/{id:long}/enum-data", (long id, string startTime, string endTime) => History(id, startTime, endTime, true));
            app.MapPost("/api/v1/points/sensor-data6", (JsonObject body) =>
            {
                var ids = (body?["Ids"] as JsonArray)?.Select(x => x.GetValue<long>()).ToList();
                if (ids == null || ids.Count == 0 || !TryTime(body["StartTime"]?.ToString(), out var s) || !TryTime(body["EndTime"]?.ToString(), out var e)) return Results.BadRequest();
                lock (L)
                {
                    var list = ids.Select(id => store.Find("points", id)).Where(p => p != null).Select(p => new JsonObject
                    {
                        ["Id"] = p["Id"]?.GetValue<long>(),
                        ["Name"] = p["Name"]?.ToString(),
                        ["Values"] = Arr(store.Items("pointHistory").Where(h => h["PointId"]?.GetValue<long>() == p["Id"]?.GetValue<long>() && TryTime(h["Time"]?.ToString(), out var t) && t >= s && t <= e)
                            .Select(h => new JsonObject { ["Value"] = h["Value"]?.ToString(), ["Time"] = h["Time"]?.ToString() }))
                    });
                    return Results.Json(Store.Ok(Arr(list)));
                }
            });
            app.MapGet("/api/v1/points", (string keyword) =>
            {
                lock (L) return Results.Json(Store.Ok(Arr(store.Items("points").Where(p => Matches(p, keyword, "Name", "DeviceName")))));
            });

            // ---- user ----
            app.MapGet("/api/v1/user/groups", (HttpContext ctx) =>
            {
                lock (L)
                {
                    var user = store.UserOf(ctx);
                    var root = store.Find("groups", user?["OrgId"]?.ToString());
                    var path = root?["Path"]?.ToString() ?? "/";
                    return Results.Json(Store.Ok(Arr(store.Items("groups").Where(g => (g["Path"]?.ToString() ?? "").StartsWith(path)))));
                }
            });
            app.MapGet("/api/v1/user", (HttpContext ctx) =>
            {
                lock (L)
                {
                    var u = store.UserOf(ctx);
                    return Results.Json(Store.Ok(new JsonObject { ["Id"] = u["Id"]?.GetValue<int>(), ["UserName"] = u["UserName"]?.ToString(), ["RealName"] = u["RealName"]?.ToString(), ["OrgId"] = u["OrgId"]?.ToString(), ["OrgName"] = u["OrgName"]?.ToString() }));
                }
            });
        }
    }
}
