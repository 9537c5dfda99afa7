namespace AgriIotMaui
{
    /// <summary>Texts the pages' dialogs share.</summary>
    public static class MessageResource
    {
        public const string Yes = "确定";
        public const string WarmReminder = "温馨提示";
    }
}
