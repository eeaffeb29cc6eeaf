/*
 * Chart series that also keeps the source bar points, with their colors, labels and error values,
 * beside the chart's own point list.
 */
using Infragistics.UltraChart.Resources.Appearance;
using System.Collections.ObjectModel;

namespace SoftMaxProApp
{
    public class BarGraphNumericSeries : NumericSeries
    {
        #region Constructors

        public BarGraphNumericSeries()
        {
            NumericData = new Collection<BarGraphPoint>();
        }

        #endregion Constructors


        #region Properties

        public Collection<BarGraphPoint> NumericData { get; private set; }

        #endregion // Properties
    }
}
