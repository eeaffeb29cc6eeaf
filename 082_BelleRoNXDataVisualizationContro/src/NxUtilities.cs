/*
 * Declares a public delegate type that takes region measurement data and returns an
 * IUndoAndRedoItem.
 */
using System.Windows;

using BelleRo.Utilities;
using BelleRo.Measurement;

namespace BelleRo.NX.DataVisualizationControls
{
	#region Public Delegates

	public delegate IUndoAndRedoItem UpdateAutoRegionMeasurements(RegionMeasurementData regionMeasurement);

	#endregion
}
