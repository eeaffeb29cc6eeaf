/*
 * Keeps readings whose status is OK and reports 0 for any other status; the substitution value
 * from the factory is ignored.
 */
using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling {
	internal class NaNHandlingSetToZero : INaNHandlingStrategy, INaNHandlingStrategySetter {
		public void SetNaNMaximumValue(double value) {
		}

		public double Execute(WellData wrdc, int y, int x)
		{
    	var value = wrdc.get(y, x);
    	if (wrdc.getStatus(y, x) == WellStatus.OK)
    	{
    	  return value;
    	}
			return 0;
		}
	}
}
