using System.Windows.Controls;

namespace BelleRo.NX.DataVisualizationControls
{
	/// <summary>
	/// The grid splitter of the intensity histogram's range thumbs; it drags the column widths
	/// like any GridSplitter.
	/// </summary>
	public class FixedGridSplitter : GridSplitter
	{
	}
}
