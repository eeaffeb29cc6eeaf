/*
 * Keeps OK readings, reports 0 where the status is no_reading_on_plate, and substitutes a
 * configurable value for any other status.
 */
using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling {
	internal class NaNHandlingSetToValue : INaNHandlingStrategy, INaNHandlingStrategySetter {
		/// <summary>
		/// Used until SetNaNMaximumValue is first called.
		/// </summary>
		private double mMaximumValue = 500000;

		public void SetNaNMaximumValue(double value) {
			this.mMaximumValue = value;
		}

		public double Execute(WellData wrdc, int y, int x)
		{
    	var value = wrdc.get(y, x);
	    if (wrdc.getStatus(y, x) == WellStatus.OK)
	    {
	      return value;
	    }

	    if (wrdc.getStatus(y, x) == WellStatus.no_reading_on_plate)
	    {
	      return 0;
	    }
			return this.mMaximumValue;
		}
	}
}
