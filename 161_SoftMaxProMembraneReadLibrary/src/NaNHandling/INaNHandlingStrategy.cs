/*
 * Returns the value to report for position (y, x) of a WellData.
 */
using Apex.Extensibility.Data;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling {
	public interface INaNHandlingStrategy {
		double Execute(WellData wrdc, int y, int x);
	}
}
