namespace AgriIotMaui
{
    /// <summary>The kinds of field machine; the name is what the server's program calls name.</summary>
    public enum DeviceType
    {
        SFJ
    }

    public enum DeviceStatus
    {
        Online = 1
    }
}
