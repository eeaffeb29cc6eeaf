using System;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A source of image planes indexed by z, time, channel and stage step.
	/// </summary>
	public interface IPlaneSource
	{
		event EventHandler<DatasetPlanesChangedEventArgs> PlaneCollectionChanged;

		int NumberOfPlanesInDataset { get; }

		int NumberOfZSteps { get; }

		int NumberOfTimeSteps { get; }

		int NumberOfChannelSteps { get; }

		int NumberOfStageSteps { get; }

		/// <summary>
		/// The time the plane times are measured from, or null when the source has none.
		/// </summary>
		double? ReferenceTime { get; }

		bool HasPlane(SinglePlaneLocation location);

		IPlane GetPlaneByLocation(SinglePlaneLocation location);

		IPlane GetPlaneByLocationNoThrow(SinglePlaneLocation location);

		IPlane GetPlaneByLocation(int zStep, int timeStep, int channelStep, int stageStep);
	}
}
