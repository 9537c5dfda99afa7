// Stand-in for the backend server: the cloud rotation programs (云端轮灌), their irrigation groups and valves, and the run state.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class RotateEndpoints
    {
        static int Int(JsonNode n) => int.TryParse(n?.ToString(), out var v) ? v : 0;

        /// <summary>The first run at or after now: start date+time, then every Interval minutes, CycleCount runs in all.</summary>
        static string NextTime(JsonObject p)
        {
            if (!DateTime.TryParse($"{p["StartDate"]} {p["StartTime"]}", out var start)) return "";
            int interval = Int(p["Interval"]), cycles = Int(p["CycleCount"]);
            var now = DateTime.Now;
            long k = start >= now ? 0 : interval > 0 ? (long)Math.Ceiling((now - start).TotalMinutes / interval) : cycles;
            return k < cycles ? start.AddMinutes(k * interval).ToString("yyyy-MM-dd HH:mm:ss") : "";
        }

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;
            List<JsonObject> Groups(JsonObject p) => (p["GroupIds"] as JsonArray ?? new JsonArray()).Select(id => store.Find("rotateGroups", id)).Where(g => g != null).ToList();
            JsonObject Expand(JsonObject p)
            {
                var o = p.DeepClone().AsObject();
                o["Groups"] = new JsonArray(Groups(p).Select(g => g.DeepClone()).ToArray());
                o["NextTime"] = NextTime(p);
                return o;
            }
            void SetValves(IEnumerable<JsonObject> groups, int status, int max = int.MaxValue)
            {
                foreach (var v in groups.SelectMany(g => (g["Valves"] as JsonArray).OfType<JsonObject>()).Take(max)) { v["Status"] = status; v["UpdateTime"] = Store.Now(); }
            }

            app.MapGet("/api/v1/rotate-programs", () => { lock (L) return Results.Json(Store.Ok(new JsonArray(store.Items("rotatePrograms").Select(p => (JsonNode)Expand(p)).ToArray()))); });
            app.MapGet("/api/v1/rotate-programs/{id:int}", (int id) =>
            {
                lock (L)
                {
                    var p = store.Find("rotatePrograms", id);
                    return Results.Json(p == null ? Store.Fail(1, "程序不存在") : Store.Ok(Expand(p)));
                }
            });
            app.MapGet("/api/v1/rotate-groups", () => { lock (L) return Results.Json(Store.Ok(Store.Copy(store.Coll("rotateGroups")))); });
            app.MapPut("/api/v1/rotate-programs/{id:int}", (int id, JsonObject body) =>
            {
                var name = body?["Name"]?.ToString();
                var ids = (body?["Groups"] as JsonArray ?? new JsonArray()).Select(g => Int(g?["Id"])).ToList();
                if (string.IsNullOrWhiteSpace(name)) return Results.Json(Store.Fail(1, "请输入程序的名称"));
                if (Int(body["MaxV"]) <= 0 || Int(body["CycleCount"]) <= 0 || Int(body["Interval"]) < 0) return Results.Json(Store.Fail(1, "参数无效"));
                if (!DateTime.TryParse(body["StartDate"]?.ToString(), out var date) || !TimeSpan.TryParse(body["StartTime"]?.ToString(), out var time)) return Results.Json(Store.Fail(1, "开始时间无效"));
                lock (L)
                {
                    var p = store.Find("rotatePrograms", id);
                    if (p == null) return Results.Json(Store.Fail(1, "程序不存在"));
                    if (ids.Count == 0 || ids.Any(g => store.Find("rotateGroups", g) == null)) return Results.Json(Store.Fail(1, "请添加灌溉组"));
                    p["Name"] = name; p["StartDate"] = date.ToString("yyyy-MM-dd"); p["StartTime"] = time.ToString(@"hh\:mm");
                    p["MaxV"] = Int(body["MaxV"]); p["CycleCount"] = Int(body["CycleCount"]); p["Interval"] = Int(body["Interval"]);
                    p["LinkPump"] = body["LinkPump"]?.GetValue<bool>() == true;
                    p["PumpPointId"] = p["LinkPump"].GetValue<bool>() ? body["PumpPointId"]?.GetValue<long>() ?? 0 : 0;
                    p["PumpName"] = p["LinkPump"].GetValue<bool>() ? body["PumpName"]?.ToString() : "";
                    p["GroupIds"] = new JsonArray(ids.Select(g => (JsonNode)g).ToArray());
                    return Results.Json(Store.Ok(null, "保存成功"));
                }
            });
            app.MapDelete("/api/v1/rotate-programs/{id:int}", (int id) =>
            {
                lock (L)
                {
                    var p = store.Find("rotatePrograms", id);
                    if (p == null) return Results.Json(Store.Fail(1, "程序不存在"));
                    store.Coll("rotatePrograms").Remove(p);
                    return Results.Json(Store.Ok(null, "删除成功"));
                }
            });
            // start: run from the current round and group (the first when reset), opening at most MaxV valves of that group;
            // stop: close the program's valves; reset: stop and go back to round 0.
            app.MapPut("/api/v1/rotate-programs/{id:int}/{action}", (int id, string action) =>
            {
                lock (L)
                {
                    var p = store.Find("rotatePrograms", id);
                    if (p == null) return Results.Json(Store.Fail(1, "程序不存在"));
                    var groups = Groups(p);
                    bool running = p["Running"]?.GetValue<bool>() == true;
                    switch (action)
                    {
                        case "start":
                            if (running) return Results.Json(Store.Fail(1, "程序已在运行"));
                            if (groups.Count == 0) return Results.Json(Store.Fail(1, "该程序没有灌溉组"));
                            if (Int(p["CurrentCycle"]) == 0) { p["CurrentCycle"] = 1; p["CurrentGroup"] = 1; }
                            p["Running"] = true;
                            SetValves(groups.Skip(Int(p["CurrentGroup"]) - 1).Take(1), 1, Int(p["MaxV"]));
                            return Results.Json(Store.Ok(null, "已启动"));
                        case "stop":
                            if (!running) return Results.Json(Store.Fail(1, "程序未运行"));
                            p["Running"] = false;
                            SetValves(groups, 0);
                            return Results.Json(Store.Ok(null, "已停止"));
                        case "reset":
                            p["Running"] = false; p["CurrentCycle"] = 0; p["CurrentGroup"] = 0;
                            SetValves(groups, 0);
                            return Results.Json(Store.Ok(null, "已重置"));
                    }
                    return Results.NotFound();
                }
            });
        }
    }
}
