using System.Collections.Generic;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A named plane source whose planes can be shown as thumbnails.
	/// </summary>
	public interface IThumbnailSource : IPlaneSource, INamedItem
	{
		IDictionary<int, Channel> Channels { get; }

		/// <summary>
		/// The file a thumbnail of the location is kept in, or null when the source keeps none.
		/// </summary>
		string GetThumbnailFileName(PlaneLocation location);

		/// <summary>
		/// The single plane that stands for the location, which may span several planes.
		/// </summary>
		SinglePlaneLocation GetRepresentativeSinglePlaneLocation(PlaneLocation location);
	}
}
