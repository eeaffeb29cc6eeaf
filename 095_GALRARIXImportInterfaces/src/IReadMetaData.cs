namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides all information about how the reader instrument measured the data.
  /// </summary>
  public interface IReadMetaData
  {
    string GetReadMode();
    /// <summary>
    /// These flags select which meta data sections of IImportMetaData are applicable.
    /// </summary>
    bool IsEndPointData();
    bool IsKineticData();
    bool IsSpectralData();
    bool IsWellScan();
    string GetMeasurementUnit();
    string GetVariantUnit();
  }
}
