/*
 * Chooses one of four settable data templates for a device entry from its signal type, read/write
 * mode and type id; anything not a DeviceTypeModel gets the analog read template.
 */
using AgriIotMaui.DataLogic;

namespace AgriIotMaui.Pages.Device
{
    public class ControlSensorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DigitalReadTemplate { get; set; }
        public DataTemplate DigitalWriteTemplate { get; set; }
        public DataTemplate AnalogReadTemplate { get; set; }
        public DataTemplate RainFallTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is DeviceTypeModel deviceTypeModel)
            {
                // Signal type 0 with mode 0 gives rain fall for type id 13, else digital read; a
                // nonzero mode gives digital write; any other signal type gives analog read.
                if(deviceTypeModel.SignalType == 0)
                    if (deviceTypeModel.RwMode == 0)                   
                    return (deviceTypeModel.TypeId == 13) ? RainFallTemplate : DigitalReadTemplate;
                    else
                    return DigitalWriteTemplate;
                
               else 
                    return AnalogReadTemplate;
            }
            return AnalogReadTemplate; // Default template
        }
    }
}
