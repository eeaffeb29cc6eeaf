namespace GALRARIX.Import.FileBased.Interfaces
{
  /// <summary>
  /// One kind of importable file: its extension and description for the file dialog, the feature
  /// it belongs to and the parser that reads it.
  /// </summary>
  public interface IFileImportExtension
  {
    /// <summary>
    /// Gets the file extension, with or without the leading dot, e.g. ".txt" or "xml".
    /// </summary>
    string GetFileExtension();

    /// <summary>
    /// Gets the description shown in the file dialog filter.
    /// </summary>
    string GetFileDescription();

    /// <summary>
    /// Gets the id of the feature this import belongs to.
    /// </summary>
    int? GetFeatureId();

    /// <summary>
    /// Gets the name of the feature this import belongs to.
    /// </summary>
    string GetFeatureName();

    /// <summary>
    /// Gets a parser for files of this kind.
    /// </summary>
    IFileParser GetParser();
  }
}
