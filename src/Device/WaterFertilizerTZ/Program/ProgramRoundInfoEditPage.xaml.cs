/*
 * Declares part of a content page, with a nested event-argument type that carries two integers
 * alongside an event.
 */
using AgriIotMaui.Common;
using AgriIotMaui.Models;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program;

public partial class ProgramRoundInfoEditPage : ContentPage
{
    #region 初始化
 
    #region 内含类
    /// <summary>
    /// Both fields are public and writable, and stay zero unless the sender sets them.
    /// </summary>
    public class ParamGG : EventArgs
    {
        public int m_GGID;
        public int m_Row;
    }
    #endregion

    #endregion
    #region 方法

    /// <summary>
    /// 设备点名称下拉选择项选择后执行
    /// </summary>
    public void DevicePoint_DropdownSelect()
    {

    }
 

    #endregion
}
