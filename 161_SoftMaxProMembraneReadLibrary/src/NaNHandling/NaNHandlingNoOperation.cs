/*
 * Returns the stored reading at (y, x) whatever its status; the substitution value is ignored.
 */
using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling {
	internal class NaNHandlingNoOperation : INaNHandlingStrategy, INaNHandlingStrategySetter {
		public void SetNaNMaximumValue(double value) {
		}

		public double Execute(WellData wrdc, int y, int x)
		{
    	return wrdc.get(y, x);
		}
	}
}
