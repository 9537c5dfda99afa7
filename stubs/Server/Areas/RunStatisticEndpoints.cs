// Stand-in for the backend server: the water-fertilizer machine's run statistics, filtered by type and date range.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class RunStatisticEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            // form {statType, startDate, endDate (yyyy-MM-dd, inclusive)} -> {success, data:[{stat_type, stat_date, total_dosage}]}
            app.MapPost("/api/waterFertilizer/runStatistic", async (HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                string start = f["startDate"], end = f["endDate"];
                lock (store.Lock)
                {
                    var rows = store.Items("wfRunStatistics")
                        .Where(r => r["stat_type"]?.ToString() == f["statType"]
                            && string.CompareOrdinal(r["stat_date"]?.ToString(), start) >= 0
                            && string.CompareOrdinal(r["stat_date"]?.ToString(), end) <= 0)
                        .OrderBy(r => r["stat_date"]?.ToString())
                        .Select(r => r.DeepClone()).ToArray();
                    return Results.Json(new JsonObject { ["success"] = true, ["data"] = new JsonArray(rows) });
                }
            });
        }
    }
}
