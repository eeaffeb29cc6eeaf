using System.Collections;
using System.Globalization;
using Infragistics.UltraChart.Resources;

namespace SoftMaxProApp
{
    /// <summary>
    /// This is the Label Formatter for graph Y axis labels
    /// </summary>
    public class YAxisLabelRenderer : IRenderLabel
    {
        /// <summary>
        /// This method gets called during the chart preparation stage
        /// to actually format the label
        /// </summary>
        /// <returns></returns>
        public string ToString(Hashtable context)
        {
            if (((double)context["DATA_VALUE"]) >= 1e+06)
	        {
		        return ((double)context["DATA_VALUE"]).ToString("0.##e0#", CultureInfo.CurrentCulture);
	        }
            return ((double)context["DATA_VALUE"]).ToString("#####0.###", CultureInfo.CurrentCulture);
        }
    }
}
