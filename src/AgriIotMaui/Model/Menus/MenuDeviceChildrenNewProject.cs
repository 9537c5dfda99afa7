namespace AgriIotMaui.Model.Menus
{
    /// <summary>One button of a machine's operation menu: ActionAlias says what it does.</summary>
    public class MenuDeviceChildrenNewProject
    {
        public string ActionAlias { get; set; }
        public string ButtonName { get; set; }
    }
}
