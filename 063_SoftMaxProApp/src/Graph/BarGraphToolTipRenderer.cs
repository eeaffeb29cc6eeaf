/*
 * Formats a bar chart tooltip from the boxed double stored under "DATA_VALUE", choosing the
 * notation by the value's size.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Infragistics.UltraChart.Resources;

namespace SoftMaxProApp.Graph
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    public class BarGraphToolTipRenderer : IRenderLabel
    {
        #region Public Methods/IRenderLabel implementation

        public string ToString(Hashtable context)
        {
            double row = (double)context["DATA_VALUE"];
            // Values of one million or more use exponent notation. Smaller values, and all
            // negatives, use fixed notation with up to three decimals, so 12.34567 shows as
            // 12.346.
            if ((double)row >= 1e+6)
            {
                return ((double)row).ToString("0.##e0#",CultureInfo.CurrentCulture);
            }
            return row.ToString("#####0.###", CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
