using System;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// The measurement store of a dataset: per-plane metadata and the segmentations of its
	/// measurement sets.
	/// </summary>
	public interface IMeasurementManager : IDisposable
	{
		/// <summary>
		/// The object that loaded the planes, kept for reuse; may be null.
		/// </summary>
		object MetadataHint { get; }

		/// <summary>
		/// Buffers the metadata of one plane; UpdateDatasetMetadata writes the buffer.
		/// </summary>
		void AddMetadataToDataTable(PlaneLocation location, PlaneMetadata planeMetadata);

		void UpdateDatasetMetadata();

		PlaneSegmentation GetPlaneSegmentation(PlaneLocation planeLocation, int measurementSetId);
	}
}
