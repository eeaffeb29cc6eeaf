namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides an import operation as well as general info about data that can
  /// be retrieved from a data source (for example the Tecan plugin instance) using an import operation.
  /// </summary>
  public interface IImportDataSource
  {
    /// <summary>
    /// A data source may provide one or more specific data features. When there are multiple features the id of one
    /// feature needs to be provided to the import data source so that the import operation
    /// returned by <see cref="CreateNewImportOperation" /> can retrieve data for the specific feature.
    /// </summary>
    /// <returns>
    /// The id of the feature. 0 if there is only one feature or null if the data source
    /// does not provide any specific feature and the created import operation is generic.
    /// </returns>
    int? GetFeatureId();
    /// <summary>
    /// Gets the name of the feature. Only used for informational purposes.
    /// </summary>
    /// <returns>The name of the feature.</returns>
    string GetFeatureName();
    /// <summary>
    /// Gets the name of the data source. Only used for informational purposes.
    /// </summary>
    /// <returns>The name of the data source.</returns>
    string GetSourceName();
    /// <summary>
    /// Creates and returns a new import operation to import data fro the <see cref="IImportDataSource"/> (for example a Tecan Plugin).
    /// The operation may be specific to one feature of the data source as indicated by <see cref="GetFeatureId"/>.
    /// </summary>
    /// <returns>A new import operation.</returns>
    IImportOperation CreateNewImportOperation();
  }
}
