using System.Windows.Media.Imaging;

namespace GALRARIX.ImageUtility.BitmapSources
{
	/// <summary>
	/// Class to wrap functionallity of constructing the BitmapSourceOperations 
	/// </summary>
	public static class BitmapSourceOperationsFactory
	{
		/// <summary>
		/// Create an Operations object
		/// </summary>
		/// <param name="bitmapSource">image to use for operations</param>
		/// <param name="invert">initial invert value</param>
		/// <returns>The resulting Operations object</returns>
		public static IBitmapSourceOperations Create(BitmapSource bitmapSource, bool invert)
		{
			// The factory is the only public way in; the class and its constructor are not public.
			return BitmapSourceOperations.Create(bitmapSource, invert);
		}
	}
}
