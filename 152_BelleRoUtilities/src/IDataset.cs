using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// An image dataset: a named source of thumbnailed planes indexed by z, time, channel and
	/// stage step, kept in an info file with the folders its data lives in. Planes are added one
	/// time step or one stage step at a time.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dataset")]
	public interface IDataset : IThumbnailSource, IDisposable
	{
		/// <summary>
		/// The name of the dataset's info file.
		/// </summary>
		string FileName { get; }

		string DataDirectory { get; }

		string ThumbnailDirectory { get; }

		string DatabasePath { get; }

		IMeasurementManager MeasurementManager { get; }

		/// <summary>
		/// Links the dataset to its measurement manager; the manager linked before is disposed.
		/// </summary>
		void SetMeasurementManager(IMeasurementManager newManager);

		IThumbnail GetThumbnail(PlaneLocation planeLocation);

		/// <summary>
		/// The time step opened by StartAddTimeStep and not yet ended or rolled back, or null.
		/// </summary>
		int? InProgressTimeStep { get; }

		void StartAddTimeStep(int timeStep);

		void AddPlaneInTimeStep(PlaneLocation location, string imageFile, string thumbnailFile);

		/// <summary>
		/// Ends the open time step and writes the info file; PlaneCollectionChanged is raised
		/// for the added planes only when raiseDatasetChangedEvent is set.
		/// </summary>
		void EndAddTimeStep(bool raiseDatasetChangedEvent);

		void RollbackTimeStep();

		void StartAddStageStep(int stageStep);

		void AddPlaneInStageStep(PlaneLocation location, string imageFile, string thumbnailFile);

		/// <summary>
		/// Ends the open stage step and writes the info file; PlaneCollectionChanged is raised
		/// for the added planes only when commitImmediately is set.
		/// </summary>
		void EndAddStageStep(bool commitImmediately);

		void RollbackStageStep();

		void ReplacePlaneData(SinglePlaneLocation location, string imageFile);

		void ReplaceChannels(IList<Channel> channels, Collection<SinglePlaneLocation> locations, Collection<string> filePaths);
	}
}
