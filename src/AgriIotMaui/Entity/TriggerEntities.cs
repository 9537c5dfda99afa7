namespace AgriIotMaui.Entity
{
    /// <summary>A contact group (role) with its people; a person has no Items.</summary>
    public class RoleEntity
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public List<RoleEntity> Items { get; set; } = new List<RoleEntity>();
    }

    /// <summary>An organisation as the server lists it.</summary>
    public class OrgEntity
    {
        public int org_depth { get; set; }
        public string org_id { get; set; }
        public string org_parent_id { get; set; }
        public string org_name { get; set; }
    }

    /// <summary>A node of an organisation tree picker.</summary>
    public class Ztree_Data
    {
        public string id { get; set; }
        public string pid { get; set; }
        public string name { get; set; }
    }

    /// <summary>The server's answer to a command: Status "1" on success.</summary>
    public class ApiResultSuccessEntity
    {
        public string Msg { get; set; }
        public string Status { get; set; }
    }

    /// <summary>One named value of a command.</summary>
    public class CommandParam
    {
        public string Key { get; set; }
        public object Value { get; set; }

        public static CommandParam Create(string key, object value) => new CommandParam { Key = key, Value = value };
    }
}
