/*
 * Chooses a MAUI data template for each list item: writable digital points get one of two write
 * templates, chosen by name, and every other item gets the read template.
 */
using AgriIotMaui.DataLogic;
using Microsoft.Maui.Controls;
using System;
using System.Linq;

namespace AgriIotMaui.Pages.Device
{
    public class DualControlDDFDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DigitalReadTemplate { get; set; }
        public DataTemplate DigitalWriteTemplate1 { get; set; }
        public DataTemplate DigitalWriteTemplate2 { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A null item or one that is not a PointDataModel falls back to the read template.
            var point = item as PointDataModel;
            if(point == null) return DigitalReadTemplate;
            if (point.SignalType != 0) return DigitalReadTemplate;
            if(point.RwMode == 0) return DigitalReadTemplate;
            // Reached only when SignalType is 0 and RwMode is nonzero.
            if (point.Name.Contains("1路")) return DigitalWriteTemplate1;
            return DigitalWriteTemplate2;
        }
    }
}
