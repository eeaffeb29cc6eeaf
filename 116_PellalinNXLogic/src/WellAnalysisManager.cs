namespace Pellalin.NX.Logic
{
	#region Using Statements
    
	using System;
	using System.Data;
	
	using Pellalin.Analysis.Logic;
	
	using GALRARIX.CommonComponents.ErrorHandling;
	
	using BelleRo.ExperimentManager;
	
	#endregion

	#region WellAnalysisManager Definition

	/// <summary>
	/// Given an <see cref="IAnalysisEngine"/>, a <see cref="WellDataset"/>, and a callback.  Details the
	/// analysis of all the sites for the given <see cref="WellDataset"/>.
	/// </summary>
	public class WellAnalysisManager
	{
		#region Data

		private readonly WellDataset _dataset;
		private readonly Action<DataTable, WellDataset, int, IComponentError> _callback;
		private readonly IAnalysisEngine _engine;
		private bool _isInFailureState;
        
		#endregion
		
		#region Private Methods
        
		/// <summary>
		/// Constructs a new WellAnalysisManager object and starts the analysis.
		/// </summary>
		/// <param name="engine">The <see cref="IAnalysisEngine"/>  used to caclulate measurements.</param>
		/// <param name="dataset">The <see cref="WellDataset"/> to be analyzed.</param>
		/// <param name="resultsCallback">The callback to be invoked with the analysis results.  
		/// If the invokation was not successful then the error callback will be invoked.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
		public static void AnalyzeWell(IAnalysisEngine engine,
		                               WellDataset dataset,
		                               Action<DataTable, WellDataset, int, IComponentError> resultsCallback)
		{
			// Analysis starts inside the call; results arrive only through the callback.
			var manager = new WellAnalysisManager(engine, dataset, resultsCallback);
			manager._StartAnalysis();
		}

		private WellAnalysisManager(
			IAnalysisEngine engine, WellDataset dataset, Action<DataTable, WellDataset, int, IComponentError> resultsCallback)
		{
			if (dataset == null)
			{
				throw new ArgumentNullException("dataset");
			}

			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}

			_dataset = dataset;
			_engine = engine;

			_callback = resultsCallback;

			// The handler is removed once the analysis completes or fails, so the engine does not
			// keep this manager alive after its well is finished.
			engine.ErrorEvent += _HandleAnalysisError;
		}

		private void _HandleAnalysisError(object sender, ErrorEventArgs e)
		{
			// Once set, later completion results are dropped, so the callback sees at most one
			// error and no results after it.
			_isInFailureState = true;
			_engine.ErrorEvent -= _HandleAnalysisError;
            
			if (_callback != null)
			{
				// A failure is reported with a null table and measurement id 0.
				_callback(null, _dataset, 0, e.Error);
			}
		}

		private void _StartAnalysis()
		{
			// Registers the completion handler before queuing sites, so queued work has a handler
			// to report to.
			_engine.StartWellAnalysis(_dataset, _dataset.NumberOfStageSteps, _HandleAnalysisCompleted);

			// The variable named row walks X and the one named column walks Y; QueueSiteProcessing
			// gets them in that order.
			for (var row = 0; row < _dataset.XSiteCount; row++)
			{
				for (var column = 0; column < _dataset.YSiteCount; column++)
				{
					_engine.QueueSiteProcessing(_dataset, row, column);
				}
			}
		}

		private void _HandleAnalysisCompleted(DataTable results, int measurementId)
		{
			_engine.ErrorEvent -= _HandleAnalysisError;
			if (_isInFailureState == false)
			{
				if (_callback != null)
				{
					_callback(results, _dataset, measurementId, null);
				}
			}
		}

		#endregion
	}

	#endregion
}
