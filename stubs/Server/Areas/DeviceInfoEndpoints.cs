// Stand-in for the backend server: the slide valve's record of a written point value, and the pest forecast's reports
// and alarms, on the seed data.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class DeviceInfoEndpoints
    {
        static string S(JsonNode n) => n?.ToString();

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;

            // {IsPoint, PropertyId, PropertyProperty, ControlStatus}: the point keeps the written value's record.
            app.MapPost("/api/v1/points/point-or-property", (JsonObject body) =>
            {
                if (body?["IsPoint"]?.GetValue<bool>() != true) return Results.Json(Store.Fail(1, "属性不存在"));
                lock (L)
                {
                    var p = store.Find("points", S(body["PropertyId"]));
                    if (p == null) return Results.Json(Store.Fail(1, "测点不存在"));
                    p["Property"] = S(body["PropertyProperty"]);
                    p["ControlStatus"] = S(body["ControlStatus"]);
                    return Results.Json(Store.Ok());
                }
            });

            // The pest reports after the first {count}, and the alarms, of every pest forecast device.
            app.MapGet("/receiver/pestpredict/{count:int}", (int count) =>
            {
                lock (L) return Results.Json(new JsonObject
                {
                    ["Reports"] = new JsonArray(store.Items("pestReports").Skip(count).Select(r => r.DeepClone()).ToArray()),
                    ["Alarms"] = new JsonArray(store.Items("pestAlarms").Select(a => a.DeepClone()).ToArray())
                });
            });
        }
    }
}
