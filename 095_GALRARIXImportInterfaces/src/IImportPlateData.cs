using System.Collections.Generic;
using GALRARIX.Import.Interfaces.Utility;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Holds the actual imported raw data which represents a 2D grid of rows and columns, whereas each cell may consist of well points induced by scan readings, multiple timepoints added by kinetic readings or multiple wavelengths induced by spectral readings.
  /// </summary>
  public interface IImportPlateData
  {
    /// <summary>
    /// Row and column counts bound the row and column indices passed to GetWellData, from 0 to
    /// count minus 1.
    /// </summary>
    int GetNumCols();
    int GetNumRows();
    /// <summary>
    /// Positions actually read; may cover fewer cells than rows times columns.
    /// </summary>
    IEnumerable<XYPair> GetReadWellPositions();
    /// <summary>
    /// Timepoint and wavelength counts bound the matching GetWellData indices, from 0 to count
    /// minus 1.
    /// </summary>
    int GetNumTimePoints();
    int GetNumWavelengths();

    /// <remarks> 
    /// Ok to return 0 - indicates Auto Dynamic.
    /// Only valid for wellscan experiments
    /// </remarks>
    int GetNumWellPoints();

    /// <remarks>
    /// Returned values are only valid of <c>GetNumWellPoints</c> returns a value greater than 0.
    /// </remarks>
    IEnumerable<XYPair> GetWellPointPositions();

    /// <remarks>
    /// The <c>wellPointIndex</c>, <c>timePointIndex,</c> and <c>wavelengthIndex</c> parameters
    /// may be set to -1 to indicate that these indices will be ignored.
    /// </remarks>
    IRawDataPoint GetWellData(int rowIndex, int colIndex, int wellPointIndex, int timePointIndex,
      int wavelengthIndex);
    /// <summary>
    /// Names of extra measured values, expected as keys in IRawDataPoint.GetAdditionalValues.
    /// </summary>
    IEnumerable<string> GetAdditionalDataIdentifiers();
    /// <summary>
    /// Lets callers know whether raw values can contain NaN or error entries before processing
    /// them.
    /// </summary>
    bool GetDataContainsNaNAndErrors();
  }
}
