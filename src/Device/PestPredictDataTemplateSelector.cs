/*
 * Chooses a MAUI display template per bound item: PointDataModel items with DataType 0 get the
 * valve template, DataType 1 with RwMode 1 get the analog template, and everything else gets the
 * normal template.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device;

/// <summary>
/// 病虫预测数据模板选择器 - 在普通行、阀门控制行和模拟量输出行之间切换
/// </summary>
public class PestPredictDataTemplateSelector : DataTemplateSelector
{
    /// <summary>普通数据项模板</summary>
    public DataTemplate NormalTemplate { get; set; }

    /// <summary>阀门控制数据项模板</summary>
    public DataTemplate ValveRWTemplate { get; set; }

    /// <summary>模拟量输出数据项模板</summary>
    public DataTemplate AnalogRWTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Null items and items of any other type skip the checks and get NormalTemplate.
        if (item is PointDataModel pointData)
        {
            // An exception while reading DataType or RwMode is swallowed, so that item also gets
            // NormalTemplate; DataType 1 with RwMode 0 reaches the same default.
            try
            {
                //阀门控制行
                if (pointData.DataType == 0)
                    return ValveRWTemplate;
                //模拟量输出行
                else if (pointData.DataType == 1 && pointData.RwMode == 1)
                    return AnalogRWTemplate;
            }
            catch { }
        }
        //默认模板
        return NormalTemplate;
    }
}
