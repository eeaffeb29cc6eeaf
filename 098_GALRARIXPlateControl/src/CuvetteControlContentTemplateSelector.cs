/*
 * Picks the data template for a cuvette well from the type of its view model. Text wells, graph
 * wells and well-point scans each map to one settable template property, and any other item gets
 * no template.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace GALRARIX.PlateControl
{
    public class CuvetteControlContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextWellTemplate { get; set; }
        public DataTemplate GraphWellTemplate { get; set; }
        public DataTemplate WellScanWellTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            DataTemplate dataTemplate = null;


            if (item != null )
            {
                // The check compares exact runtime types, so a subclass of one of these view
                // models gets no template. An item that matches none of them returns null, the
                // same as a null item.
                if (item.GetType() == typeof(TextWellVM))
                {
                    dataTemplate = TextWellTemplate;
                }
                else if (item.GetType() == typeof(GraphWellVM))
                {
                    dataTemplate = GraphWellTemplate;
                }
                else if (item.GetType() == typeof(WellPointsVM))
                {
                    dataTemplate = WellScanWellTemplate;
                }
            }

            return dataTemplate;
        }
    }
}
