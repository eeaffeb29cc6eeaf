using System;
using BelleRo.CacheManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// A reduced copy of the plane that stands for a location of a thumbnail source, at most the
	/// desired size and with the plane's aspect ratio, loaded through the cache.
	/// </summary>
	public class Thumbnail : AsyncCacheableObject<Pixels>, IThumbnail
	{
		private readonly IThumbnailSource _source;
		private readonly PlaneLocation _location;
		private readonly int _desiredXSize;
		private readonly int _desiredYSize;

		public Thumbnail(IThumbnailSource source, PlaneLocation location, int desiredXSize, int desiredYSize)
			: base(Cache.ReportCacheRequest, Cache.ReportMemoryConsumptionChange)
		{
			_source = source;
			_location = location;
			_desiredXSize = desiredXSize;
			_desiredYSize = desiredYSize;
		}

		protected override void SetupDataLoadingOverride(object hint)
		{
			IPlane plane = _source.GetPlaneByLocation(_source.GetRepresentativeSinglePlaneLocation(_location));
			plane.RequestPixelData(_HandlePixels, hint);
		}

		private void _HandlePixels(IPlane plane, Pixels pixels, Exception exception)
		{
			ReportLoadCompleted(pixels == null ? null : Reduce(pixels, _desiredXSize, _desiredYSize), exception);
		}

		/// <summary>
		/// Picks every n-th pixel of each n-th row, n the smallest whole step that fits the image
		/// into the given size.
		/// </summary>
		internal static unsafe Pixels Reduce(Pixels source, int maxWidth, int maxHeight)
		{
			int step = Math.Max(1, Math.Max((source.Width + maxWidth - 1) / maxWidth, (source.Height + maxHeight - 1) / maxHeight));
			Pixels result = Pixels.Factory(source.Width / step, source.Height / step, source.BitDepth);
			int byteDepth = source.ByteDepth;
			for (int y = 0; y < result.Height; y++)
			{
				byte* sourceRow = (byte*)source.PixelData + (long)y * step * source.Stride;
				byte* resultRow = (byte*)result.PixelData + (long)y * result.Stride;
				for (int x = 0; x < result.Width; x++)
				{
					for (int b = 0; b < byteDepth; b++)
					{
						resultRow[x * byteDepth + b] = sourceRow[x * step * byteDepth + b];
					}
				}
			}

			return result;
		}
	}
}
