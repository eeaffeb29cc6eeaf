namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// BulkImport response from Database
    /// </summary>
    public class BulkImportResponse
    {
        /// <summary>
        /// Entry count
        /// </summary>
        public int entries { get; set; }
        /// <summary>
        /// Needed for deserialization of the reply.
        /// </summary>
        public BulkImportResponse()
        {
        }
    }
}
