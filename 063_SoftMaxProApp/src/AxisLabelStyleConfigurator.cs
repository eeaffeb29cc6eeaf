/*
 * Sets the X-axis label orientation of an Infragistics UltraChart, chosen by the name of the label
 * style in the supplied details. Horizontal also switches label layout to automatic, vertical
 * turns the labels to face left, and inclined applies a custom angle. Each case sets both the axis
 * labels and the series labels the same way, so the two stay aligned.
 */
using System;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using SoftMaxPro.ViewController;
using System.Drawing;

namespace SoftMaxProApp
{
	public class AxisLabelStyleConfigurator : IAxisLabelStyleConfigurator
	{
		public void SetOrientation(UltraChart chart, IAxisLabelDetails axisLabelDetails)
		{
			if (chart == null)
				throw new ArgumentNullException(nameof(chart));

			if (axisLabelDetails == null)
				throw new ArgumentNullException(nameof(axisLabelDetails));

			// Dispatch is on the style's Name string, so a style with any other name falls to the
			// default branch and throws ArgumentException after both null checks pass.
			switch (axisLabelDetails.LabelStyle.Name)
			{
				case "HorizontalLabelStyle":
					chart.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
					chart.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
					chart.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
					break;
				case "VerticalLabelStyle":
					chart.Axis.X.Labels.Orientation = TextOrientation.VerticalLeftFacing;
					chart.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
					break;
				case "InclinedLabelStyle":
					chart.Axis.X.Labels.Orientation = TextOrientation.Custom;
					chart.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Custom;
					// The details give a clockwise angle, which is turned into the
					// counterclockwise angle the chart takes; for example, 45 becomes 315.
					chart.Axis.X.Labels.OrientationAngle = ConvertFromClockwiseToCounterclockwise(axisLabelDetails.InclinationAngle);
					chart.Axis.X.Labels.SeriesLabels.OrientationAngle = ConvertFromClockwiseToCounterclockwise(axisLabelDetails.InclinationAngle);
					chart.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
					break;
				default:
					throw new ArgumentException("Invalid LabelStyle");
			}
		}

		/// <summary>
		/// Returns 360 minus the input with no normalizing: 0 gives 360, 90 gives 270, and inputs
		/// above 360 give negative results.
		/// </summary>
		private int ConvertFromClockwiseToCounterclockwise(int degrees)
		{
			return 360 - degrees;
		}
	}
}
