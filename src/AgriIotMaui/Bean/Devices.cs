namespace AgriIotMaui.Bean
{
    /// <summary>A device as the device lists give it; sn is its communication code.</summary>
    public class BaseDevice
    {
        public int id { get; set; }
        public string name { get; set; }
        public string sn { get; set; }
        public string collectionType { get; set; }
        public bool online { get; set; }
        public string statusText => online ? "在线" : "离线";
        public IDictionary<string, object> prop { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A tile of the device page: one device type and how many devices of it the group holds.</summary>
    public class CollectionRow
    {
        public string type { get; set; }
        public int count { get; set; }
    }

    public class CollectionRows : List<CollectionRow>
    {
    }

    /// <summary>A section of the device page: its header and its tiles.</summary>
    public class RegionRow : List<CollectionRow>
    {
        CollectionRows _rows;
        public BaseMenu title { get; set; }
        public CollectionRows rows
        {
            get => _rows;
            set { _rows = value; Clear(); if (value != null) AddRange(value); }
        }
    }
}
