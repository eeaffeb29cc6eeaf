namespace BelleRo.Measurement
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Provides data insert operations used to create new segmentation and measurement sets. 
    /// </summary>
    /// <remarks>
    /// This class works with a data base to provide transaction processing on the database. Transactions
    /// are committed to the database when EndMeasurementSet is called, Dispose is called, or the Garbage 
    /// Collector calls Dispose after the object has been marked for collection. Some diagnostic information 
    /// might be lost if you are not certified to collect performance data, or if your build is compiled 
    /// for release. 
    /// </remarks>
    [CLSCompliant(false)]
    public abstract class DataInserterBase : IDisposable
    {
        #region Fields
        /// <summary>
        /// An identifier for the next measurement to use. 
        /// </summary>
        private long _nextMeasurementId = 1;

        /// <summary>
        /// An identifier for the next segmentation blob to use. 
        /// </summary>
        private long _nextSegmentationBlobId = 1;

        /// <summary>
        /// Tables of segmentation extra data for plan info to segmentation IDs. 
        /// </summary>
        private DataTable _segmentationTable;

        /// <summary>
        /// A holding table for recently added segmentation information. 
        /// </summary>
        private DataTable _segmentationBlobTable;

        /// <summary>
        /// True if the inserter terminate normally. 
        /// </summary>
        private bool _inserterTerminatedNormally;

        /// <summary>
        /// Soft cache of headers, used strictly to make sure that we don't change the headers somewhere. 
        /// </summary>
        private List<ObjectMeasurementHeader> _cachedMeasurementHeaders;

        /// <summary>
        /// Table of input data that includes input.
        /// </summary>
        private DataTable _inputsTable;

        /// <summary>
        /// Table of input data. 
        /// </summary>
        private DataTable _measurementsTable;

        /// <summary>
        /// List denoting which measurements are for classification. 
        /// </summary>
        private IList<bool> _measurementIsClassification;

        /// <summary>
        /// Database information for the max Object Id. 
        /// </summary>
        private long _maxObjectId;

        /// <summary>
        /// Current plane Info record for whatever plane or channel being evaluated.
        /// </summary>
        private long? _currentPlaneInfoId;

        /// <summary>
        /// A flag to denote whether or not Dispose has been called. 
        /// </summary>
        private bool _alreadyDisposed;

        #endregion
        #region Properties
        /// <summary>
        /// Gets the manager that contains the description of measurement archive contents. 
        /// </summary>
        protected DatasetMeasurementManager Manager { get; private set; }

        /// <summary>
        /// Gets a value indicating whether or not a measurement is in the middle of having been created. 
        /// </summary>
        protected bool MeasurementSetInProgress { get; private set; }

        /// <summary>
        /// Gets the ID of the measurement set being created. 
        /// </summary>
        protected long CurrentMeasurementSetId { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not object ID values are required to be unique
        /// across all planes. 
        /// </summary>
        /// <remarks>
        /// If this value is true, the object IDs values listed in <see cref="ObjectMeasurementHeader"/> 
        /// collections will be modified to be unique over planes with a specific stage, time, and z values.
        /// The modification is an increment in the Object ID values. 
        /// If false, the object ID values will not be modified. <see cref="ObjectMeasurementHeader"/>
        /// structures and CSV files are never modified to maintain unique object IDs, only the actual data
        /// as stored in the database.
        /// </remarks>
        public bool RenumberObjectIdPerPlane { get; set; }
        #endregion

        #region Constructors and Factories
        /// <summary>
        /// Initializes a new instance of the DataInserterBase class. 
        /// </summary>
        /// <param name="manager">A manager for the dataset being built. </param>
        /// <param name="renumberObjectsPerPlane">
        /// True to renumber objects consequtively across all planes. </param>
        internal DataInserterBase(DatasetMeasurementManager manager, bool renumberObjectsPerPlane)
        {
            // A null manager is rejected here, so later code can use Manager without checking it,
            // apart from the extra check in Dispose.
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            Manager = manager;

            // The base class only stores this flag. ThreadSafeDataInserter always passes true, so
            // its object IDs are always offset across planes.
            RenumberObjectIdPerPlane = renumberObjectsPerPlane;
        }
        #endregion Constructors and Factories
        #region Methods
        /// <summary>
        /// Starts a new Measurement Set. 
        /// </summary>
        /// <param name="uniqueId">
        /// Unique Id of the measurement set.  This value is recorded to the database, but must be unique
        /// in the database and will matter only to outside sources, such as MetaXpress, that use the value
        /// for database work synchronization and maintenance. 
        /// </param>
        /// <param name="transformDisplayName">
        /// Display name of transform. 
        /// </param>
        /// <param name="desiredMeasurementName">
        /// A desired name of the new measurement set.  This value can be null. 
        /// </param>
        /// <param name="description">
        /// Description of the measurement set.  This value can be null. 
        /// </param>
        /// <returns>
        /// Database Id of the created measurement set. 
        /// </returns>
        public abstract long StartMeasurementSet(
            string uniqueId, string transformDisplayName, string desiredMeasurementName, string description);

        /// <summary>
        /// Start a new measurement set. 
        /// </summary>
        /// <remarks>
        /// This is a wrapper for the more complex call with the same name that provides two parameters and leaves the
        /// rest set to their null defaults. 
        /// </remarks>
        /// <param name="uniqueId">
        /// Unique Id of the measurement set.  This value is recorded to the database, but must be unique
        /// in the database and will matter only to outside sources, such as MetaXpress, that use the value
        /// for database work synchronization and maintenance. 
        /// </param>
        /// <param name="transformDisplayName">
        /// Display name of transform. 
        /// </param>
        /// <exception cref="MeasurementFailureException">
        /// The StartMeasurementSet method of the DataInserter has been called more than once, and the previous
        /// data set was not formally completed with a call to EndMeasurementSet. 
        /// </exception>
        /// <exception cref="ArgumentException">
        /// One of the string parameters was invalid because it was too long, empty, or contained invalid
        /// characters. 
        /// </exception>
        public void StartMeasurementSet(string uniqueId, string transformDisplayName)
        {
            try
            {
                // Only ArgumentException is wrapped. MeasurementFailureException and other errors
                // from the override reach the caller as they are.
                StartMeasurementSet(uniqueId, transformDisplayName, null, null);
            }
            catch (ArgumentException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continued);
                throw new ArgumentException("Failed to add measurement set due to bad argument", e);
            }
        }

        /// <summary>
        /// Starts a new Measurement Set. 
        /// </summary>
        /// <remarks>
        /// <para>
        /// All new processed measurements are stored in an effective transaction in the database until
        /// EndMeasurementSet is called, or Dispose is called, or the Dispose method is automatically
        /// called by the Garbage Collector when the DataInserter is released. </para>
        /// <para>
        /// Thread Safety: This member is not thread safe. Consumers should attempt only one operation at a
        /// time. 
        /// </para>
        /// </remarks>
        /// <param name="connection">
        /// The Data base connection. 
        /// </param>
        /// <param name="uniqueId">
        /// Unique Id of the measurement set.  This value is recorded to the database, but must be unique
        /// in the database and will matter only to outside sources, such as MetaXpress, that use the value
        /// for database work synchronization and maintenance. 
        /// </param>
        /// <param name="transformDisplayName">
        /// Display name of transform. 
        /// </param>
        /// <param name="desiredMeasurementName">
        /// A desired name of the new measurement set.  This value can be null, in which
        /// case the default name will be used that associates the current date and time to the name. 
        /// </param>
        /// <param name="description">
        /// Description of the measurement set.  This value can be null. 
        /// </param>
        /// <exception cref="MeasurementFailureException">
        /// An attempt to call this method before EndMeasurementSet has been called on a previous measurement
        /// set.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// One of the string parameters was invalid because it was too long, empty, or contained invalid
        /// characters. 
        /// </exception>
        /// <exception cref="Microsoft.Win32.Win32Exception">
        /// System level exception, or other native data source level exception. 
        /// </exception>
        protected void DoStartMeasurementSet(
            DbConnection connection,
            string uniqueId,
            string transformDisplayName,
            string desiredMeasurementName,
            string description)
        {
            // Only one set may be open at a time. A second start without an end throws rather than
            // dropping the first set's state.
            if (MeasurementSetInProgress)
            {
                throw new MeasurementFailureException(
                    "Cannot initiate insert processing, it has already been started.");
            }

            try
            {
                CurrentMeasurementSetId = MeasurementCore.AddMeasurementSet(
                    connection, uniqueId, transformDisplayName, desiredMeasurementName, description);
                // The in-progress flag is set only after AddMeasurementSet returns. If that call
                // throws, the inserter stays idle and a new start can be tried.
                MeasurementSetInProgress = true;
            }
            catch (ArgumentException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continued);
                throw new ArgumentException("Failed to add measurement set due to bad argument", e);
            }
        }

        /// <summary>
        /// End the creation process on the current measurement set, and save the data to the database. 
        /// </summary>
        /// <remarks>
        /// This method can be called many times, and each time will indicate that the measurement set 
        /// is completed until another call to StartMeasurementSet. </remarks>
        public abstract void EndMeasurementSet();

        /// <summary>
        /// Ends the current measurement set. 
        /// </summary>
        /// <param name="connection">Data base connection. </param>
        /// <exception cref="MeasurementFailureException">
        /// There was no previous call to StartMeasurementSet to initiate the process, and nothing to end. 
        /// </exception>
        protected void DoEndMeasurementSet(DbConnection connection)
        {
            // An open plane is checked first. Ending the set while a plane is open throws, and the
            // set stays in progress.
            if (_currentPlaneInfoId != null)
            {
                throw new MeasurementFailureException(
                    "Cannot call EndMeasurementSet on the DataInserter when there is an outstanding EndPlane call.");
            }

            if (!MeasurementSetInProgress)
            {
                throw new MeasurementFailureException(
                    "Cannot call EndMeasurementSet without a previous matching StartMeasurementSet call.");
            }

            try
            {
                // Indexes are built once per set, after all rows are inserted. This keeps per-row
                // inserts from paying the index cost.
                MeasurementCore.IndexMeasurementTables(connection, CurrentMeasurementSetId);
                Manager.MeasurementSetsChanged();
                // The set ID is a long but is cast to int here. IDs above int.MaxValue would wrap.
                Manager.SelectMeasurementSetById((int)CurrentMeasurementSetId);
                // This flag is set only after indexing and manager notification succeed. Dispose
                // reads it to decide whether the manager still needs a change notice.
                _inserterTerminatedNormally = true;
            }
            finally
            {
                // The finally block resets the in-progress state even when indexing fails, so the
                // next StartMeasurementSet is not blocked. Clearing the cached tables and headers
                // lets the next set write its own inputs, measurement and segmentation tables.
                _inputsTable = null;
                _measurementsTable = null;
                _cachedMeasurementHeaders = null;
                _measurementIsClassification = null;
                _segmentationTable = null;
                _segmentationBlobTable = null;
                MeasurementSetInProgress = false;
            }
        }

        /// <summary>
        /// Add input parameters to the current measurement set. 
        /// </summary>
        /// <param name="connection">Data base connection. </param>
        /// <param name="parameters">Parameters to insert. </param>
        protected void DoAddInputParameters(DbConnection connection, ParameterSuite parameters)
        {
            if (!MeasurementSetInProgress)
            {
                throw new MeasurementFailureException(
                    "Cannot insert input parameters before StartMeasurementSet has been called.");
            }

            // An empty suite returns before the inputs table is created. A later non-empty suite
            // in the same set can then still be recorded.
            if (parameters.Count == 0)
            {
                return;
            }

            // Inputs are written once per set. The first non-empty suite becomes the single row,
            // and later calls in the same set are ignored, even if their values differ.
            if (_inputsTable == null)
            {
                var tableName = DbConstants.GetMeasurementInputsTableName(CurrentMeasurementSetId);
                _inputsTable = new DataTable(tableName) { Locale = CultureInfo.InvariantCulture };
                _SuiteToColumns(parameters, _inputsTable);

                var newRow = _inputsTable.NewRow();
                int column = 0;
                // Values are placed by position, so this loop must visit ValueParameters in the
                // same order that _SuiteToColumns added their columns. Both walk the suite in its
                // own order and skip the same non-value parameters.
                foreach (var p in parameters.OfType<ValueParameter>())
                {
                    newRow[column++] = p.GetValueAsObject();
                }

                _inputsTable.Rows.Add(newRow);
                MeasurementCore.InsertTable(connection, _inputsTable);
            }
        }

        /// <summary>
        /// Add segmentation description to a plane. 
        /// </summary>
        /// <param name="connection">Data base connection. </param>
        /// <param name="planeSegmentation">A segmentation instance that describes the segmentation of a plane. </param>
        protected void DoAddSegmentation(DbConnection connection, PlaneSegmentation planeSegmentation)
        {
            if (planeSegmentation == null)
            {
                throw new ArgumentNullException("planeSegmentation");
            }
            
            // Segmentation must be attached to an open plane, because the plane's ID is used below
            // to find its sibling planes.
            if (_currentPlaneInfoId == null)
            {
                throw new MeasurementFailureException(
                    "Cannot call AddSegmentation without first calling a matching StartPlane.");
            }

            byte[] dataBytes;
            using (var byteStream = new MemoryStream())
            {
                // The writer must be disposed before ToArray reads the stream. Otherwise buffered
                // XML would be missing from the blob.
                using (var xmlOut = XmlWriter.Create(byteStream))
                {
                    xmlOut.WriteStartDocument();
                    planeSegmentation.WriteXml(xmlOut);
                    xmlOut.WriteEndDocument();
                    xmlOut.Flush();
                }

                byteStream.Position = 0;
                dataBytes = byteStream.ToArray();
                // An empty blob is rejected, so every stored segmentation row refers to real XML
                // data.
                if (dataBytes.Length < 1)
                {
                    throw new MeasurementFailureException("PlaneSegmentation XML output is empty");
                }
            }

            if (_segmentationTable == null)
            {
                _segmentationTable = _CreateSegmentationTable();
            }

            // Blob IDs count up from 1 for each inserter instance and are never reused. One blob
            // can be referenced by several plane rows.
            var blobId = _nextSegmentationBlobId++;

            // This query finds every plane with the same z, time and stage step as the current
            // plane, which covers all of its channels. For example, if plane 7 sits at z=2, t=0,
            // stage=1 and there are three channels, three plane IDs come back, and all of them are
            // linked to one blob.
            var sql = string.Format(
                CultureInfo.InvariantCulture, 
                "SELECT {0} FROM {1} p " + 
                "JOIN (SELECT {2},{3},{4} FROM {1} WHERE {0}={5}) x " +
                "ON (p.{2} = x.{2}) AND (p.{3}= x.{3}) AND (p.{4} = x.{4})",
               DbConstants.PlaneInfoId.Name, 
               DbConstants.PlaneInfoTable, 
               DbConstants.ZStep.Name, 
               DbConstants.TimeStep.Name, 
               DbConstants.StagePositionStep.Name,
               _currentPlaneInfoId);
            var planeInfoTable = MeasurementCore.ExecuteQueryWithTableResult(connection, sql);

            foreach (DataRow r in planeInfoTable.Rows)
            {
                int column = 0;
                var row = _segmentationTable.NewRow();
                row[column++] = r[DbConstants.PlaneInfoId.Name];
                row[column] = blobId;
                _segmentationTable.Rows.Add(row);
            }

            // The link rows are written before the blob row, so links and blob are stored in two
            // separate inserts.
            MeasurementCore.InsertTable(connection, _segmentationTable);
            // The row buffers are cleared after each insert, so the same DataTable schema can be
            // reused without rows being inserted twice.
            _segmentationTable.Rows.Clear();

            if (_segmentationBlobTable == null)
            {
                _segmentationBlobTable = _CreateSegmentationBlobTable();
            }

            var newRow = _segmentationBlobTable.NewRow();
            int newColumn = 0;
            newRow[newColumn++] = blobId;
            newRow[newColumn] = dataBytes;
            _segmentationBlobTable.Rows.Add(newRow);
            MeasurementCore.InsertTable(connection, _segmentationBlobTable);
            _segmentationBlobTable.Rows.Clear();
        }

        /// <summary>
        /// Add inserts of object measurement data to the current measurement transaction.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Insert data prepared by an algorithm component or section of code into the current measurements
        /// set.  The new data is not committed and actually placed into the ultimate destination until a
        /// call to EndMeasurementSet occurs or the object is released by the Garbage Collector.
        /// </para>
        /// <para>
        ///     Thread Safety: This method is not thread safe. Thread safety must be imposed by the
        ///     consumer.
        /// </para>
        /// </remarks>
        /// <param name="connection">The Data base connection. </param>
        /// <param name="headers">
        /// The headers. 
        /// </param>
        /// <param name="data">
        /// Data to associate to the specified headers. 
        /// </param>
        /// <exception cref="MeasurementFailureException">
        /// Insert data for measurements is in an invalid state. </exception> 
        protected void DoAddObjectMeasurements(DbConnection connection, IList<ObjectMeasurementHeader> headers, IList<double[]> data)
        {
            // This holds the largest renumbered object ID seen in this call. It becomes the offset
            // for the next plane.
            var renumberOffset = 0L;
            if (headers == null)
            {
                throw new ArgumentNullException("headers");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (headers.Count == 0)
            {
                throw new ArgumentException("The headers argument must contain at least one value.");
            }

            // Only the first row's width is checked. Later rows are assumed to have the same
            // length as the headers, and a longer row would overrun the columns.
            if (data.Count > 0)
            {
                if (data[0].Length == 0)
                {
                    throw new ArgumentException("The data argument must contain at least one column.");
                }

                if (data[0].Length != headers.Count)
                {
                    throw new ArgumentException(
                        "The headers and data arguments cannot have different numbers of columns.");
                }
            }
            
            if (_currentPlaneInfoId == null)
            {
                throw new MeasurementFailureException(
                    "Cannot call AddObjectMeasurements without first calling a matching StartPlane.");
            }

            // The table schema comes from the first headers seen in the set. Every later call must
            // match them, which the checks below enforce.
            if (_measurementsTable == null)
            {
                _measurementsTable = this._CreateTableUsingObjectMeasurementHeaderCollection(headers);
            }

            if (_cachedMeasurementHeaders == null)
            {
                _cachedMeasurementHeaders = new List<ObjectMeasurementHeader>(headers);
            }

            if (_cachedMeasurementHeaders.Count != headers.Count)
            {
                throw new MeasurementFailureException(
                    "All measurement data insert requests must have the same number of columns.");
            }

            // Names and classifier flags are compared by position, so a reordered header list is
            // rejected even when it has the same names.
            if (_cachedMeasurementHeaders.Where((t, i) => 
                    t.MeasurementName != headers[i].MeasurementName ||
                    t.IsClassifier != headers[i].IsClassifier).Any())
            {
                throw new MeasurementFailureException(
                    "Header names and types must match exactly on all measurement data insert requests.");
            }    

            if (_measurementIsClassification == null)
            {
                _measurementIsClassification = (from h in headers select h.IsClassifier).ToList();
            }

            foreach (var row in data)
            {
                var newRow = _measurementsTable.NewRow();
                int column = 0;

                newRow[column++] = _nextMeasurementId++;
                // Column 0 holds the object ID as a double. The cast truncates any fraction.
                var objectId = (long)row[0];
                // With renumbering on, each plane's IDs are shifted by the highest ID stored so
                // far. For example, if plane 1 has IDs 1 to 5, then plane 2's IDs 1 to 3 are
                // stored as 6 to 8, and the next offset becomes 8.
                if (RenumberObjectIdPerPlane)
                {
                    objectId += _maxObjectId;
                    if (objectId > renumberOffset)
                    {
                        renumberOffset = objectId;
                    }
                }

                newRow[column++] = objectId;
                newRow[column++] = _currentPlaneInfoId;

                // There is no current capability to create any MultiPlaneIds in this model
                newRow[column++] = DBNull.Value;
                // The unshifted per-plane ID is kept in the segmentation object ID column, so rows
                // can still be matched to the plane's own outlines.
                newRow[column++] = row[0];

                for (var r = 1; r < row.Length; r++)
                {
                    // A classifier value is stored as true for any value other than exactly 0.0.
                    // NaN is stored as true.
                    if (_measurementIsClassification[r])
                    {
                        newRow[column++] = !row[r].Equals(0.0);
                    }
                    else
                    {
                        newRow[column++] = row[r];
                    }
                }

                _measurementsTable.Rows.Add(newRow);
            }

            MeasurementCore.InsertTable(connection, _measurementsTable);
            _measurementsTable.Rows.Clear();
            // If no rows were supplied, or renumbering is off, this resets the offset to 0. The
            // next plane's IDs would then start again without the previous offset.
            _maxObjectId = renumberOffset;
        }

        /// <summary>
        /// End the current plane measurement scope. 
        /// </summary>
        public void EndPlane()
        {
            if (_currentPlaneInfoId == null)
            {
                throw new MeasurementFailureException(
                    "Cannot call EndPlane without previously calling a matching StartPlane.");
            }

            if (!MeasurementSetInProgress)
            {
                throw new MeasurementFailureException(
                    "Cannot call EndPlane without first having called StartMeasurementSet and StartPlane.");
            }

            // Only the plane marker is cleared. Nothing is written to the database here.
            _currentPlaneInfoId = null;
        }

        /// <summary>
        /// Prepare the database for storing plane data from the subsequent measurement processing. 
        /// </summary>
        /// <remarks>
        /// This method is required to start a measurement processing scope on a specific plane. The 
        /// client must pass in plane location data to differentiate the measurement of the plane from 
        /// other planes that may be converted using the same measurement operations. 
        /// </remarks>
        /// <param name="connection">
        /// The Data base connection. 
        /// </param>
        /// <param name="zStep">The z-depth of the plane being measured. </param>
        /// <param name="timeStep">The time of the plane being measured.  The start time is zero. </param>
        /// <param name="channelStep">The imaging channel of the plane, used for fluorimetry. </param>
        /// <param name="stageStep">The stage position of the plane being measured. </param>
        /// <exception cref="MeasurementFailureException">
        /// There was an improper call into DataInserter whereby a call structure for insert operations
        /// was not followed. 
        /// </exception>
        protected void DoStartPlane(DbConnection connection, int zStep, int timeStep, int channelStep, int stageStep)
        {
            if (!MeasurementSetInProgress)
            {
                throw new MeasurementFailureException(
                    "Data inserter failure. Cannot StartPlane before StartMeasurementSet has been called.");
            }

            if (_currentPlaneInfoId != null)
            {
                throw new MeasurementFailureException(
                    "Data inserter failure. Cannot call StartPlane twice before calling EndPlane.");
            }

            // The step values are formatted straight into the SQL as invariant integers. No other
            // input reaches this statement.
            var sql = string.Format(
                CultureInfo.InvariantCulture,
                "SELECT {0} FROM {1} WHERE {2} = {3} AND {4} = {5} AND {6} = {7} AND {8} = {9}",
                DbConstants.PlaneInfoId.Name,
                DbConstants.PlaneInfoTable,
                DbConstants.ZStep.Name,
                zStep,
                DbConstants.TimeStep.Name,
                timeStep,
                DbConstants.StagePositionStep.Name,
                stageStep,
                DbConstants.ChannelStep.Name,
                channelStep);
            var resultTable = MeasurementCore.ExecuteQueryWithTableResult(connection, sql);

            // Exactly one matching plane row is required. Both zero matches and duplicate matches
            // leave the plane closed and throw.
            _currentPlaneInfoId = resultTable.Rows.Count == 1 && resultTable.Columns.Count == 1
                                      ? resultTable.Rows[0].Field<long>(0)
                                      : (long?)null;
            if (_currentPlaneInfoId == null)
            {
                throw new MeasurementFailureException(
                    "DataInserter failed. The plane selection information did not evaluate to a known plane.");
            }
        }

        /// <summary>
        /// Creates measurement table structure with the given headers. 
        /// </summary>
        /// <param name="headers">
        /// The measurement headers that identify the data columns in the sheet. 
        /// </param>
        /// <returns>
        /// The data table
        /// </returns>
        /// <exception cref="ArgumentException">
        /// headers parameter was empty. 
        /// </exception>
        /// <exception cref="MeasurementFailureException">
        /// First column in the headers was not the object ID, or object ID was found to be a Boolean
        /// classification. 
        /// </exception>
        private DataTable _CreateTableUsingObjectMeasurementHeaderCollection(IList<ObjectMeasurementHeader> headers)
        {
            if (headers.Count == 0)
            {
                throw new ArgumentException("Headers collection cannot be empty", "headers");
            }

            // Object ID must come first because DoAddObjectMeasurements reads row[0] as the ID and
            // starts measurement columns at index 1.
            if (headers[0].MeasurementName != DbConstants.ObjectId.Name)
            {
                throw new MeasurementFailureException(
                    "Object ID must be the first column in inserted measurements");
            }

            if (headers[0].IsClassifier)
            {
                throw new MeasurementFailureException(
                    "Object ID must not be a classification");
            }

            var measurementsTableName = DbConstants.GetMeasurementTableName(CurrentMeasurementSetId);
            var table = new DataTable(measurementsTableName) { Locale = CultureInfo.InvariantCulture };

            // All tables created will have these auto-columns. The names must stay in sync with the client
            // names in the API library, or the client will confuse the database's column with the ones
            // expected in the client. 
            table.Columns.Add(DbConstants.MeasurementId.Name, typeof(long));
            // These five fixed columns must stay in this order, because DoAddObjectMeasurements
            // fills them by position before the measurement columns.
            table.Columns.Add(DbConstants.ObjectId.Name, typeof(long));
            table.Columns.Add(DbConstants.PlaneInfoId.Name, typeof(long));
            table.Columns.Add(DbConstants.MultiPlaneId.Name, typeof(long));
            table.Columns.Add(DbConstants.SegmentationObjectId.Name, typeof(long));

            // Header 0, the object ID, is skipped because it already maps to the fixed columns
            // above.
            for (int i = 1; i < headers.Count; i++)
            {
                var h = headers[i];
                table.Columns.Add(h.MeasurementName, h.IsClassifier ? typeof(bool) : typeof(double));
            }

            return table;
        }

        /// <summary>
        /// Creates segmentation table. 
        /// </summary>
        /// <returns>
        /// The data table
        /// </returns>
        private DataTable _CreateSegmentationTable()
        {
            var measurementsTableName = DbConstants.GetSegmentationTableName(CurrentMeasurementSetId);
            var table = new DataTable(measurementsTableName) { Locale = CultureInfo.InvariantCulture };

            // All tables created will have these auto-columns. The names must stay in sync with the client
            // names in the API library, or the client will confuse the database's column with the ones
            // expected in the client. 
            table.Columns.Add(DbConstants.PlaneInfoId.Name, typeof(long));
            // Column order must match the positional fill in DoAddSegmentation: plane ID first,
            // then blob ID.
            table.Columns.Add(DbConstants.SegmentationBlobID.Name, typeof(long));
            return table;
        }

        /// <summary>
        /// Creates segmentation blob table. 
        /// </summary>
        /// <returns>
        /// Data table. 
        /// </returns>
        private DataTable _CreateSegmentationBlobTable()
        {
            var measurementsTableName = DbConstants.GetSegmentationBlobTableName(CurrentMeasurementSetId);
            var table = new DataTable(measurementsTableName) { Locale = CultureInfo.InvariantCulture };

            // All tables created will have these auto-columns. The names must stay in sync with the client
            // names in the API library, or the client will confuse the database's column with the ones
            // expected in the client. 
            table.Columns.Add(DbConstants.SegmentationBlobID.Name, typeof(long));
            // Column order must match the positional fill in DoAddSegmentation: blob ID first,
            // then XML bytes.
            table.Columns.Add(DbConstants.SegmentationBlob.Name, typeof(byte[]));
            return table;
        }

        #region IDisposable
        /// <summary>
        /// Destructor. 
        /// </summary>
        ~DataInserterBase()
        {
            // During finalization only the disposed flag is set. Managed tables and the manager
            // may already have been finalized, so they are not touched.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of the object. 
        /// </summary>
        /// <param name="isDisposing">
        /// True if the dispose method is being called, or was called.  False if the object is being disposed
        /// by finalization. 
        /// </param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // If the set did not end normally, the manager is told that sets changed, so it
                // can refresh after a set that was only partly written.
                if (Manager != null && !_inserterTerminatedNormally)
                {
                    Manager.MeasurementSetsChanged();
                }

                if (_inputsTable != null)
                {
                    _inputsTable.Dispose();
                }

                if (_measurementsTable != null)
                {
                    _measurementsTable.Dispose();
                }
            }

            // Indicate that the instance has been disposed.
            _alreadyDisposed = true;
        }
        #endregion

        /// <summary>
        /// Convert a parameter suite to table columns. 
        /// </summary>
        /// <param name="parameters">The input parameters. </param>
        /// <param name="table">The output table. </param>
        private static void _SuiteToColumns(IEnumerable<IParameterBase> parameters, DataTable table)
        {
            foreach (var p in parameters)
            {
                var valueParameter = p as ValueParameter;
                if (valueParameter != null)
                {
                    // The column type comes from the runtime type of the value. If a
                    // ValueParameter holds a null Value, this line would throw.
                    var columnType = valueParameter.Value.GetType();
                    var columnName = valueParameter.GetExtendedData("InputColumnNameAndId") as string;
                    // A column name stored in extended data takes precedence. The parameter ID is
                    // used only when no such name exists.
                    if (columnName == null)
                    {
                        columnName = valueParameter.ID;
                    }

                    table.Columns.Add(columnName, columnType);
                }
            }
        }
        #endregion
    }
}
