namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides all information about how the well was scanned by the reader.
  /// Only applicable if wellscan readings were performed. Check <see cref="IReadMetaData.IsWellScan" />.
  /// </summary>
  public interface IWellScanMetaData
  {
    /// <summary>
    /// The density specifies how often wells are measured in X and Y direction.
    /// Any value greater than 0 specifies a fixed X, Y dimension, e.g.
    /// a density value of 25 specifies a fixed grid of 25 x 25 points per well
    /// regardless of the size of a well.
    /// A value of 0 specifies dynamic, i.e. the reader has chosen an appropriate grid
    /// for each well, which may result in different  a grid of points for each well.
    /// </summary>
    /// <returns>The density value.</returns>
    int GetWellPointsDensity();
    /// <summary>
    /// The scan pattern of a well measurement, e.g. "Spiral",
    /// "FireWheel", "MultipleSpiral", "ZigZag"
    /// </summary>
    /// <returns>The wellscan pattern.</returns>
    string GetWellScanPattern();
  }
}
