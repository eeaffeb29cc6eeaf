namespace BelleRo.Utilities
{
	using BelleRo.FileEngine;
	using BelleRo.Utilities.BaseTypes;
	using BelleRo.Utilities.Image;
    
	/// <summary>
	/// Utility methods for working with the <see cref="BelleRo.Utilities.Image.Pixels"/>
	/// and dealing with the <see cref="BelleRo.FileEngine"/> assembly.
	/// </summary>
	public static class PixelsUtilities
	{
		#region factory methods
		/// <summary>
		/// Uses the BelleRo.FileEngine to load the pixels and locate them into the Pixels class.
		/// This method opens and close the file for you.
		/// </summary>
		/// <param name="fileName">
		/// A string with the valid file name of the image.
		/// </param>
		/// <param name="setNumber">
		/// stage point number, use default value ( 0 ) when
		/// it is not set.
		/// </param>
		/// <param name="position">
		/// An object that has valid Z, time, and Channel numbers that point to the data
		/// that you wish to create
		/// </param>
		/// <param name="desiredPixelWidth">
		/// desired width of the Pixels object
		/// </param>
		/// <param name="desiredPixelHeight">
		/// desired height of the Pixels object
		/// </param>
		/// <returns>
		/// The newly allocated pixel.
		/// </returns>
		public static Pixels Factory(
			string fileName,
			int setNumber,
			PlaneTuple position,
			int desiredPixelWidth,
			int desiredPixelHeight)
		{
			// The engine is initialized and shut down around each read; the finally block shuts it
			// down even when the read throws.
			ImageIO.Initialize();
			PixelBuffer buffer;

			try
			{
				buffer = ImageIO.ReadPlanePixels(
										  fileName,
										  setNumber,
										  position,
										  desiredPixelWidth,
										  desiredPixelHeight);
			}
			finally
			{
				ImageIO.Shutdown();
			}

			// After the buffer's pixel data goes to Pixels, DetachPixelData detaches it from the
			// buffer.
			Pixels pixels = Pixels.Factory(
				buffer.Width,
				buffer.Height,
				buffer.BitDepth,
				buffer.PixelData);
			buffer.DetachPixelData();
			return pixels;
		}

		/// <summary>
		/// Uses the BelleRo.FileEngine to load the pixels and locate them into the Pixels class.  This 
		/// method automatically opens and closes the specified file as needed.
		/// </summary>
		/// <param name="fileName">
		/// A valid file name of the image in nd format.
		/// </param>
		/// <param name="desiredPixelWidth">
		/// desired width of the Pixels object
		/// </param>
		/// <param name="desiredPixelHeight">
		/// desired height of the Pixels object
		/// </param>
		/// <returns>The newly created Pixels object.</returns>
		public static Pixels Factory(
			string fileName, 
			int desiredPixelWidth,
			int desiredPixelHeight)
		{
			// Stage point 0 and a null position; how a null position is read is left to
			// ImageIO.ReadPlanePixels.
			return Factory(fileName, 0, null, desiredPixelWidth, desiredPixelHeight);
		}
		#endregion
	}
}
