/*
 * Its handlers run in the application context before Publish returns.
 */
namespace BelleRo.Utilities
{
	[System.CLSCompliant(true)]
	public class DataTableSelectionChanged : SynchronousUIEvent<DataTableSelectionChangedParameters>
	{
	}
}
