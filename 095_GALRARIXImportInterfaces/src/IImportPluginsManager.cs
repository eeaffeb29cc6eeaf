using System.Collections.Generic;

namespace GALRARIX.Import.Interfaces
{
  /// <summary>
  /// Responsible to assemble all active import plugins.
  /// </summary>
  public interface IImportPluginsManager
  {
    /// <summary>
    /// The list of assembled import data sources.
    /// </summary>
    /// <returns>The import data sources.</returns>
    IEnumerable<IImportDataSource> GetImportDataSources();
  }
}
