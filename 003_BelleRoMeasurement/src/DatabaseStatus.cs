#region using statements

#endregion // using statements

namespace BelleRo.Measurement
{
    /// <summary>
    /// Enumeration of the states of the SQLite database.
    /// </summary>
    public enum DatabaseStatus
    {
        /// <summary>
        /// Value indicating that the database is not available due to an error
        /// </summary>
        Error, 

        /// <summary>
        /// Value indicating that the database needs to created
        /// </summary>
        Missing, 

        /// <summary>
        /// Value indicating that the database file is available
        /// </summary>
        Valid, 

        /// <summary>
        /// Value indicating that the database is missing additional dataset information
        /// </summary>
        NeedsPlaneInfo
    }
}
