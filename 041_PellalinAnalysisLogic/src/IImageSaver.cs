namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Saves images as files.
  /// </summary>
  public interface IImageSaver
  {
    /// <summary>
    /// Saves the image and returns the name of the file where it is saved.
    /// </summary>
    /// <param name="channel">Channel value.</param>
    /// <param name="wavelength">Wavelength value.</param>
    /// <param name="image">byte array.</param>
    /// <param name="siteX">The x site the image is taken at.</param>
    /// <param name="siteY">The y site the image is taken at.</param>
    /// <param name="bitsPerPixel">The pixel depth.</param>
    /// <param name="width">image width.</param>
    /// <param name="height">image height.</param>
    /// <param name="shadingProcessor">The IPixelProcessor, pass null if there is none.</param>
    /// <param name="formatter">The image file formatter that defines the naming convention.</param>
    /// <returns>The name of the file where image is saved.</returns>
    string SaveAndReturnName(int channel, int wavelength, byte [] image, int siteX, int siteY, int bitsPerPixel, int width, int height, IPixelsProcessor shadingProcessor, IImageFileNameFormatter formatter);
  }
}
