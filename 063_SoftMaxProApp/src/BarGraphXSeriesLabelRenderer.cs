/*
 * Formats bar-graph series labels: a numeric label is rounded to three decimals in invariant form,
 * so "2.71828" becomes "2.718"; any other label passes through unchanged.
 */
using System.Collections;
using System.Globalization;
using Infragistics.UltraChart.Resources;

namespace SoftMaxProApp
{
	public	class BarGraphXSeriesLabelRenderer : IRenderLabel
	{
		public string ToString(Hashtable context)
		{
			string seriesLabel = context["SERIES_LABEL"].ToString();
			double d;
			return double.TryParse(seriesLabel, out d) ? 
				global::System.Math.Round(d, 3).ToString(CultureInfo.InvariantCulture) : seriesLabel;
		}
	}
}
