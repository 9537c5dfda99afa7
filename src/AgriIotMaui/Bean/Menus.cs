/*
 * Tree models that the server's menus deserialize into: each node holds its children, and parent
 * gives the id of the node above. The nullable title and enable flags stay null when the JSON
 * leaves them out.
 */
namespace AgriIotMaui.Bean
{
    /// <summary>A node of a menu tree the server gives (organisations, device types).</summary>
    public class BaseMenu
    {
        public string id { get; set; }
        public string name { get; set; }
        public string parent { get; set; }
        public bool? title { get; set; }
        public bool? enable { get; set; }
        public List<BaseMenu> children { get; set; }
    }

    /// <summary>A node of the organisation picker.</summary>
    public class FlyoutPageItem
    {
        public bool? title { get; set; }
        public bool? enable { get; set; }
        public string text { get; set; }
        public string id { get; set; }
        public string parent { get; set; }
        public List<FlyoutPageItem> items { get; set; }
    }

    public class GroupInputArg
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The only constructor takes both values, so Newtonsoft must match its parameters to JSON
        /// keys by name.
        /// </summary>
        public GroupInputArg(string id, string name) { this.id = id; this.name = name; }
    }

    public class Project
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
