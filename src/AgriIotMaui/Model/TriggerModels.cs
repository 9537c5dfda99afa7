using AgriIotMaui.Entity;
using AgriIotMaui.Pages.System;
using Newtonsoft.Json;

namespace AgriIotMaui.Model
{
    /// <summary>An alarm trigger (预警策略) as the server keeps it.</summary>
    public class Rule
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Condition { get; set; }
        public string StrCondition { get; set; }
        public double ParamA { get; set; }
        public double ParamB { get; set; }
        public string Message { get; set; }
        /// <summary>The alarm text under the names the pages use for it.</summary>
        [JsonIgnore] public string Alarm { get => Message; set => Message = value; }
        [JsonIgnore] public string Content { get => Message; set => Message = value; }
        public int Level { get; set; }
        public string LevelStr { get; set; }
        public bool BMessage { get; set; }
        public string DeviceName { get; set; }
        public string DeviceCode { get; set; }
        public string PointName { get; set; }
        public string LinkList { get; set; }
    }

    /// <summary>A contact linked to a trigger.</summary>
    public class Triggers
    {
        public string LinkID { get; set; }
    }

    /// <summary>A person who can be an alarm contact.</summary>
    public class UserUS_RoleUserSave
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The server's triggers and alarm contacts.</summary>
    public class BasicDataSource
    {
        public List<UserUS_RoleUserSave> CELL_USRoleUserSave()
            => JsonConvert.DeserializeObject<List<UserUS_RoleUserSave>>(Util.SendSync(Constants.objCommands.userList));

        public async Task<int> CELLsaveRuleSingle(Rule rule)
            => (await Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.taskSave, JsonConvert.SerializeObject(rule))).Status == "1" ? 1 : 0;

        public async Task<int> CELLdeleteRuleSingle(string id)
            => (await Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.taskDelete, JsonConvert.SerializeObject(new { ID = id }))).Status == "1" ? 1 : 0;
    }
}
