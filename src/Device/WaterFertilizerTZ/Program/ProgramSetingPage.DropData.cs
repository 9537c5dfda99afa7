using AgriIotMaui.Model.DropData;
using AgriIotMaui.Services;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Program
{
    public partial class ProgramSetingPage : ContentPage, IDataUpdatable
    {
        // 非固定属性（原来的）
        public List<DropDatum> DClearTriggerModel { get; }

        // 设备队列模式下拉数据（文档4.1.1）
        public static readonly List<DropDatum> DQueueModel = new()
        {
            new DropDatum(0, "并行"),
            new DropDatum(1, "串行"),
        };
    }
}
