namespace BelleRo.Utilities
{
	/// <summary>
	/// An image dataset: planes indexed by z, time, channel and stage step, with the folders its
	/// data lives in.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dataset")]
	public interface IDataset : IPlaneSource
	{
		string Name { get; }

		string DataDirectory { get; }

		string ThumbnailDirectory { get; }

		string DatabasePath { get; }

		int NumberOfZSteps { get; }

		int NumberOfTimeSteps { get; }

		int NumberOfChannelSteps { get; }

		int NumberOfStageSteps { get; }

		int NumberOfPlanesInDataset { get; }

		IMeasurementManager MeasurementManager { get; }

		/// <summary>
		/// Links the dataset to its measurement manager; the manager linked before is disposed.
		/// </summary>
		void SetMeasurementManager(IMeasurementManager newManager);
	}
}
