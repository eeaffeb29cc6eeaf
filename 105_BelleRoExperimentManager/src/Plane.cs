using System;
using BelleRo.CacheManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// One plane of a dataset. Its pixels and metadata are read from the dataset's info file
	/// through the cache; both items stay registered until dispose.
	/// </summary>
	public class Plane : IPlane, IDisposable
	{
		private readonly IInfoFile _infoFile;
		private readonly CacheablePixels _pixels;
		private readonly CacheableMetadata _metadata;
		private bool _alreadyDisposed;

		public Plane(SinglePlaneLocation location, IInfoFile infoFile)
		{
			Location = location;
			_infoFile = infoFile;
			_pixels = new CacheablePixels(infoFile, location);
			_metadata = new CacheableMetadata(infoFile, location);
			Cache.InsertCacheItem(_pixels);
			Cache.InsertCacheItem(_metadata);
		}

		public SinglePlaneLocation Location { get; private set; }

		public bool UnableToLoad
		{
			// A failed load leaves the pixel item Invalid.
			get { return _pixels.State == CacheItemState.FailedToLoad; }
		}

		public string DatasetDirectory
		{
			get { return _infoFile.DatasetDirectory; }
		}

		public string GetPlaneFileName(SinglePlaneLocation location)
		{
			return _infoFile.GetPlaneFileName(location.ToTuple());
		}

		public void RequestPixelData(Action<IPlane, Pixels, Exception> callback, object hint)
		{
			_pixels.RequestData((source, pixels, exception) => callback(this, pixels, exception), hint);
		}

		public void RequestMetadata(Action<IPlane, PlaneMetadata, Exception> callback, object hint)
		{
			_metadata.RequestData((source, metadata, exception) => callback(this, metadata, exception), hint);
		}

		/// <summary>
		/// Drops the cached pixels and metadata, so the next request reads the plane's file again.
		/// </summary>
		public void InvalidateCacheItems()
		{
			_pixels.InvalidateData();
			_metadata.InvalidateData();
		}

		public void Dispose()
		{
			if (_alreadyDisposed)
			{
				return;
			}

			// The cache may already be shut down during disposal, in which case removal is skipped.
			if (Cache.IsInitialized)
			{
				Cache.RemoveCacheItem(_pixels);
				Cache.RemoveCacheItem(_metadata);
			}

			_alreadyDisposed = true;
		}
	}
}
