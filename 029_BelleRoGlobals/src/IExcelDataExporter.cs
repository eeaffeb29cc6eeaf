using System.Collections.Generic;
using System.Data;

namespace BelleRo.Globals
{
    /// <summary>
    /// Initialize and Shutdown block on the external Excel process, so they should not run on the
    /// UI thread.
    /// </summary>
    public interface IExcelDataExporter
    {
        #region Interfaces

        /// <summary>
        /// Initializes the excel data exporter.  This function
        /// blocks until the Excel process is running.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Shuts down the excel data exporter. This function
        /// blocks until the Excel process is shutdown.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Exports the supplied data using the worksheet name provided
        /// </summary>
        /// <param name="worksheetName">Name of the worksheet</param>
        /// <param name="tables">The tables.</param>
        void ExportData(string worksheetName, IEnumerable<DataTable> tables);

        #endregion
    }
}
