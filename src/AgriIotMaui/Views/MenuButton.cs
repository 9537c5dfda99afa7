namespace AgriIotMaui.Views
{
    /// <summary>A button of a drop-down menu; Tag tells the handler which entry it is.</summary>
    public class MenuButton : Button
    {
        public string Tag { get; set; }
    }

    /// <summary>A drop-down menu shown over its page as a popup.</summary>
    public class MBPopupPage : CommunityToolkit.Maui.Views.Popup
    {
    }
}
