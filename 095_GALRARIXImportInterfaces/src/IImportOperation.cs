using System.Collections.Generic;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Provides data to be imported.
  /// </summary>
  public interface IImportOperation
  {
    /// <summary>
    /// Gets the name of the operation.
    /// </summary>
    /// <returns>The name of the operation.</returns>
    string GetOperationName();

    /// <summary>
    /// Imports the specified data identified by a parameter.
    /// May open dialogs if necessary.
    /// </summary>
    /// <param name="parameter">The parameter used to import specific data.</param>
    /// <returns>An enumeration of import data.</returns>
    /// <exception cref="ImportException">If the import failed.</exception>
    IEnumerable<IImportData> Import(string[] parameter);
  }
}
