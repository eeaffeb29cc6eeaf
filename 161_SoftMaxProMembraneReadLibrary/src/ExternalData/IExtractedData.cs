namespace SoftMaxPro.MembraneReadLibrary.ExternalData {
  /// <summary>
  /// Interface for the extracted data from the external dataset.
  /// </summary>
  public interface IExtractedData {
    /// <summary>
    /// The data in a two dimensional array.
    /// </summary>
    double[,] DataArray { get; }
  }
}
