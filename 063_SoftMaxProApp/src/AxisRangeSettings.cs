/*
 * Plain holder for an axis's minimum, maximum and step increment.
 */
namespace SoftMaxProApp
{
	internal sealed class AxisRangeSettings
	{
		public double Min { get; set; }
		public double Max { get; set; }
		public double Increment { get; set; }
	}
}
