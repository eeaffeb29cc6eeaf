using System;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A small preview image of a plane. Its pixels are fetched asynchronously; the callback gets
	/// the thumbnail, the pixels and the error of the fetch, if any.
	/// </summary>
	public interface IThumbnail
	{
		void RequestData(Action<object, Pixels, Exception> callback, object hint);
	}
}
