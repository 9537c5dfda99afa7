// Stand-in for the backend server: the timing programs (/api/ProgTiming) that the timing pages list, add, read, change and delete.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class TimingEndpoints
    {
        const string Coll = "progTimings";

        static JsonObject Answer(int code, string message, JsonNode data = null)
            => new JsonObject { ["code"] = code, ["message"] = message, ["data"] = data };

        /// <summary>The stored points for the chosen point ids, named from the server's points.</summary>
        static JsonArray Points(Store store, IEnumerable<JsonNode> chosen, string idKey)
            => new JsonArray(chosen.OfType<JsonObject>().Select(c => store.Find("points", c[idKey]?.ToString())).Where(p => p != null)
                .Select(p => (JsonNode)new JsonObject { ["pointId"] = p["Id"]?.GetValue<long>(), ["devName"] = p["DeviceName"]?.ToString(), ["devCpName"] = p["Name"]?.ToString() }).ToArray());

        static JsonArray Spans(JsonNode spans)
            => new JsonArray((spans as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(s => (JsonNode)new JsonObject { ["startTime"] = s["startTime"]?.ToString(), ["duration"] = s["duration"]?.ToString() }).ToArray());

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;
            app.MapGet("/api/ProgTiming", () => { lock (L) return Results.Json(Answer(0, "", new JsonArray(store.Items(Coll).Select(p => p.DeepClone()).ToArray()))); });
            app.MapGet("/api/ProgTiming/{id:long}", (long id) =>
            {
                lock (L)
                {
                    var p = store.Find(Coll, id, "id");
                    return p == null ? Results.NotFound(Answer(1, "定时程序不存在")) : Results.Json(Answer(0, "", p.DeepClone()));
                }
            });
            app.MapPost("/api/ProgTiming", (JsonObject body) =>
            {
                var name = body?["programName"]?.ToString();
                if (string.IsNullOrWhiteSpace(name)) return Results.BadRequest(Answer(1, "请填写程序名称"));
                lock (L)
                {
                    var group = store.Find("groups", body["groupNo"]?.ToString());
                    if (group == null) return Results.BadRequest(Answer(1, "请选择组织"));
                    var id = store.NextId(Coll, "id");
                    store.Coll(Coll).Add(new JsonObject
                    {
                        ["id"] = id,
                        ["name"] = name,
                        ["groupId"] = long.Parse(group["Id"].ToString()),
                        ["groupName"] = group["Name"]?.ToString(),
                        ["startDate"] = body["startTime"]?.ToString(),
                        ["endDate"] = body["endTime"]?.ToString(),
                        ["mode"] = body["interval"]?.GetValue<int>() ?? 0,
                        ["modeUnit"] = "day",
                        ["mainNo"] = body["mainNo"]?.ToString(),
                        ["spans"] = Spans(body["spans"]),
                        ["points"] = Points(store, body["equipmentInfoItems"] as JsonArray ?? new JsonArray(), "id")
                    });
                    return Results.Json(Answer(0, "添加成功", id));
                }
            });
            app.MapPut("/api/ProgTiming/{id:long}", (long id, JsonObject body) =>
            {
                var name = body?["name"]?.ToString();
                if (string.IsNullOrWhiteSpace(name)) return Results.BadRequest(Answer(1, "请输入名称"));
                lock (L)
                {
                    var p = store.Find(Coll, id, "id");
                    if (p == null) return Results.NotFound(Answer(1, "定时程序不存在"));
                    var group = store.Find("groups", body["groupId"]?.ToString());
                    if (group == null) return Results.BadRequest(Answer(1, "请选择组织"));
                    p["name"] = name;
                    p["groupId"] = long.Parse(group["Id"].ToString());
                    p["groupName"] = group["Name"]?.ToString();
                    p["brand"] = body["brand"]?.ToString();
                    p["model"] = body["model"]?.ToString();
                    p["startDate"] = body["startDate"]?.ToString();
                    p["endDate"] = body["endDate"]?.ToString();
                    p["mode"] = body["mode"]?.GetValue<int>() ?? 0;
                    p["modeUnit"] = body["modeUnit"]?.ToString();
                    p["spans"] = Spans(body["span"]);
                    p["points"] = Points(store, body["points"] as JsonArray ?? new JsonArray(), "pointId");
                    return Results.Json(Answer(0, "保存成功", id));
                }
            });
            app.MapDelete("/api/ProgTiming/{id:long}", (long id) =>
            {
                lock (L)
                {
                    var p = store.Find(Coll, id, "id");
                    if (p == null) return Results.NotFound(Answer(1, "定时程序不存在"));
                    store.Coll(Coll).Remove(p);
                    return Results.Json(Answer(0, "删除成功", id));
                }
            });
        }
    }
}
