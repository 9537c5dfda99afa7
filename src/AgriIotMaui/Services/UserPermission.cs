namespace AgriIotMaui.Services
{
    /// <summary>The signed-in user's rights, as the server gives them.</summary>
    public class UserPermission
    {
        public static List<string> Permissions { get; set; } = new();

        public bool GetPermission(string name) => Permissions.Contains(name);
    }
}
