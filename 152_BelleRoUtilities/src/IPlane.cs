using System;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// One image plane of a plane source. Pixels and metadata are fetched asynchronously; the
	/// callback gets the plane, the data and the error of the fetch, if any.
	/// </summary>
	public interface IPlane
	{
		bool UnableToLoad { get; }

		SinglePlaneLocation Location { get; }

		string DatasetDirectory { get; }

		string GetPlaneFileName(SinglePlaneLocation location);

		void RequestPixelData(Action<IPlane, Pixels, Exception> callback, object hint);

		void RequestMetadata(Action<IPlane, PlaneMetadata, Exception> callback, object hint);
	}
}
