namespace BelleRo.Measurement
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Provide data insert operations used to create new segmentation and measurement sets, and protects
    /// against concurrency by locking on all operations. 
    /// </summary>
    /// <remarks>
    /// This class works with a data base to provide transaction processing on the database. Transactions
    /// are committed to the database when EndMeasurementSet is called, Dispose is called, or the Garbage 
    /// Collector calls Dispose after the object has been marked for collection. Some diagnostic information 
    /// might be lost if you are not certified to collect performance data, or if your build is compiled 
    /// for release. 
    /// </remarks>
    [CLSCompliant(false)]
    public class ThreadSafeDataInserter : DataInserterBase
    {
        #region Constants
        /// <summary>
        /// The key used for the journal mode setting in app.config.
        /// </summary>
        private const string _SqLiteJournalModeSettingKey = "SQLiteJournalMode";

        /// <summary>
        /// Format for PRAGMA command for SETTING the journal mode
        /// </summary>
        /// <remarks>Note that ExecuteNonQuery when called with a PRAGMA journal_mode.. string is the only
        /// way to actually SET and get the PRAGMA value. 
        /// </remarks>
        private const string _SqlitePragmaJournalModeFormat = "PRAGMA journal_mode = {0}";

        /// <summary>
        /// Default SQLite journal mode.
        /// </summary>
        private const string _SqliteJournalModeDefault = "DELETE";
        #endregion
        #region Fields
        /// <summary>
        /// An exclusion lock for multithreading synchronization. 
        /// </summary>
        private readonly object _measurementLock = new object();

        /// <summary>
        /// Pragma command for journal mode in SQLite
        /// </summary>
        private static string s_sqliteJournalModeCommand;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the ThreadSafeDataInserter class. 
        /// </summary>
        /// <param name="manager">A manager for the dataset being built. </param>
        public ThreadSafeDataInserter(DatasetMeasurementManager manager)
            : base(manager, true)
        {
            // The journal mode command is built before the first connection is opened, because
            // _GetConnection runs it on every connection.
            _CheckStaticConfiguration();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts a new Measurement Set
        /// </summary>
        /// <remarks>All new processed measurements are stored in an effective transaction in the database 
        /// until EndMeasurementSet is called, or Dispose is called, or the Dispose method is automatically
        /// called by the Garbage Collector when the DataInserter is released.
        /// 
        /// Thread Safety: This member is not thread safe. Consumers should attempt only one operation 
        /// at a time.</remarks>
        /// <param name="uniqueId">Unique Id of the measurement set.  This value is recorded to the database, but must be unique
        /// in the database and will matter only to outside sources, such as MetaXpress, that use the value
        /// for database work synchronization and maintenance. 
        /// </param>
        /// <param name="transformDisplayName">
        /// Display name of transform. 
        /// </param>
        /// <param name="desiredMeasurementName">A desired name of the new measurement set.  This value can be null, in which
        /// case the default name will be used that associates the current date and time to the name.
        /// </param>
        /// <param name="description">Description of the measurement set.  This value can be null. </param>
        /// <returns>Database Id of the created measurement set.  The ID is unique in the database.  This value
        /// does not have to be tracked.</returns>
        /// <exception cref="MeasurementFailureException">An attempt to call this method before 
        /// EndMeasurementSet has been called on a previous measurement set.</exception>
        /// <exception cref="ArgumentException">One of the string parameters was invalid because it was too 
        /// long, empty, or contained invalid characters.</exception>
        /// <exception cref="Microsoft.Win32.Win32Exception">System level exception, or other native data 
        /// source level exception.</exception>
        public override long StartMeasurementSet(string uniqueId, string transformDisplayName,
            string desiredMeasurementName, string description)
        {
            // One lock covers all the work, so start, add and end calls from different threads are
            // serialized on shared inserter state.
            lock (_measurementLock)
            {
                // Each operation opens and disposes its own connection. No connection is kept
                // between calls.
                using (var connection = _GetConnection())
                {
                    DoStartMeasurementSet(connection, uniqueId, transformDisplayName, desiredMeasurementName, description);
                    return CurrentMeasurementSetId;
                }
            }
        }

        /// <summary>
        /// End the creation process on the current measurement set, and save the data to the database.
        /// </summary>
        /// <remarks>This method can be called many times, and each time will indicate that the 
        /// measurement set is completed until another call to StartMeasurementSet.</remarks>
        /// <exception cref = "MeasurementFailureException">Measurement inserter is in a bad state.</exception>
        public override void EndMeasurementSet()
        {
            lock (_measurementLock)
            {
                using (var connection = _GetConnection())
                {
                    DoEndMeasurementSet(connection);
                }
            }
        }

        /// <summary>
        /// Insert data prepared by an algorithm component or section of code into the current measurements 
        /// set. 
        /// </summary>
        /// <remarks>
        /// The new data is not committed and actually placed into the ultimate destination until a call
        /// to EndMeasurementSet occurs or the object is released by the Garbage Collector.
        /// 
        /// Thread Safety: This method is thread safe. Thread safety is built into this class and additional 
        /// thread safety is not required by the consumer.
        /// </remarks>
        /// <param name="location">
        /// Description of the location of the plane that the analysis was performed on</param>
        /// <param name="inputParameters">
        /// Input parameters to attach to the measurements. This can be null to elide this portion of insert
        /// data. 
        /// </param>
        /// <param name="objectMeasurementLabels">
        /// Headers each column of data. This can be null to elide the object measurement data portion of
        /// insert data, in which case the objectMeasurementResults parameter is also required to be null.
        /// The data may be null when headers are included to allow the recording of table definition
        /// information. </param>
        /// <param name="objectMeasurementResults">
        /// Data elements being applied to the measurement set in transaction. This can be null to elide 
        /// this portion of insert data, in which case the objectMeasurementLabels parameter is also required 
        /// to be null. 
        /// </param>
        /// <param name="resultSegmentations">
        /// The result Segmentations. </param>
        /// <exception cref="MeasurementFailureException">Insert data for measurements is in an invalid state.</exception>
        /// Thrown when the method is called before StartMeasurementSet or after EndMeasurementSet, or when the
        /// method has already been called on the current Measurement set. 
        /// <exception cref="ArgumentNullException">
        /// Null arguments
        /// </exception> 
        /// <exception cref="ArgumentException">
        /// parameters is null and objectMeasurementResults -or- objectMeasurementResults is null and
        /// objectMeasurementLabels is not, or parameter values were inappropriate. 
        /// </exception>
        public void AddPlaneMeasurements(
            PlaneLocation location,
            ParameterSuite inputParameters,
            IList<ObjectMeasurementHeader> objectMeasurementLabels,
            IList<double[]> objectMeasurementResults,
            IEnumerable<PlaneSegmentation> resultSegmentations)
        {
            lock (_measurementLock)
            {
				// This check runs before a connection is opened, so an out-of-order call fails
				// without touching the database.
				if (!MeasurementSetInProgress)
				{
					throw new MeasurementFailureException("ThreadSafeDataInserter failed. Cannot AddPlaneMeasurements before StartMeasurementSet has been called.");
				}
                
                if ((objectMeasurementResults == null) != (objectMeasurementLabels == null))
                {
                    throw new ArgumentNullException(objectMeasurementResults == null ? "objectMeasurementResults" : "objectMeasurementLabels");
                }

                using (var connection = _GetConnection())
                {
                    // The plane opens first, because input, measurement and segmentation inserts
                    // all need the current plane ID.
                    DoStartPlane(connection, location.ZStep, location.TimeStep, location.ChannelStep, location.StageStep);

                    if (inputParameters != null)
                    {
                        DoAddInputParameters(connection, inputParameters);
                    }
                
                    // Labels and results must be given together. One without the other throws
                    // before the plane is started.
                    if (objectMeasurementResults != null)
                    {
                        DoAddObjectMeasurements(connection, objectMeasurementLabels, objectMeasurementResults);
                    }

                    if (resultSegmentations != null)
                    {
                        // Null entries in the sequence are skipped instead of making
                        // DoAddSegmentation throw.
                        foreach (var s in from s in resultSegmentations where s != null select s)
                        {
                            DoAddSegmentation(connection, s);
                        }
                    }

                    // If any step above throws, EndPlane is skipped and the plane stays open.
                    // Later StartPlane and EndMeasurementSet calls will then throw.
                    EndPlane();
                }
            }
        }

        /// <summary>
        /// Gets a database connection with the proper settings already applied.
        /// </summary>
        /// <returns>A database connection, which must eventually be disposed.</returns>
        private DbConnection _GetConnection()
        {
            var connection = Manager.GetDbConnection();

            // Apply the configured SQLite journal mode to the connection.
            using (var command = connection.CreateCommand())
            {
                // The journal mode is set on every new connection, because SQLite keeps this
                // setting per connection.
                command.CommandText = s_sqliteJournalModeCommand;
                command.ExecuteNonQuery();
            }

            return connection;
        }

        /// <summary>
        /// Prepares static resources specific to this instance that must exist when constructing.
        /// </summary>
        private void _CheckStaticConfiguration()
        {
            // The static command is built only once per process. Changes to the app setting after
            // the first construction are not picked up.
            if (string.IsNullOrWhiteSpace(s_sqliteJournalModeCommand))
            {
                var journalModeSetting = ConfigurationManager.AppSettings[_SqLiteJournalModeSettingKey];

                // If no value is set, the default is DELETE
                s_sqliteJournalModeCommand = string.Format(
                    CultureInfo.InvariantCulture,
                    _SqlitePragmaJournalModeFormat,
                    string.IsNullOrWhiteSpace(journalModeSetting) ? _SqliteJournalModeDefault : journalModeSetting);
            }
        }
        #endregion
    }
}
