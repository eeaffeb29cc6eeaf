namespace BelleRo.Utilities
{
	/// <summary>
	/// An image dataset: planes indexed by z, time, channel and stage step, with the folders its
	/// data lives in.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dataset")]
	public interface IDataset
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
	}
}
