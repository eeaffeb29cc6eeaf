using BelleRo.Utilities.Image;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface to apply post-processing to images during mini-max processing
  /// after application of DC/DF correction.
  /// </summary>
  public interface IPixelsProcessor
  {
    /// <summary>
    /// Transforms the input pixels.
    /// </summary>
    /// <param name="inputPixels">The input pixels.</param>
    /// <param name="wavelength">the wavelength of the channel being analyzed.</param>
    /// <returns>Pixels to which the transform has been applied.</returns>
    Pixels ProcessPixels(Pixels inputPixels, double wavelength);
  }
}
