/*
 * Event arguments that carry the MyLocation given to the constructor, exposed as CLocation, to
 * event handlers.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// 定位回调事件参数
    /// </summary>
    public class LocationEventArgs : EventArgs
    {
        public LocationEventArgs(MyLocation location)
        {
            CLocation = location;
        }

        public MyLocation CLocation { get; set; }
    }
}
