// Stand-in for the backend server: the command paths (POST api/command/{name}) that the trigger and linkage pages call:
// conditions, triggers, organisations, contacts, points, linkage programs and the linkage commands it receives.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class TriggerLinkageEndpoints
    {
        static JsonObject Answer(bool ok, string msg) => new JsonObject { ["Msg"] = msg, ["Status"] = ok ? "1" : "0" };

        static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i.DeepClone()).ToArray());

        static string Str(JsonNode n) => n?.ToString() ?? "";

        static double Num(JsonNode n) => double.TryParse(Str(n), out var d) ? d : 0;

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/command/{cmd}", async (string cmd, HttpRequest request) =>
            {
                var text = await new StreamReader(request.Body).ReadToEndAsync();
                var body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
                lock (store.Lock)
                {
                    JsonNode result = Run(store, cmd, body);
                    return result == null ? Results.NotFound() : Results.Text(result.ToJsonString(), "application/json");
                }
            });
        }

        static JsonNode Run(Store store, string cmd, JsonObject body)
        {
            switch (cmd)
            {
                case "task_list": return Arr(store.Items("triggerConditions"));
                case "task_rules": return Arr(store.Items("triggers"));
                case "org_list":
                    return Arr(store.Items("groups").Select(g => new JsonObject
                    {
                        ["org_id"] = Str(g["Id"]), ["org_parent_id"] = Str(g["ParentId"]), ["org_name"] = Str(g["Name"]),
                        ["org_depth"] = Str(g["Path"]).Split('/', StringSplitOptions.RemoveEmptyEntries).Length
                    }));
                case "contact_list": return Arr(store.Items("contacts"));
                case "user_list":
                    return Arr(store.Items("contacts").SelectMany(c => (c["Items"] as JsonArray)?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                        .Select(u => new JsonObject { ["ID"] = Str(u["ID"]), ["Name"] = Str(u["Name"]) }));
                case "point_list":
                    return Arr(store.Items("points").Select(p => new JsonObject
                    {
                        ["point_id"] = p["Id"]?.GetValue<long>(), ["pointName"] = Str(p["DeviceName"]) + "-" + Str(p["Name"]),
                        ["PointName"] = Str(p["Name"]), ["DeviceName"] = Str(p["DeviceName"]), ["DeviceCode"] = Str(p["DeviceId"]),
                        ["PointType"] = p["PointType"]?.GetValue<int>(), ["RwMode"] = p["RwMode"]?.GetValue<int>(), ["Value"] = Str(p["Value"]) + Str(p["Unit"])
                    }));
                case "task_add": return AddTrigger(store, body["cmd"] as JsonObject ?? new JsonObject());
                case "task_save":
                    {
                        var rule = store.Find("triggers", Str(body["ID"]), "ID");
                        if (rule == null) return Answer(false, "预警不存在");
                        if (Str(body["Name"]).Trim() == "") return Answer(false, "请输入预警策略名称");
                        foreach (var key in new[] { "Name", "ParamA", "ParamB", "Message", "Level", "LevelStr", "BMessage", "LinkList" })
                            rule[key] = body[key]?.DeepClone();
                        return Answer(true, "保存成功");
                    }
                case "task_delete":
                    {
                        var rule = store.Find("triggers", Str(body["ID"]), "ID");
                        if (rule == null) return Answer(false, "预警不存在");
                        store.Coll("triggers").Remove(rule);
                        return Answer(true, "删除成功");
                    }
                case "linkage_list": return Arr(store.Items("linkages"));
                case "linkage_add":
                    {
                        if (Str(body["Name"]).Trim() == "" || body["LinkagePoints"] is not JsonArray points || points.Count == 0)
                            return Answer(false, "参数不完整");
                        var program = (JsonObject)body.DeepClone();
                        program["Sid"] = store.NextId("linkages", "Sid");
                        store.Coll("linkages").Add(program);
                        return Answer(true, "添加成功");
                    }
                case "linkage_delete":
                    {
                        var program = store.Find("linkages", Str(body["Sid"]), "Sid");
                        if (program == null) return Answer(false, "联动程序不存在");
                        store.Coll("linkages").Remove(program);
                        return Answer(true, "删除成功");
                    }
                case "linkage_command": return LinkageCommand(store, body);
            }
            return null;
        }

        static JsonNode AddTrigger(Store store, JsonObject c)
        {
            var condition = store.Find("triggerConditions", Str(c["Type"]), "value");
            var point = store.Find("points", Str(c["Device_ID"]));
            if (Str(c["Name"]).Trim() == "" || condition == null || point == null || !int.TryParse(Str(c["Exec_Level"]), out var level))
                return Answer(false, "参数不完整");
            store.Coll("triggers").Add(new JsonObject
            {
                ["ID"] = store.NextId("triggers", "ID"), ["OrgId"] = Str(c["Org_ID"]), ["Name"] = Str(c["Name"]),
                ["Condition"] = int.Parse(Str(c["Type"])), ["StrCondition"] = Str(condition["name"]),
                ["ParamA"] = Num(c["A"]), ["ParamB"] = Num(c["B"]), ["ParamC"] = Str(c["C"]),
                ["Message"] = Str(c["Describe"]), ["Level"] = level, ["BMessage"] = c["Message"]?.GetValue<bool>() ?? false,
                ["PointId"] = Str(point["Id"]), ["DeviceName"] = Str(point["DeviceName"]), ["DeviceCode"] = Str(point["DeviceId"]),
                ["PointName"] = Str(point["Name"]), ["LinkList"] = ""
            });
            return Answer(true, "添加成功");
        }

        /// <summary>A command for a linkage program; ControlType 18 replaces its name, values and controlled points.</summary>
        static JsonNode LinkageCommand(Store store, JsonObject command)
        {
            var received = (JsonObject)command.DeepClone();
            received["Time"] = Store.Now();
            store.Coll("linkageCommands").Add(received);
            var program = store.Find("linkages", Str(command["Sid"]), "Sid");
            if (program == null) return Answer(false, "联动程序不存在");
            if (command["ControlType"]?.GetValue<int>() != 18 || command["LinkagePoints"] is not JsonArray points || points.Count == 0)
                return Answer(false, "指令无效");
            if (Str(command["Name"]).Trim() != "") program["Name"] = Str(command["Name"]);
            program["ParamA"] = Str(points[0]["ParamA"]);
            program["ParamB"] = Str(points[0]["ParamB"]);
            program["LinkagePoints"] = points.DeepClone();
            return Answer(true, "下发成功");
        }
    }
}
