namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Holds the data retrieved from the Tecan plugin using an import operation.
  /// </summary>
  public interface IImportData
  {
    /// <summary>
    /// Provides meta information about the imported data.
    /// </summary>
    /// <returns>The meta data of the imported data.</returns>
    IImportMetaData GetMetaData();
    /// <summary>
    /// Provides the actual imported reader data page containing rows of wells with well point, timepoints and wavelength data.
    /// Retrieving data from this data container uses row indices (0 - numRows-1), column indices (0 - numCols-1),
    /// well point indices (0 - numWellPoints-1), timepoint indices (0 - numTimePoints-1), and wavelength indices (0 - numWavelengths-1).
    /// (for example well scan data contains multiple well points per well position, timecourse data contain multiple timepoints,
    /// and spectrum scan data contain multiple wavelengths.)
    /// </summary>
    /// <returns>The container holding the actual imported data.</returns>
    IImportPlateData GetImportedPlateData();
  }
}
