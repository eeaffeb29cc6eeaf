using System;
using BelleRo.Utilities;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// How the dataset list of an experiment changed.
	/// </summary>
	public enum ExperimentDatasetCollectionChangedEventType
	{
		Add,
		Remove,
		Reset
	}

	/// <summary>
	/// The dataset added or removed, and its index in the experiment; null and 0 on a reset.
	/// </summary>
	public class ExperimentDatasetCollectionChangedEventArgs : EventArgs
	{
		public ExperimentDatasetCollectionChangedEventArgs(ExperimentDatasetCollectionChangedEventType eventType, IDataset dataset, int datasetIndex)
		{
			EventType = eventType;
			Dataset = dataset;
			DatasetIndex = datasetIndex;
		}

		public ExperimentDatasetCollectionChangedEventType EventType { get; private set; }

		public IDataset Dataset { get; private set; }

		public int DatasetIndex { get; private set; }
	}
}
