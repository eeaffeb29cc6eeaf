/*
 * Contract for controls supplying a printable element, candidate page-break rows, and extra scaled
 * bitmaps with their own break candidates.
 */
using System.Collections.Generic;
using System.Windows;

namespace GALRARIX.Printing
{
	public interface ISnapshotSourceControl
	{
		FrameworkElement GetFrameworkElementForPrinting();
		double[] GetPageBreakRowCandidatesForPrinting();
		IEnumerable<SnapshotBitmap> GetOtherBitmapsForPrinting(double scaleX, double scaleY, out double[] pageBreakCandidates);
	}
}
