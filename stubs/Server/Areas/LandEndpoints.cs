// Stand-in for the backend server: the land pages' paths (organisations, lands, a land's measuring points).
// Every answer is {success, message, result}.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class LandEndpoints
    {
        static JsonObject Answer(bool success, string message, JsonNode result = null)
            => new JsonObject { ["success"] = success, ["message"] = message, ["result"] = result };

        /// <summary>The land's fields as the pages name them, and the add form's names for them.</summary>
        static readonly (string Field, string Form)[] Fields =
        {
            ("Name", "landname"), ("SoilType", "soiltype"), ("Crop", "cropname"), ("Variety", "cropvar"), ("WaterType", "watertype"),
            ("LowHumi", "treenum"), ("HighHumi", "wiltingratio"), ("Area", "area"), ("Liabler", "username"), ("LastYield", "yield"),
            ("OrderNo", "orderindex"), ("LandType", null), ("LandColor", "LandColor"), ("UserId", "userid"), ("PartBe", "partbe"), ("PartName", "partname")
        };

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;

            JsonObject Group(JsonObject g, string userId, string userName) => new JsonObject
            {
                ["orgName"] = g["Name"]?.ToString(), ["orgId"] = g["Id"]?.ToString(), ["showByClick"] = g["Path"]?.ToString(),
                ["showById"] = g["Id"]?.ToString(), ["userName"] = userName, ["userId"] = userId, ["icon"] = "",
                ["type"] = g["ParentId"] == null ? "org" : "dept",
                ["children"] = new JsonArray(store.Items("groups").Where(c => c["ParentId"]?.ToString() == g["Id"]?.ToString())
                    .Select(c => (JsonNode)Group(c, userId, userName)).ToArray())
            };

            app.MapGet("/api/land/usergroup", (string orgId, string userId) =>
            {
                lock (L)
                {
                    var user = store.Find("users", userId);
                    var root = store.Find("groups", orgId);
                    if (user == null || root == null) return Results.Json(Answer(false, "组织不存在"));
                    return Results.Json(Answer(true, "", new JsonArray(Group(root, userId, user["RealName"]?.ToString()))));
                }
            });

            app.MapGet("/api/land", (HttpContext ctx) =>
            {
                lock (L)
                {
                    var path = store.UserOf(ctx)?["GroupPath"]?.ToString() ?? "";
                    var lands = store.Items("lands")
                        .Where(l => (store.Find("groups", l["PartBe"]?.ToString())?["Path"]?.ToString() ?? "").StartsWith(path))
                        .OrderBy(l => int.TryParse(l["OrderNo"]?.ToString(), out var n) ? n : int.MaxValue).ThenBy(l => l["Id"].GetValue<int>());
                    return Results.Json(Answer(true, "", new JsonArray(lands.Select(l => l.DeepClone()).ToArray())));
                }
            });

            app.MapPost("/api/land", (JsonObject body) =>
            {
                lock (L)
                {
                    if (string.IsNullOrWhiteSpace(body?["landname"]?.ToString())) return Results.Json(Answer(false, "地块名称不能为空"));
                    if (store.Find("groups", body["partbe"]?.ToString()) == null) return Results.Json(Answer(false, "组织不存在"));
                    var land = new JsonObject { ["Id"] = store.NextId("lands") };
                    foreach (var (field, form) in Fields) land[field] = (form == null ? null : body[form]?.ToString()) ?? "";
                    land["Points"] = new JsonArray();
                    store.Coll("lands").Add(land);
                    return Results.Json(Answer(true, "新增地块成功", new JsonObject { ["Land"] = land.DeepClone() }));
                }
            });

            app.MapPut("/api/land/{id:int}", (int id, JsonObject body) =>
            {
                lock (L)
                {
                    var land = store.Find("lands", id);
                    if (land == null) return Results.Json(Answer(false, "地块不存在"));
                    if (string.IsNullOrWhiteSpace(body?["Name"]?.ToString())) return Results.Json(Answer(false, "地块名称不能为空"));
                    if (store.Find("groups", body["PartBe"]?.ToString()) == null) return Results.Json(Answer(false, "组织不存在"));
                    foreach (var (field, _) in Fields) land[field] = body[field]?.ToString() ?? "";
                    return Results.Json(Answer(true, "修改地块成功", new JsonObject { ["Land"] = land.DeepClone() }));
                }
            });

            app.MapGet("/api/land/{id:int}/points", (int id) =>
            {
                lock (L)
                {
                    var land = store.Find("lands", id);
                    if (land == null) return Results.Json(Answer(false, "地块不存在"));
                    var points = (land["Points"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .Select(mp => (mp, p: store.Find("points", mp["PointId"]?.ToString()))).Where(x => x.p != null)
                        .Select(x => (JsonNode)new JsonObject
                        {
                            ["Name"] = x.mp["Name"]?.ToString(), ["DeviceName"] = x.p["DeviceName"]?.ToString(), ["PointName"] = x.p["Name"]?.ToString(),
                            ["Value"] = x.p["Value"]?.ToString(), ["Unit"] = x.p["Unit"]?.ToString(), ["Time"] = x.p["Time"]?.ToString(),
                            ["PointType"] = x.p["PointType"]?.GetValue<int>() ?? 0
                        });
                    return Results.Json(Answer(true, "", new JsonArray(points.ToArray())));
                }
            });
        }
    }
}
