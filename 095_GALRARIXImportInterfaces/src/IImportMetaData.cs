using System.Collections.Generic;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides all additional information about the imported data besides actual reader values and the data source itself.
  /// Allows concrete import plugins to store information about the imported data which is not covered
  /// with the general master data import concept. This may be useful if the data container contains a specificly formatted name.
  /// </summary>
  public interface IImportMetaData
  {
    /// <summary>
    /// Descriptive information about the source of the data.
    /// Most concrete import plugins will use this information to store the file path of the experiment file.
    /// </summary>
    /// <returns>The source information.</returns>
    string GetSourceInformation();
    /// <summary>
    /// The name of the data container concrete import plugins use to store the tecan file name.
    /// </summary>
    /// <returns>The name of the original data container.</returns>
    string GetDataContainerName();
    /// <summary>
    /// Provides some specific meta information about how the reader instrument measured the data.
    /// </summary>
    /// <returns>The read meta data.</returns>
    IReadMetaData GetReadMetaData();
    /// <summary>
    /// Provides some specific meta information how often and when readings have been performed.
    /// Only applicable if kinetic readings were performed. Check <see cref="IReadMetaData.IsKineticData" />.
    /// </summary>
    /// <returns>The timepoint meta data.</returns>
    ITimePointMetaData GetTimePointMetaData();
    /// <summary>
    /// Provides some specific meta infromation how wavelengths were selected.
    /// Only applicable if spectral readings were performed. Check <see cref="IReadMetaData.IsSpectralData" />.
    /// </summary>
    /// <returns>The wavelength meta data.</returns>
    IWavelengthMetaData GetWavelengthMetaData();
    /// <summary>
    /// Provides some specific meta infromation how the well was scanned by the reader (e.g. in a spiral pattern).
    /// Only applicable if a well scan reading was performed. Check <see cref="IReadMetaData.IsWellScan" />.
    /// </summary>
    /// <returns>The well scan meta data.</returns>
    IWellScanMetaData GetWellScanMetaData();
    /// <summary>
    /// Gets all name value pairs representing raw reader measurement values.
    /// </summary>
    /// <returns>The name value pairs of raw reader measurement parameters.</returns>
    IEnumerable<KeyValuePair<string, string>> GetNameValuePairs();

    /// <summary>
    /// Provides raw values from the experiment file "SpectrumFormulaSystemArchive" XML.
    /// </summary>
    /// <returns>Raw values from the experiment file "SpectrumFormulaSystemArchive" XML.</returns>
    IEnumerable<KeyValuePair<string, string>> GetFormulaSystemValues();
  }
}
