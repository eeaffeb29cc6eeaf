namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
  /// <summary>
  /// Interface class for accessing SMM Calibration emission filter data, including pixel shifts and filter wheel positions
  /// for each filter defined. 
  /// </summary>
  public interface ISmmEmissionFilter
  {
    /// <summary>
    /// Gets the filter position (1, 2 or 3)
    /// </summary>
    FilterPosition Position { get; }

    /// <summary>
    /// Gets the filter X-Pixel Shift to apply to the center of the collection optics to optimize the image.
    /// </summary>
    int PixelShiftX { get; }

    /// <summary>
    /// Gets the filter Y-Pixel Shift to apply to the center of the collection optics to optimize the image.
    /// </summary>
    int PixelShiftY { get; }
  }
}
