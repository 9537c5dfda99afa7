using AgriIotMaui.ViewModels;

namespace AgriIotMaui.Pages.Home.Device
{
    /// <summary>The single-channel machine's tiles: a writable enum point (the run mode) picks from a list, a read switch shows its lamp, the others show a value or switch.</summary>
    public class SingleChannelSFJDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate WriteTemplate { get; set; }
        public DataTemplate BoolLampImageTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is AutoHandleControlModel tile)
            {
                if (tile.RwMode == 1 && tile.DataType == 2) return WriteTemplate;
                if (tile.RwMode == 0 && tile.DataType == 1) return BoolLampImageTemplate;
            }
            return NormalTemplate;
        }
    }
}
