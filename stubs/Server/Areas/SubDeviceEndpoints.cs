// Stand-in for the backend server: a gateway's sub-devices (device-group web API, form posts), on the seed data.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class SubDeviceEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            // {success, data:{rows:{subDevices:[...]}}}; data is null when the gateway has none.
            app.MapPost("/api/deviceGroup/gateSubDevicesList", async (HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                lock (store.Lock)
                {
                    var list = store.Items("subDevices").Where(d => d["gatewayId"]?.ToString() == f["gatewayId"]).ToList();
                    var data = list.Count == 0 ? null : new JsonObject
                    {
                        ["rows"] = new JsonObject { ["subDevices"] = new JsonArray(list.Select(d => d.DeepClone()).ToArray()) }
                    };
                    return Results.Json(new JsonObject { ["success"] = true, ["data"] = data });
                }
            });
            // isAdd "0" adds the device (its MAC once per gateway), "1" deletes it by MAC.
            app.MapPost("/api/deviceGroup/gateSubDevices", async (HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                lock (store.Lock)
                {
                    var all = store.Coll("subDevices");
                    var found = store.Items("subDevices").FirstOrDefault(d =>
                        d["gatewayId"]?.ToString() == f["gatewayId"] && d["mac"]?.ToString() == f["deviceMac"]);
                    bool ok;
                    if (f["isAdd"] == "1") ok = found != null && all.Remove(found);
                    else if (f["isAdd"] == "0" && found == null && !string.IsNullOrEmpty(f["deviceMac"]))
                    {
                        all.Add(new JsonObject
                        {
                            ["gatewayId"] = f["gatewayId"].ToString(), ["name"] = f["deviceName"].ToString(),
                            ["mac"] = f["deviceMac"].ToString(), ["protocol"] = f["protocol"].ToString(),
                            ["type"] = f["deviceType"].ToString(), ["templetType"] = f["templetType"].ToString(),
                            ["status"] = int.TryParse(f["state"], out var s) ? s : 0
                        });
                        ok = true;
                    }
                    else ok = false;
                    return Results.Json(new JsonObject { ["success"] = ok });
                }
            });
        }
    }
}
