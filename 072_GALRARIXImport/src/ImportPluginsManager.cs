/*
 * Collects every MEF-exported IImportDataSource through constructor injection, registers itself as
 * the IImportPluginsManager service and returns that same stored sequence to callers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using GALRARIX.Import.Interfaces;

namespace GALRARIX.Import
{
    [Export(typeof(IImportPluginsManager))]
    internal class ImportPluginsManager : IImportPluginsManager
    {
        private readonly IEnumerable<IImportDataSource> _importDataSources;

        /// <summary>
        /// ImportMany makes the container supply all matching exports as one sequence, which may be
        /// empty.
        /// </summary>
        [ImportingConstructor]
        public ImportPluginsManager([ImportMany] IEnumerable<IImportDataSource> importDataSources)
        {
            _importDataSources = importDataSources;
        }

        public IEnumerable<IImportDataSource> GetImportDataSources()
        {
            return _importDataSources;
        }
    }
}
