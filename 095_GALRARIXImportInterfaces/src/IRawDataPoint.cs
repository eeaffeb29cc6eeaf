using System.Collections.Generic;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// A value from a specific grid cell, which in turn may consist of well points induced by scan readings, multiple timepoints added by kinetic readings or multiple wavelengths induced by spectral readings.
  /// </summary>
  public interface IRawDataPoint
  {
    /// <summary>
    /// Indices echo the position requested from IImportPlateData.GetWellData.
    /// </summary>
    int GetRowIndex();
    int GetColIndex();
    int GetWellPointIndex();
    int GetTimePointIndex();
    int GetWavelengthIndex();
    double GetRawValue();
    /// <summary>
    /// The B variants carry a second reading and its time alongside the primary value.
    /// </summary>
    double GetRawValueB();
    double GetTime();
    double GetTimeB();
    double GetTemperature();
    /// <summary>
    /// Keys correspond to IImportPlateData.GetAdditionalDataIdentifiers.
    /// </summary>
    IDictionary<string, double> GetAdditionalValues();
  }
}
