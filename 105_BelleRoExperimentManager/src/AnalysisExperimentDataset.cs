using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ExperimentManager {
	/// <summary>
	/// Stores the information on an Analysis Experiment Dataset.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
	public class AnalysisExperimentDataset : Dataset
	{
		/// <summary>
		/// Constructor for an experiment dataset.
		/// </summary>
		public AnalysisExperimentDataset()
		{
		}
	}
}
