/*
 * Links one dataset's planes to a measurement database and keeps the two in step. The factory
 * builds a manager, registers it with the dataset and opens the database. Opening can compare the
 * plane-info table with the dataset's planes and ask each missing plane for its metadata. Each
 * metadata callback queues a job on a serializer shared by all instances; the job adds a row to an
 * in-memory table, and once the row count equals the missing count a second job writes the table
 * to the database and refreshes the measurement-set list. Where both locks are taken,
 * _connectionValidLock is always taken first and _dataManagerCloseLock inside it. After _Close
 * sets _isClosed, queued jobs do nothing and GetDbConnection throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using AppContext=BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Measurement
{
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
        MessageId = "Dataset")] 
    public class DatasetMeasurementManager : IMeasurementManager, IDisposable
    {
        /// <summary>
        /// One logger shared by every instance of the class.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DatasetMeasurementManager));

        /// <summary>
        /// The facility name is a const, so it already has its value when this static field is set,
        /// even though it is declared below.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper =
            new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// Notification code raised by _HandleMetadataExceptions whenever a metadata request or a
        /// serializer job fails.
        /// </summary>
        private const int _ErrorWhileProcessingMetadataCode = 1100;
        private const string _ResourceFacilityName = "Measurement Subsystem";
        /// <summary>
        /// Source of the planes whose metadata is collected. ReferenceTime reads from it, and
        /// _OpenDatabase subscribes to its PlaneCollectionChanged event.
        /// </summary>
        private readonly IPlaneSource _planeCollection;
        /// <summary>
        /// Taken from s_idCounter in the constructor, so the first instance gets 1; it is passed as
        /// the job state of the database-write job.
        /// </summary>
        private readonly int _id;
        private static int s_idCounter;

        /// <summary>
        /// Handed unchanged to every plane's RequestMetadata call.
        /// </summary>
        public object MetadataHint { get; private set; }

        /// <summary>
        /// Reads a static serializer, so this is false while a job queued by any instance is still
        /// pending.
        /// </summary>
        public static bool IsIdle
        {
            get { return s_jobSerializer == null || s_jobSerializer.IsBusy == false; }
        }

        /// <summary>
        /// Static, so metadata row jobs and database-write jobs from every manager go through this
        /// one queue.
        /// </summary>
        private static readonly BackgroundJobSerializer s_jobSerializer = new BackgroundJobSerializer();
        /// <summary>
        /// Buffer of metadata rows not yet written. It stays null until the first row arrives and
        /// is emptied after each write, so its row count only covers rows since the last write.
        /// </summary>
        private DataTable _metadataTable;
        /// <summary>
        /// Number of planes whose metadata was requested but not yet written. It is set on open,
        /// raised when planes are added, and lowered by the rows written in UpdateDatasetMetadata.
        /// </summary>
        private int _missingMetadataCount;
        /// <summary>
        /// Read from the database on open and post-incremented for each buffered row, so new rows
        /// continue the database's id sequence.
        /// </summary>
        private long _nextPlaneInfoId;
        /// <summary>
        /// Progress handle created by the first metadata request. It is completed and cleared when
        /// every missing row has been written, or when the manager closes.
        /// </summary>
        private IProgressStatus _metaDataLoadProgress;
        /// <summary>
        /// Set only in _Close and never reset; it is checked under the locks before any table or
        /// connection work.
        /// </summary>
        private bool _isClosed;
        private readonly string _pathToDatabaseFile;
        private bool _alreadyDisposed;


        /// <summary>
        /// Id 0 is treated as the plane-info set elsewhere in this class (queries and the
        /// delete-all filter), so two or more entries means at least one other set when that entry
        /// is listed.
        /// </summary>
        public bool AreNonPlaneInfoMeasurementSetsAvailable
        {
            get { return MeasurementSetDictionary.Count >= 2; }
        }

        /// <summary>
        /// Counts only buffered rows that have not yet been written, not rows already stored in the
        /// database.
        /// </summary>
        public int MetadataCount
        {
            get
            {
                if (_metadataTable != null)
                {
                    return _metadataTable.Rows.Count;
                }
                return 0;
            }
        }

        #region Public Methods

        /// <summary>
        /// Read straight from the plane source on each access.
        /// </summary>
        internal double? ReferenceTime
        {
            get { return _planeCollection.ReferenceTime; }
        }

        /// <summary>
        /// Indicator that the dataset metadata is available for all planes
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public bool DatasetMetadataAvailable
        {
            // Also true before any metadata was requested, because the count starts at zero and is
            // only set when generation runs.
            get { return _missingMetadataCount == 0; }
        }

        /// <summary>
        /// Creates a new MeasurementManager object and link it to the data source via the IDataset interface.
        /// </summary>
        /// <param name="dataset">A valid dataset object reference</param>
        /// <param name="metadataHint">May be null; if non-null, it is a object that that was loading the planes, for reuse</param>
        /// <param name="generateMetadata">If true, a background task which generates the metadata is started.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        public static IMeasurementManager CreateAndLinkManager(IDataset dataset, object metadataHint, bool generateMetadata)
        {
            // The cast cannot fail for a manager built by CreateAndLinkManagerNoOpen. If opening
            // throws, the dataset has already been linked to this manager.
            var manager = CreateAndLinkManagerNoOpen(dataset, metadataHint) as DatasetMeasurementManager;
            if (manager != null)
            {
                manager._OpenDatabase(generateMetadata);
            }
            return manager;
        }
        
        /// <summary>
        /// Creates a new MeasurementManager object and links it to the dataset without opening the database.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        public static IMeasurementManager CreateAndLinkManagerNoOpen(IDataset dataset, object metadataHint)
        {

            // An empty DatabasePath makes the constructor throw, so the dataset is linked only to
            // a fully built manager.
            if (dataset == null) throw new ArgumentNullException("dataset");
            var manager = new DatasetMeasurementManager(dataset, dataset.DatabasePath, metadataHint);
            dataset.SetMeasurementManager(manager);
            return manager;
        }

        #endregion

        #region internal Methods

        private readonly object _connectionValidLock = new object();
        private readonly object _dataManagerCloseLock = new object();

        /// <summary>
        /// The id counter is raised before the path check, so a construction that fails on an empty
        /// path still uses up an id. The counter update takes no lock.
        /// </summary>
        private DatasetMeasurementManager(IPlaneSource planeSource, string pathToDatabaseFile, object metadataHint)
        {
            if (planeSource == null)
            {
                throw new ArgumentNullException("planeSource");
            }
            s_idCounter++;
            _id = s_idCounter;
            _planeCollection = planeSource;
            _pathToDatabaseFile = pathToDatabaseFile;
            MetadataHint = metadataHint;
            if (string.IsNullOrEmpty(_pathToDatabaseFile))
            {
                throw new MeasurementFailureException(
                    "Error in dataset: path to database cannot be empty or null");
            }
            // Starts empty; MeasurementSetsChanged fills it from the database catalog.
            MeasurementSetDictionary = SelectableCollectionParameter<MeasurementCatalogItem>.Create(null, "MeasurementSetDictionary", "MeasurementSetDictionary", "MeasurementSetDictionary");
        }

        /// <summary>
        /// Order matters here. The next plane-info id is read before any metadata is requested, so
        /// new rows continue the database's numbering. The list is filled before the last entry is
        /// selected and each listed set is indexed. Only the three caught exception types are
        /// reported and wrapped; any other exception passes out unchanged.
        /// </summary>
        private void _OpenDatabase(bool generateMetadata)
        {
            try
            {
                s_log.DebugFormat("Opening database {0}", _pathToDatabaseFile);

                // This connection is used only during opening and is disposed at the end of the
                // block. Later work opens its own connection through GetDbConnection.
                using (DbConnection connection = MeasurementCore.OpenDatabase(_pathToDatabaseFile, true))
                {
                    _nextPlaneInfoId = MeasurementCore.GetNextPlaneInfoId(connection);
                    if (generateMetadata)
                    {
                        _AsynchronousVerifyAndPropagateMetadataTable(connection);
                        
                        // The subscription is made after the initial check has set
                        // _missingMetadataCount, so added planes raise that count from its
                        // starting value.
                        _planeCollection.PlaneCollectionChanged += _HandleDatasetPlanesChanged;
                    }

                    MeasurementSetsChanged();

                    // Selects the last catalog entry, for example index 2 when three sets are
                    // listed.
                    if (MeasurementSetDictionary.Count > 0)
                    {
                        MeasurementSetDictionary.SelectedIndex = MeasurementSetDictionary.Count - 1;
                    }

                    _VerifyAndBuildMeasurementIndexes(connection);
                }

            }
            catch (ArgumentNullException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                throw new MeasurementFailureException("Unable to open database file.", e);
            }
            catch (ArgumentException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                throw new MeasurementFailureException("Unable to open database file.", e);
            }
            catch (ContextInvocationException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                throw new MeasurementFailureException("Unable to open database file.", e);
            }
        }
        /// <summary>
        /// Holds _connectionValidLock so that _Close, which takes the same lock first, cannot start
        /// while the sets are being indexed.
        /// </summary>
        private void _VerifyAndBuildMeasurementIndexes(DbConnection connection)
        {
            lock (_connectionValidLock)
            {
                foreach (var item in MeasurementSetDictionary)
                {
                    MeasurementCore.IndexMeasurementTables(connection, item.MeasurementSetId.GetValue());
                }
            }
        }
        /// <summary>
        /// Chooses which planes need metadata. With no plane-info table, every plane is requested.
        /// With a table whose row count differs from the plane count, only the locations with no
        /// matching row are requested. Otherwise nothing is missing and the table is just indexed.
        /// </summary>
        private void _AsynchronousVerifyAndPropagateMetadataTable(DbConnection connection)
        {
            s_log.Info("Entered _VerifyAndPropagateMetadataTable");
            lock (_connectionValidLock)
            {
                IEnumerable<SinglePlaneLocation> locationIterator = null;
                if (!DoesTableExist(connection, DbConstants.PlaneInfoTable))
                {
                    
                    // Returns null when the dataset has no planes; then nothing is requested, the
                    // missing count stays 0 and the indexing branch below runs.
                    locationIterator = _GetLocationIteratorForDataset(_planeCollection);
                    _missingMetadataCount = _planeCollection.NumberOfPlanesInDataset;
                }
                else
                {
                    var measurementSetQuery = GetMeasurementSetQuery(0);
                    measurementSetQuery.DisableAllColumns();
                    measurementSetQuery.SetColumnEnableState(DbConstants.TimeStep.Name, true);
                    var results = RunQuery(measurementSetQuery);
                    // Only the time-step column is enabled, because just the number of rows is
                    // compared, for example 7 rows against 10 planes.
                    if (results.Rows.Count != _planeCollection.NumberOfPlanesInDataset)
                    {
                        Collection<SinglePlaneLocation> missingLocateions = _GetMissingMetadataLocations();
                        _missingMetadataCount = missingLocateions.Count;
                        locationIterator = missingLocateions;
                    }
                }

                if (locationIterator != null)
                {
                    _AsynchronousLoadMissingMetadata(locationIterator);
                }
                else
                {
                    MeasurementCore.IndexPlaneInfoTable(connection);
                }
            }
        }

        /// <summary>
        /// Adds the new planes to the missing count before requesting them, so the completion test
        /// in _AsynchronousUpdateMetadataTable waits for them as well.
        /// </summary>
        private void _HandleDatasetPlanesChanged(object sender, DatasetPlanesChangedEventArgs e)
        {
            lock (_connectionValidLock)
            {
                Collection<SinglePlaneLocation> newLocations = e.NewPlaneLocations;
                _missingMetadataCount += newLocations.Count;
                _AsynchronousLoadMissingMetadata(newLocations);
            }
        }

        private void _AsynchronousLoadMissingMetadata(IEnumerable<SinglePlaneLocation> missingLocations)
        {
            lock (_connectionValidLock)
            {
                if (_metaDataLoadProgress == null)
                {
                    // Progress runs on a scale of three units per missing plane and starts at one
                    // third. With 10 missing it starts at 10 of 30, and each buffered row adds 2
                    // until it reaches 30.
                    _metaDataLoadProgress = ProgressStatusService.ProgressBegin(
                        MeasurementCore.FacilityId,
                        1000,
                        ProgressStatusOptions.None,
                        _missingMetadataCount,
                        3*_missingMetadataCount);
                }

                foreach (var location in missingLocations)
                {
                    // Each plane answers through _MetadataReadyCallback, which queues the row work
                    // rather than touching the table directly.
                    var plane = _planeCollection.GetPlaneByLocation(location);
                    plane.RequestMetadata(_MetadataReadyCallback, MetadataHint);
                }
             
            }
        }

        /// <summary>
        /// On failure the error is reported and, when no metadata came back, an empty set is used,
        /// so the plane still gets a row and the row count can still reach the missing count. The
        /// row work is queued only while the manager is open.
        /// </summary>
        private void _MetadataReadyCallback(IPlane originalPlane, PlaneMetadata planeMetaData, Exception exception)
        {
            if (exception != null)
            {
                _HandleMetadataExceptions(exception);

                if (planeMetaData == null)
                {
                    planeMetaData = new PlaneMetadata(new Dictionary<string, object>());
                }
            }

            lock (_connectionValidLock)
            {
                if (_isClosed==false && s_jobSerializer != null)
                {
                    s_log.Info("Entered _MetadataReadyCallback");
                    Action<object> fn = o =>
                        {
                            // Job state arrives as object; anything that is not the expected tuple
                            // is ignored.
                            var t = o as Tuple<IPlane, PlaneMetadata>;
                            if (t != null)
                            {
                                _UpdateMetadataTableFromSerializer(t.Item1, t.Item2);
                            }
                        };
                    s_jobSerializer.QueueJob(fn,_HandleMetadataExceptions, Tuple.Create(originalPlane,planeMetaData) );
                }

            }

        }

        /// <summary>
        /// Logs the exception only and raises notification code 1100. It is also the error handler
        /// for every job this class queues.
        /// </summary>
        private void _HandleMetadataExceptions(Exception exception)
        {
            if (exception != null)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.LogOnly);
                s_notificationHelper.Error(_ErrorWhileProcessingMetadataCode);
            }
        }

        /// <summary>
        /// _isClosed is checked under each lock in turn, because _Close may have run between taking
        /// the outer lock and taking the inner one.
        /// </summary>
        private void _UpdateMetadataTableFromSerializer(IPlane plane, PlaneMetadata data)
        {
            lock (_connectionValidLock)
            {
                if (_isClosed)
                {
                    return;
                }
                // _metadataTable is accessed by both the serializer thread and the ui thread
                lock (_dataManagerCloseLock)
                {
                    if (_isClosed)
                    {
                        return;
                    }
                    _AsynchronousUpdateMetadataTable(plane, data);
                }
            }
        }

        /// <summary>
        /// Buffers the row, advances progress, and queues the database write once the buffered rows
        /// equal the missing count. For example, with 4 missing, the fourth row reports 4 + 8 = 12
        /// of 12 and queues the write.
        /// </summary>
        private void _AsynchronousUpdateMetadataTable(IPlane plane, PlaneMetadata data)
        {
            AddMetadataToDataTable(plane.Location, data);
            int currentMetadataCount = _metadataTable.Rows.Count;
            if (_metaDataLoadProgress != null)
            {
                ProgressStatusService.ProgressContinue(_metaDataLoadProgress, _missingMetadataCount + 2*currentMetadataCount, 3*_missingMetadataCount);
            }
            if (currentMetadataCount == _missingMetadataCount)
            {
                // no errors, so pipe the write down to the serializer
                s_jobSerializer.QueueJob(_ => UpdateDatasetMetadata(),_HandleMetadataExceptions, _id);
            }
        }
       
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public void UpdateDatasetMetadata()
        {
            s_log.Info("Entered UpdateDatasetMetadata");
            if (_metadataTable.Rows.Count == 0 || _isClosed)
            {
                return;
            }
            int rowsWritten;

            lock (_connectionValidLock)
            {
                // MeasurementSetsChanged must never be called inside the _dataManagerCloseLock,
                // because it can cause a dispose on the dataset, which (indirectly) takes this lock
                // and would in turn lock _connectionValidLock after it had already been locked.
                lock (_dataManagerCloseLock)
                {
                    if (_isClosed) return;
                    // Each write opens and disposes its own connection; GetDbConnection throws
                    // once the manager is closed.
                    using (DbConnection connection = GetDbConnection())
                    {
                        MeasurementCore.UpdateDatasetMetadata(connection, _metadataTable);
                    }
                    rowsWritten = _metadataTable.Rows.Count;
                    _metadataTable.Rows.Clear();
                    // Progress is completed only if this write covered every missing plane, for
                    // example 10 rows written with 10 missing.
                    if (_missingMetadataCount == rowsWritten && _metaDataLoadProgress != null)
                    {
                        ProgressStatusService.ProgressComplete(_metaDataLoadProgress);
                        _metaDataLoadProgress = null;
                    }    
                }
            }


            s_log.Info("Notifying MeasurementSetsChanged");
            MeasurementSetsChanged();
            lock (_connectionValidLock)
            {
                // For example, 10 missing minus 10 written leaves 0, and DatasetMetadataAvailable
                // turns true.
                _missingMetadataCount -= rowsWritten;
            }
            s_log.Info("ExitingUpdateDatasetMetadata");
        }

        /// <summary>
        /// Builds the table schema on first use with eight fixed columns, then adds a column for
        /// each new metadata key. Width, Height and Depth default to 0 and are overwritten by
        /// metadata keys of the same name. The four location steps are written after the metadata,
        /// so they win over any metadata keys with the same names.
        /// </summary>
        public void AddMetadataToDataTable(PlaneLocation location, PlaneMetadata planeMetadata)
        {
            s_log.InfoFormat("AddMetadataToDataTable: _metadataTable {0}", _metadataTable == null? " == null" : " != null");
            if (_metadataTable == null)
            {
                _metadataTable = new DataTable("Metadata") { Locale = CultureInfo.InvariantCulture };
                _metadataTable.Columns.Add(DbConstants.PlaneInfoId.Name, DbConstants.PlaneInfoId.DataType);
                _metadataTable.Columns.Add(DbConstants.ZStep.Name, DbConstants.ZStep.DataType);
                _metadataTable.Columns.Add(DbConstants.TimeStep.Name, DbConstants.TimeStep.DataType);
                _metadataTable.Columns.Add(DbConstants.ChannelStep.Name, DbConstants.ChannelStep.DataType);
                _metadataTable.Columns.Add(DbConstants.StagePositionStep.Name, DbConstants.StagePositionStep.DataType);
                _metadataTable.Columns.Add(DbConstants.Width.Name, DbConstants.Width.DataType);
                _metadataTable.Columns.Add(DbConstants.Height.Name, DbConstants.Height.DataType);
                _metadataTable.Columns.Add(DbConstants.Depth.Name, DbConstants.Depth.DataType);
            }

            if (planeMetadata != null)
            {
                foreach (
                    KeyValuePair<string, object> key in
                        planeMetadata.Data.Where(
                            p => p.Value != null && !_metadataTable.Columns.Contains(p.Key)))
                {
                    // A new column takes the type of the first value seen for its key. A later
                    // value of another type for the same key has to convert to that type or the
                    // assignment below fails. Keys with a null value are skipped.
                    _metadataTable.Columns.Add(key.Key, key.Value.GetType());
                }
            }


            DataRow row = _metadataTable.NewRow();
            // Post-increment: the row gets the current id and the next row gets the following one.
            row[DbConstants.PlaneInfoId.Name] = _nextPlaneInfoId++;
            row[DbConstants.Width.Name] = 0;
            row[DbConstants.Height.Name] = 0;
            row[DbConstants.Depth.Name] = 0;
            if (planeMetadata != null)
            {
                foreach (KeyValuePair<string, object> pair in
                    planeMetadata.Data.Where(p => p.Value != null))
                {
                    row[pair.Key] = pair.Value;
                }
            }

            // Set after the metadata loop so the plane's real location always overrides same-named
            // metadata values.
            row[DbConstants.ZStep.Name] = location.ZStep;
            row[DbConstants.TimeStep.Name] = location.TimeStep;
            row[DbConstants.ChannelStep.Name] = location.ChannelStep;
            row[DbConstants.StagePositionStep.Name] = location.StageStep;
            s_log.InfoFormat(CultureInfo.InvariantCulture, "_metadataTable.Rows.Add ZStep={0}, TStep={1}, ChannelStep={2}, StageStep={3}",
                             location.ZStep,
                             location.TimeStep,
                             location.ChannelStep,
                             location.StageStep);
           
            _metadataTable.Rows.Add(row);
        }
        #endregion

        /// <summary>
        /// Private factory method which sets up a location iterator over the dataset
        /// </summary>
        /// <param name="dataset"></param>
        static IEnumerable<SinglePlaneLocation> _GetLocationIteratorForDataset(IPlaneSource dataset)
        {
            IEnumerable<SinglePlaneLocation> locationIterator=null;
            if (dataset.NumberOfPlanesInDataset != 0)
            {
                SinglePlaneLocation finalLocation =
                    new SinglePlaneLocation(dataset.NumberOfZSteps - 1,
                                            dataset.NumberOfTimeSteps - 1,
                                            dataset.NumberOfChannelSteps - 1,
                                            dataset.NumberOfStageSteps - 1);
                locationIterator = new PlaneLocationIterator(finalLocation);
            }
            return locationIterator;
        }

        /// <summary>
        /// Reads the four step columns of every plane-info row once, then filters that table in
        /// memory for each dataset location and collects the locations with no match. That is one
        /// DataTable.Select per plane. A MeasurementFailureException is reported and replaced with
        /// a new one that does not carry the original.
        /// </summary>
        private Collection<SinglePlaneLocation> _GetMissingMetadataLocations()
        {
            try
            {
                var selectLocations = GetMeasurementSetQuery(0);
                selectLocations.DisableAllColumns();
                selectLocations.SetColumnEnableState(DbConstants.TimeStep.Name, true);
                selectLocations.SetColumnEnableState(DbConstants.ChannelStep.Name, true);
                selectLocations.SetColumnEnableState(DbConstants.ZStep.Name, true);
                selectLocations.SetColumnEnableState(DbConstants.StagePositionStep.Name, true);

                DataTable foundLocations = RunQuery(selectLocations);

                var missingLocations = new Collection<SinglePlaneLocation>();

                var locationIterator = _GetLocationIteratorForDataset(_planeCollection);
                if (locationIterator != null)
                {
                    foreach (var location in locationIterator)
                    {
                        var sb = new StringBuilder();
                        // The invariant culture keeps the step numbers in plain digits, so the
                        // filter is an equality test on each of the four step columns joined with
                        // AND.
                        sb.AppendFormat(CultureInfo.InvariantCulture,"{0} = {1} AND {2} = {3} AND {4} = {5} AND {6} = {7}",
                                        DbConstants.TimeStep.Name,location.TimeStep,  
                                        DbConstants.ZStep.Name,location.ZStep,
                                        DbConstants.StagePositionStep.Name,location.StageStep, 
                                        DbConstants.ChannelStep.Name,location.ChannelStep);
                        var found = foundLocations.Select(sb.ToString());
                        if (found.Length == 0)
                        {
                            missingLocations.Add(location);
                        }
                    }
                }
                return missingLocations;
            }
            catch (MeasurementFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                throw new MeasurementFailureException( "Unable to determine which planes are in the database" );
            }
        }

        #region Implementation of IMeasurementManager

        /// <summary>
        /// Takes both locks in the usual order and acts only once, because _isClosed stays set. It
        /// clears the list on the application context, unsubscribes from plane changes, and
        /// completes any unfinished progress.
        /// </summary>
        private void _Close()
        {
            lock (_connectionValidLock)
            {
                lock (_dataManagerCloseLock)
                {
                    if (_isClosed == false)
                    {
                        s_log.DebugFormat("Closing database {0}", _pathToDatabaseFile);
                        _isClosed = true;
                        _ClearMeasurementSetDictionary();
                        _planeCollection.PlaneCollectionChanged -= _HandleDatasetPlanesChanged;
                        if (_metaDataLoadProgress != null)
                        {
                            if (!_metaDataLoadProgress.IsCompleted)
                            {
                                ProgressStatusService.ProgressComplete(_metaDataLoadProgress);
                                _metaDataLoadProgress = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the list first so it matches the database. The ids other than 0 are copied to
        /// an array before deleting, because each delete removes an entry from the dictionary being
        /// read.
        /// </summary>
        public void DeleteAllMeasurementSetsExceptPlaneInfo()
        {
            MeasurementSetsChanged();
            int[] measurementSetIds = MeasurementSetDictionary.Select(i => i.MeasurementSetId.GetValue()).Where(v => v != 0).ToArray();
    
            foreach (var measurementSetId in measurementSetIds)
            {
                DeleteMeasurementSet(measurementSetId);
            }
        }

        /// <summary>
        /// An index of 0 or below is rejected, which covers both the first list entry and an id
        /// that is not found (-1). The set is deleted in the database before its entry is removed
        /// on the application context. Only MeasurementFailureException is wrapped; the range
        /// exception passes out as is.
        /// </summary>
        public void DeleteMeasurementSet(int measurementSetId)
        {
            using (DbConnection connection= GetDbConnection())
            {
                try
                {
                    int index = GetMeasurementSetIndex(measurementSetId);
                    if (index <= 0 || index >= MeasurementSetDictionary.Count)
                    {
                        throw new ArgumentOutOfRangeException("measurementSetId");
                    }
                    MeasurementCore.DeleteMeasurement(connection, measurementSetId);
                    Action<SelectableCollectionParameter<MeasurementCatalogItem>> fn = d => d.RemoveAt(index);
                    AppContext.Invoke(fn, MeasurementSetDictionary);

                }
                catch (MeasurementFailureException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                    throw new MeasurementFailureException(
                        String.Concat("Unable to delete measurement set", measurementSetId), e);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the position of the first entry with this id, or -1 when none
        /// matches.
        /// </summary>
        public int GetMeasurementSetIndex(int measurementSetId)
        {
            int index = 0;
            foreach (var item in MeasurementSetDictionary)
            {
                if (item.MeasurementSetId.GetValue() == measurementSetId)
                {
                    return index;
                }
                ++index;
            }
            return -1;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification="Used by unit test code, may prove useful for other code later."
            )]
        public bool DoesTableExist(DbConnection connection, string tableName)
        {
            // Returns false for a null connection instead of querying.
            return connection != null && MeasurementCore.DoesTableExist(connection, tableName);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public MeasurementCatalog GetMeasurementCatalog()
        {
            MeasurementCatalog result = null;
            try
            {
                using (DbConnection connection = GetDbConnection())
                {
                    DataTable measurementSets = MeasurementCore.GetAllMeasurementSets(connection);
                    result = MeasurementCatalog.Create(measurementSets);
                }
            }
            catch (MeasurementFailureException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessageAndShutdown);
                
            }

            return result ?? MeasurementCatalog.Create();
        }

        public DataTable GetMeasurementInputs(int measurementSetId)
        {
            using (DbConnection connection = GetDbConnection())
            {
                return MeasurementCore.GetMeasurementInputsTable(connection, measurementSetId);
            }
        }

        public PlaneSegmentation GetPlaneSegmentation(PlaneLocation planeLocation, int measurementSetId)
        {
            PlaneSegmentation result;
            using (DbConnection connection = GetDbConnection())
            {
                try
                {
                    result = MeasurementCore.GetPlaneSegmentation(connection, planeLocation, measurementSetId);
                }
                catch (MeasurementFailureException e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.DisplayFailureMessage);
                    throw new MeasurementFailureException(
                        "Unable to retrieve the PlaneSegmentation from the database for PlaneLocation " +
                        planeLocation + "and measurement set ID " + measurementSetId, e);
                }
            }
            return result;
        }

        /// <summary>
        /// The query is bound to this manager, and the connection used to build it is disposed
        /// before returning.
        /// </summary>
        public MeasurementSetQuery GetMeasurementSetQuery(int measurementSetId)
        {
            using (DbConnection connection = GetDbConnection())
            {
                return MeasurementCore.GetMeasurementSetQuery(this, connection, measurementSetId);
            }
        }

        public DataTable RunQuery(MeasurementSetQuery measurementSetQuery)
        {
            using (DbConnection connection = GetDbConnection())
            {
                return MeasurementCore.RunQuery(connection, measurementSetQuery);
            }
        }

        [CLSCompliant(false)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DataInserter GetDataInserter()
        {
            // Each call creates a new inserter bound to this manager.
            return new DataInserter(this, true);
        }

        /// <summary>
        /// Filled through CopyValuesFrom in MeasurementSetsChanged. Removals and clearing go
        /// through AppContext.Invoke.
        /// </summary>
        public SelectableCollectionParameter<MeasurementCatalogItem> MeasurementSetDictionary { get; private set; }

        #endregion

        /// <summary>
        /// Selects the first entry with a matching id and returns; it throws only when no entry
        /// matches.
        /// </summary>
        public void SelectMeasurementSetById(int measurementSetId)
        {
            foreach (var mci in MeasurementSetDictionary.Where(m => m.MeasurementSetId.GetValue() == measurementSetId))
            {
                MeasurementSetDictionary.SelectParameter(mci);
                return;
            }
            throw new MeasurementFailureException("Measurement set ID does not exist");
        }

        private void _ClearMeasurementSetDictionary()
        {
            // Skips the context call when the list is already empty.
            if (MeasurementSetDictionary.Count > 0 )
            {
                Action<SelectableCollectionParameter<MeasurementCatalogItem>> fn = d => d.Clear();
                AppContext.Invoke(fn, MeasurementSetDictionary);
            }
        }

        /// <summary>
        /// Rebuilds the list from the database catalog on the application context and restores the
        /// old selection by position. For example, a selected index of 3 with only 3 entries left
        /// is out of range, so it is not restored; deleting an earlier set moves the same index
        /// onto a different set.
        /// </summary>
        public void MeasurementSetsChanged()
        {
            Action fn = () =>
                            {
                                int oldSelectedIndex = MeasurementSetDictionary.SelectedIndex;
                                MeasurementCatalog catalog = GetMeasurementCatalog();
                                MeasurementSetDictionary.CopyValuesFrom(catalog);
                                if (oldSelectedIndex >= 0 &&
                                    oldSelectedIndex < MeasurementSetDictionary.Count)
                                {
                                    MeasurementSetDictionary.SelectedIndex = oldSelectedIndex;
                                }
                            };
            AppContext.Invoke(fn);
        }
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public DbConnection GetDbConnection()
        {
            s_log.DebugFormat("Obtaining db connection to {0}", _pathToDatabaseFile);

            if (_isClosed)
            {
                throw new MeasurementManagerClosedException("GetDbConnection called on a closed DatasetMeasurementManager");
            }

            var connection = MeasurementCore.OpenDatabase(_pathToDatabaseFile, false);
            return connection;
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of memory and resources.
        /// </summary>
        /// <param name="isDisposing">True if this object is deterministically disposing;
        /// false if it is finalizing.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // A second call does nothing. Close runs only on the deterministic path, where
            // isDisposing is true.
            if (_alreadyDisposed) return;
            if (isDisposing)
            {
                _Close();
            }
            _alreadyDisposed = true;
        }

        #endregion
    }
}
