/*
 * Holds one chart axis's type together with its visible window bounds and its range bounds, with
 * no logic of its own.
 */
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
	public class AxisDetails
	{
		public AxisDetails(AxisType axisType)
		{
			AxisType = axisType;
		}

		public AxisType AxisType { get; set; }
		public double WindowMax { get; set; }
		public double WindowMin { get; set; }
		public double RangeMin { get; set; }
		public double RangeMax { get; set; }
	}
}
