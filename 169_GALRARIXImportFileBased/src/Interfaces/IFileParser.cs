using System.Collections.Generic;

using GALRARIX.Import.Interfaces;

namespace GALRARIX.Import.FileBased.Interfaces
{
  /// <summary>
  /// Reads one import file into import data.
  /// </summary>
  public interface IFileParser
  {
    /// <summary>
    /// Parses the given file.
    /// </summary>
    /// <param name="filePath">The path of the file to parse.</param>
    /// <returns>The data read from the file.</returns>
    /// <exception cref="ImportException">If the file cannot be parsed.</exception>
    IEnumerable<IImportData> ParseFile(string filePath);
  }
}
