// Stand-in for the backend server: the alarm history query (IotAngelClient), filtered and paged on the seed alarms.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class AlarmEndpoints
    {
        static JsonObject Reply(int code, string msg, JsonNode data = null) => new JsonObject { ["Code"] = code, ["Msg"] = msg, ["Data"] = data };

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/v1/alarms/history/page", (JsonObject q) =>
            {
                int pageIndex = q?["PageIndex"]?.GetValue<int>() ?? 0, pageSize = q?["PageSize"]?.GetValue<int>() ?? 0;
                if (pageIndex < 1 || pageSize < 1) return Results.Json(Reply(1, "分页参数错误"));
                DateTime? start = DateTime.TryParse(q["StartDate"]?.ToString(), out var s) ? s : null;
                DateTime? end = DateTime.TryParse(q["EndDate"]?.ToString(), out var e) ? e : null;
                if (start > end) return Results.Json(Reply(1, "开始时间晚于结束时间"));
                long dept = q["DeptId"]?.GetValue<long>() ?? 0;
                int category = q["AlarmCategory"]?.GetValue<int>() ?? 0, level = q["AlarmLevel"]?.GetValue<int>() ?? 0;
                string text = q["SearchText"]?.ToString();
                string sorter = q["Sorter"]?.ToString() ?? "createTime";
                lock (store.Lock)
                {
                    var found = store.Items("alarms").Where(a =>
                    {
                        DateTime.TryParse(a["createTime"]?.ToString(), out var t);
                        return (dept == 0 || (a["deptPath"]?.ToString() ?? "").Contains($"/{dept}/"))
                            && (category == 0 || a["alarmCategory"]?.GetValue<int>() == category)
                            && (level == 0 || a["alarmLevel"]?.GetValue<int>() == level)
                            && (start == null || t >= start) && (end == null || t <= end)
                            && (string.IsNullOrEmpty(text) || new[] { "devName", "source", "content", "alarmCategoryName" }.Any(k => (a[k]?.ToString() ?? "").Contains(text)));
                    });
                    var sorted = (q["Ascending"]?.GetValue<bool>() == true ? found.OrderBy(a => a[sorter]?.ToString()) : found.OrderByDescending(a => a[sorter]?.ToString())).ToList();
                    var list = new JsonArray(sorted.Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(a => (JsonNode)a.DeepClone()).ToArray());
                    return Results.Json(Reply(0, "", new JsonObject { ["list"] = list, ["total"] = sorted.Count }));
                }
            });
        }
    }
}
