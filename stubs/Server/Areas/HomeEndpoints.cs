// Stand-in for the backend server: the device page's "/api/..." paths (device types, the organisation menu, a project's
// devices by group, type, status and keyword), on the seed data.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class HomeEndpoints
    {
        static string S(JsonNode n) => n?.ToString();

        /// <summary>The type a device is of: its collection type, else the type name it was registered with.</summary>
        static string TypeOf(JsonObject d) => S(d["collectionType"]) ?? S(d["TypeName"]);

        public static void Map(WebApplication app, Store store)
        {
            var L = store.Lock;

            app.MapGet("/api/dictionarys/device/type/data", () =>
            {
                lock (L) return Results.Json(Store.Ok(new JsonArray(store.Items("deviceTypes").Select(t => (JsonNode)t.DeepClone()).ToArray())));
            });

            app.MapGet("/api/groups/menu", (HttpContext ctx) =>
            {
                lock (L)
                {
                    JsonObject Node(JsonObject g) => new JsonObject
                    {
                        ["id"] = S(g["Id"]),
                        ["name"] = S(g["Name"]),
                        ["parent"] = S(g["ParentId"]),
                        ["title"] = false,
                        ["enable"] = true,
                        ["children"] = new JsonArray(store.Items("groups").Where(c => S(c["ParentId"]) == S(g["Id"])).Select(c => (JsonNode)Node(c)).ToArray())
                    };
                    var root = store.Find("groups", S(store.UserOf(ctx)?["OrgId"]));
                    return Results.Json(Store.Ok(root == null ? new JsonArray() : new JsonArray(Node(root))));
                }
            });

            // /api/device/project/{project}[/{groupId}[/tree]]: the project's (or group's) devices; an empty group is the whole project.
            app.MapGet("/api/device/project/{**rest}", (string rest, int? status, int? deviceQuery, string query) =>
            {
                var parts = (rest ?? "").Split('/');
                lock (L)
                {
                    var project = store.Items("groups").FirstOrDefault(g => S(g["Name"]) == parts[0] || S(g["Id"]) == parts[0]);
                    if (project == null) return Results.Json(Store.Fail(1, "项目不存在"));
                    var group = parts.Length > 1 && parts[1] != "" ? store.Find("groups", parts[1]) : project;
                    if (group == null) return Results.Json(Store.Fail(1, "分组不存在"));
                    var type = deviceQuery > 0 ? S(store.Items("deviceTypes").FirstOrDefault(t => t["query"]?.GetValue<int>() == deviceQuery)?["name"]) : null;
                    var devices = store.Items("devices").Where(d =>
                        (S(d["GroupPath"]) ?? "").StartsWith(S(group["Path"]))
                        && (type == null || TypeOf(d) == type)
                        && (status is null or < 0 || (d["Online"]?.GetValue<bool>() == true) == (status == 1))
                        && (string.IsNullOrEmpty(query) || (S(d["Name"]) ?? "").Contains(query) || (S(d["ComCode"]) ?? "").Contains(query)));
                    return Results.Json(Store.Ok(new JsonArray(devices.Select(d => (JsonNode)new JsonObject
                    {
                        ["id"] = d["Id"]?.GetValue<int>(),
                        ["name"] = S(d["Name"]),
                        ["sn"] = S(d["ComCode"]),
                        ["collectionType"] = TypeOf(d),
                        ["online"] = d["Online"]?.GetValue<bool>() == true,
                        ["groupId"] = S(d["GroupId"]),
                        ["prop"] = new JsonObject { ["TypeName"] = S(d["TypeName"]), ["ProtocolName"] = S(d["ProtocolName"]), ["OrderNo"] = S(d["OrderNo"]) }
                    }).ToArray())));
                }
            });
        }
    }
}
