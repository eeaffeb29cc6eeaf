/*
 * Represents an imaging dataset as a grid of planes indexed by Z, time, channel and stage step,
 * backed by an info file that is read from and written to the data directory. The static Create
 * overloads build a concrete subclass by reflection. One overload loads an existing info file and
 * rebuilds the plane table; the others start a new dataset from a channel list and step counts.
 * The dataset grows in bracketed sessions: StartAddTimeStep or StartAddStageStep opens one mode,
 * AddPlaneIn... moves thumbnails and records locations in the info file, and EndAdd... builds
 * Plane objects, recounts, writes the file and raises PlaneCollectionChanged, while Rollback...
 * deletes files instead. Thumbnails are created lazily, cached under a lock and evicted whenever
 * the plane behind them changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using BelleRo.CacheManager;
using BelleRo.ErrorHandling;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ExperimentManager
{
    /// <summary>
    /// Abstract base for concrete dataset types; Create instantiates them through
    /// Activator.CreateInstance(Type), so every subclass needs a public parameterless constructor.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public abstract class Dataset : IDataset, IThumbnailSource, IPlaneSource, INamedItem, IDisposable
    {
        /// <summary>
        /// Facility name handed to the shared NotificationHelper, which issues the warnings raised
        /// when a rollback cannot delete its folder or files.
        /// </summary>
        private const string _ResourceFacilityName = "Dataset";
        public const string DefaultInfoFileSuffix = ".dataset";
        /// <summary>
        /// Name assigned by the default InitializeSpecific; the new-dataset Create overloads refuse
        /// to run if a file of the current FileName already exists in the data directory.
        /// </summary>
        public const string DefaultInfoFileName = "Info.dataset";
        /// <summary>
        /// Requested pixel size for every Thumbnail built by GetThumbnail; both axes use 120.
        /// </summary>
        private const int _DesiredXSize = 120;
        private const int _DesiredYSize = 120;
        /// <summary>
        /// Shared by all instances; only the rollback path issues warnings through it.
        /// </summary>
        private static readonly NotificationHelper s_notification =
            new NotificationHelper(_ResourceFacilityName);
        private static readonly IStatusLog s_log =
            StatusOutputManager.GetLoggerByType(typeof(Dataset));

        // This is the dataset itself.  It contains all the planes in the dataset 
        // and information from the dataset info file. 
        private Hashtable _datasetPlanes;
        /// <summary>
        /// Thumbnail cache keyed by PlaneLocation. Besides per-plane keys it can hold the all -1
        /// representative location, which is evicted together with any plane that changes. Every
        /// shown access holds _thumbnailsLock.
        /// </summary>
        private Hashtable _thumbnails;
        /// <summary>
        /// Z steps per time point. Only the Create overload that also takes stage steps sets it.
        /// AddPlaneInTimeStep refuses to run while it is zero and uses it as the number of Z copies
        /// of a shared thumbnail.
        /// </summary>
        private int _zStepsPerTimePoint;
        /// <summary>
        /// Guards _thumbnails against concurrent GetThumbnail calls and the eviction done by plane
        /// replacement, channel removal and Dispose.
        /// </summary>
        private readonly object _thumbnailsLock = new object();

        #region Properties

        /// <summary>
        /// Info file name relative to DataDirectory; set by InitializeSpecific and, when loading an
        /// existing dataset, overwritten by Create.
        /// </summary>
        public string FileName { get; protected set; }
        /// <summary>
        /// _Init resets it to null for every newly created instance.
        /// </summary>
        public double? ReferenceTime { get; set; }

        #endregion

        /// <summary>
        /// Only allocates the empty tables. Directories, name and info file are filled in by _Init,
        /// which each Create overload calls right after construction.
        /// </summary>
        protected Dataset()
        {
            _thumbnails = new Hashtable();
            _datasetPlanes = new Hashtable();
            Channels = new Dictionary<int, Channel>();
        }

        /// <summary>
        /// Joins directory and file name with Path.Combine; a null directory leaves the file name
        /// exactly as given.
        /// </summary>
        private static string _GetQualifiedFileName(string dataDirectory, string fileName)
        {
            if (dataDirectory != null)
            {
                return Path.Combine(dataDirectory, fileName);
            }

            return fileName;
        }

        /// <summary>
        /// Initialises some specific elements for creation process
        /// </summary>
        /// <remarks>This is the specific initializer that inheriting dataset classes might override</remarks>
        protected virtual void InitializeSpecific()
        {
            FileName = DefaultInfoFileName;
        }

        /// <summary>
        /// Initializes some elements for the creation process
        /// </summary>
        private void _Init(string datasetName, string dataDir, string thumbnailDir)
        {
            // Order matters here. DataDirectory is set before the DatasetInfoFile is built from
            // it, and InitializeSpecific runs last, so an override sees the initialised base and
            // can replace FileName.
            DataDirectory = dataDir;
            Name = datasetName;
            ReferenceTime = null;
            InfoFile = new DatasetInfoFile(DataDirectory, null);
            ThumbnailDirectory = thumbnailDir;
            // Creates the thumbnail folder up front, so later moves and copies into it do not fail
            // on a missing directory; CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(ThumbnailDirectory))
            {
                Directory.CreateDirectory(ThumbnailDirectory);
            }

            InitializeSpecific();
        }

        /// <summary>
        /// Loads an existing dataset. The given info file name overrides whatever
        /// InitializeSpecific chose, the file is read from the data directory, and
        /// _PopulateInfoFile rebuilds channels and planes from it. Loading throws
        /// FileFormatException if those do not form a complete grid.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public static Dataset Create(Type datasetType, string dataDirectory,
            string thumbnailDirectory, 
            string datasetName, string infoFileName)
        {
            Dataset ds = (Dataset)Activator.CreateInstance(datasetType);

            ds._Init(datasetName, dataDirectory, thumbnailDirectory);

            // Must follow _Init, because InitializeSpecific inside it overwrites FileName.
            ds.FileName = infoFileName;
            ds.InfoFile.ReadDatasetInfoFile(_GetQualifiedFileName(ds.DataDirectory, ds.FileName));

            ds._PopulateInfoFile();
            return ds;
        }

        /// <summary>
        /// Starts a new, empty dataset with a channel list and both Z and stage step counts. It
        /// refuses to overwrite an existing info file, registers every channel, records the step
        /// counts and writes the info file at once. Of the shown overloads, it is the only one that
        /// sets _zStepsPerTimePoint, which AddPlaneInTimeStep requires.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public static Dataset Create(Type datasetType, string dataDirectory,
            string thumbnailDirectory, 
            string datasetName, IList<Channel> channelInfo, 
            int numberOfZSteps, int numberOfStageSteps)
        {
            var ds = (Dataset)Activator.CreateInstance(datasetType);

            ds._Init(datasetName, dataDirectory, thumbnailDirectory);

            // Combines dataDirectory directly, so a null directory makes Path.Combine throw
            // ArgumentNullException here. ds.FileName still holds the name InitializeSpecific
            // chose.
            if (File.Exists(Path.Combine(dataDirectory, ds.FileName)))
            {
                throw new ArgumentException("Dataset file already exists in the provided path.", 
                    "dataDirectory");
            }

            // Populate the Channel Info stuffs
            IDictionary<int, Channel> channels = ds.Channels;
            // Channels are keyed by their position in channelInfo (0, 1, 2, ...), while the info
            // file receives each channel's own Step. The three trailing zeros are passed for every
            // channel.
            for (int i = 0; i < channelInfo.Count; ++i)
            {
                channels[i] = channelInfo[i];
                ds.InfoFile.AddChannel(channels[i].Step, channels[i].Name, channels[i].Wavelength,
                    0, 0, 0);
            }

            // The Z count goes both to the info file and to _zStepsPerTimePoint. NumberOfTimeSteps
            // stays 0 until the first EndAddTimeStep recounts from the planes.
            ds.InfoFile.SetStepsPerTimePoint(numberOfZSteps, numberOfStageSteps);
            ds._zStepsPerTimePoint = numberOfZSteps;
            ds.NumberOfChannelSteps = channelInfo.Count;
            ds.NumberOfStageSteps = numberOfStageSteps;
            ds.NumberOfZSteps = numberOfZSteps;

            ds._WriteInfoFile();

            return ds;
        }

        /// <summary>
        /// Variant for a single time point without a stage count. The info file gets
        /// SetStepsPerStageStep(numberOfZSteps, 1) and NumberOfTimeSteps is fixed at 1.
        /// NumberOfStageSteps and _zStepsPerTimePoint keep their default of zero.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        public static Dataset Create(Type datasetType, string dataDirectory,
            string thumbnailDirectory,
            string datasetName, IList<Channel> channelInfo,
            int numberOfZSteps)
        {
            var ds = (Dataset)Activator.CreateInstance(datasetType);

            ds._Init(datasetName, dataDirectory, thumbnailDirectory);

            if (File.Exists(Path.Combine(dataDirectory, ds.FileName)))
            {
                throw new ArgumentException("Dataset file already exists in the provided path.",
                    "dataDirectory");
            }

            // Populate the Channel Info stuffs
            IDictionary<int, Channel> channels = ds.Channels;
            for (int i = 0; i < channelInfo.Count; ++i)
            {
                channels[i] = channelInfo[i];
                ds.InfoFile.AddChannel(channels[i].Step, channels[i].Name, channels[i].Wavelength,
                    0, 0, 0);
            }

            ds.InfoFile.SetStepsPerStageStep(numberOfZSteps, 1);
            ds.NumberOfTimeSteps = 1;
            ds.NumberOfChannelSteps = channelInfo.Count;
            ds.NumberOfZSteps = numberOfZSteps;
            ds._WriteInfoFile();

            return ds;
        }

		/// <summary>
		/// Rebuilds the in-memory channels and planes from the info file that Create has just read.
		/// </summary>
		private void _PopulateInfoFile()
		{
			// Get the channel steps with their associated names and wavelengths
			List<int> channelSteps;
			List<string> channelNames;
            List<double> channelWavelengths;
            // The three lists are parallel. Only the length of channelSteps drives the loop below,
            // and channel i takes the i-th name and wavelength, so Channels keys are 0..n-1
            // whatever step values the file recorded.
            InfoFile.GetDatasetChannelInfo(out channelSteps, out channelNames, out channelWavelengths);

			// Get the plane locations
            var dsLocation = InfoFile.GetDatasetLocationInfo();

			// Fill up the Channel dictionary
			for (int i = 0; i < channelSteps.Count; ++i)
			{
				Channels[i] = new Channel(i, channelNames[i], channelWavelengths[i]);
			}

			// Fill up the planes dictionary
		    foreach (var tuple in dsLocation)
            {
                // Each recorded location becomes a Plane that shares this dataset's info file.
                var planeTemp = new Plane(
                    new SinglePlaneLocation(tuple.ZIndex,
                                            tuple.TimeIndex,
                                            tuple.ChannelIndex,
                                            tuple.StageIndex),
                    InfoFile);

                int channel = planeTemp.Location.ChannelStep;
                // A plane whose channel has no Channels entry means the file contradicts itself,
                // so loading stops with FileFormatException.
                if (!Channels.ContainsKey(channel))
                {
                    throw new FileFormatException("Tried to add a plane with a channelStep that does not exist in the Dataset");
                }

                try
                {
                    // Hashtable.Add throws ArgumentException on a duplicate location. It is
                    // reported as rethrown and then propagates, which aborts the load.
                    _datasetPlanes.Add(planeTemp.Location, planeTemp);
                }
                catch (ArgumentException ae)
                {
                    ExceptionReporter.Reporter.HandleException(ae, ExceptionStatus.Rethrown);
                    throw;
                }
            }

			// Counts are derived from the planes before validation, because _ValidateDataset walks
			// the full grid those counts describe.
			_SetMaxPlaneCounts();

            if (!_ValidateDataset())
            {
                throw new FileFormatException("Invalid Dataset in XML file");
            }
		}

        /// <summary>
        /// Read from the info file on every access rather than stored here.
        /// </summary>
        public DateTime CreationDateTime
        {
            get
            {
                return InfoFile.DatasetCreationDateTime;
            }
        }

        /// <summary>
        /// Channel descriptions keyed by channel step. _ValidateDataset requires every key from 0
        /// to NumberOfChannelSteps - 1 to be present.
        /// </summary>
        public IDictionary<int, Channel> Channels
        {
            get;
            private set;
        }

        public string Name { get; private set; }

        public string DataDirectory { get; private set; }

        public string ThumbnailDirectory { get; private set; }

        /// <summary>
        /// Returns 0 after Dispose has nulled the plane table, which also makes
        /// GetPlaneByLocationNoThrow return null instead of failing.
        /// </summary>
        public int NumberOfPlanesInDataset
        {
            get
            {
                if (_datasetPlanes == null)
                {
                    return 0;
                }

                return _datasetPlanes.Count;
            }
        }

        /// <summary>
        /// These four counts are recomputed by _SetMaxPlaneCounts as highest index + 1 over the
        /// plane table. The new-dataset Create overloads seed them before any plane exists.
        /// </summary>
        public int NumberOfZSteps { get; private set; }

        public int NumberOfTimeSteps { get; private set; }

        public int NumberOfChannelSteps { get; private set; }

        public int NumberOfStageSteps { get; private set; }

        /// <summary>
        /// Resolves the database file name recorded in the info file against the data directory;
        /// with a null data directory the recorded name is returned unchanged.
        /// </summary>
        public string DatabasePath
        {
            get
            {
                return _GetQualifiedFileName(DataDirectory, InfoFile.DatabaseFileName);
            }
        }

        /// <summary>
        /// At most one of InProgressTimeStep and InProgressStageStep is non-null. The Start methods
        /// enforce this, and the End and Rollback methods clear it.
        /// </summary>
        public int? InProgressTimeStep { get; private set; }

        public int? InProgressStageStep { get; private set; }

        /// <summary>
        /// Every Plane created here shares this object. Several channel operations need the
        /// concrete DatasetInfoFile type and throw ExperimentManagerFailureException otherwise.
        /// </summary>
        protected IInfoFile InfoFile { get; private set; }

        /// <summary>
        /// Opens a time-step session. Both modes are checked, so a time step and a stage step can
        /// never be in progress together. Only the step number is stored; nothing is written yet.
        /// </summary>
        public void StartAddTimeStep(int timeStep)
        {
            if (InProgressTimeStep != null)
            {
                throw new ExperimentManagerFailureException("Attempt made to StartAddTimeStep when already in add mode");
            }

            if (InProgressStageStep != null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to StartAddTimeStep when in add stage step mode");
            }

            InProgressTimeStep = timeStep;
        }

        /// <summary>
        /// Opens a stage-step session under the same exclusivity rule as StartAddTimeStep.
        /// </summary>
        public void StartAddStageStep(int stageStep)
        {
            if (InProgressStageStep != null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to StartAddStageStep when already in add mode");
            }

            if (InProgressTimeStep != null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to StartAddStageStep when in add time step mode");
            }

            InProgressStageStep = stageStep;
        }

        /// <summary>
        /// Discards the in-progress time step. The finally block clears the session even if
        /// deleting files or rereading the info file throws, so a new StartAddTimeStep is possible
        /// afterwards.
        /// </summary>
        public void RollbackTimeStep()
        {
            s_log.DebugFormat("RollbackTimeStep was called for time step {0}", InProgressTimeStep);
            if (InProgressTimeStep == null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to RollbackTimeStep without matching StartAddTimeStep");
            }

            try
            {
                _RollbackInProcessStep(InProgressTimeStep);
            }
            finally
            {
                InProgressTimeStep = null;
            }
        }

        /// <summary>
        /// Stage-step counterpart of RollbackTimeStep, with the same session clearing in finally.
        /// </summary>
        public void RollbackStageStep()
        {
            s_log.DebugFormat("RollbackStageStep was called for stage step {0}", InProgressStageStep);
            if (InProgressStageStep == null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to RollbackTimeStep without matching StartAddTimeStep");
            }

            try
            {
                _RollbackInProcessStep(InProgressStageStep);
            }
            finally
            {
                InProgressStageStep = null;
            }
        }

        /// <summary>
        /// Step 0 deletes the whole data directory recursively. Any other step deletes only the
        /// files the info file lists for rollback, then rereads the info file from disk to restore
        /// the state saved by the last write.
        /// </summary>
        private void _RollbackInProcessStep(int? inProgressStep)
        {
            // This should be the fast path for cleaning up when we fail to even
            // create the time step
            if (inProgressStep == 0 && inProgressStep != null)
            {
                // Delete failures are reported as handled and turned into one warning instead of
                // an exception, so the caller's rollback still completes and clears the session.
                Exception exception = null;

                try
                {
                    if (Directory.Exists(DataDirectory))
                    {
                        Directory.Delete(DataDirectory, true);
                    }
                }
                catch (IOException ex)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                    exception = ex;
                }
                catch (UnauthorizedAccessException uae)
                {
                    ExceptionReporter.Reporter.HandleException(uae, ExceptionStatus.Handled);
                    exception = uae;
                }

                if (exception != null)
                {
                    s_notification.Warning(Error.CouldNotRollbackFolder);
                }
            }
            else
            {
                List<string> fileNamesWithError = new List<string>();
                // Relative names are resolved against DataDirectory; rooted names are used as
                // stored.
                IList<string> fileNames = InfoFile.GetAndClearRollbackFileNames();
                foreach (string fileName in fileNames)
                {
                    string qualifiedName = Path.IsPathRooted(fileName)
                                               ? fileName
                                               : _GetQualifiedFileName(DataDirectory, fileName);

                    // Each file is attempted on its own, and failures are collected rather than
                    // stopping the loop.
                    try
                    {
                        File.Delete(qualifiedName);
                    }
                    catch (IOException ioe)
                    {
                        ExceptionReporter.Reporter.HandleException(ioe, ExceptionStatus.Handled);
                        fileNamesWithError.Add(fileName);
                    }
                    catch (UnauthorizedAccessException uaf)
                    {
                        ExceptionReporter.Reporter.HandleException(uaf, ExceptionStatus.Handled);
                        fileNamesWithError.Add(fileName);
                    }
                }

                if (fileNamesWithError.Count > 0)
                {
                    // Joins the failed names for a single warning, e.g. "a.tif, b.tif" when two
                    // deletes failed.
                    StringBuilder fileList = new StringBuilder();
                    foreach (string fileName in fileNamesWithError)
                    {
                        if (fileList.Length > 0)
                        {
                            fileList.Append(", ");
                        }

                        fileList.Append(fileName);
                    }

                    s_notification.Warning(Error.CouldNotRollbackFiles, fileList.ToString());
                }
            }

            // A null step compares false here. Step 0 is skipped because its directory, which
            // holds the info file, was just deleted.
            if (inProgressStep > 0 && inProgressStep != null)
            {
                InfoFile.ReadDatasetInfoFile(_GetQualifiedFileName(DataDirectory, FileName));
            }
        }

        /// <summary>
        /// Commits the time-step session by turning the locations the info file now describes into
        /// Plane objects. If the in-progress step equals the current last time step, the planes at
        /// that step are rebuilt in place. Otherwise planes are created for every time index from
        /// the current NumberOfTimeSteps up to the info file's time size minus one. Counts are then
        /// recomputed, the info file written, and PlaneCollectionChanged raised on request.
        /// </summary>
        public void EndAddTimeStep(bool raiseDatasetChangedEvent)
        {
            if (InProgressTimeStep == null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to EndAddTimeStep without matching StartAddTimeStep");
            }

            try
            {
                int xSize, ySize, zSize, timeSize;
                // Sizes come from the info file, which AddPlaneInTimeStep has already extended,
                // while NumberOfTimeSteps still counts the planes from before this session.
                InfoFile.GetDatasetSize(out xSize, out ySize, out zSize, out timeSize);
                var replacedPlanes = new Collection<SinglePlaneLocation>();
                for (int surface = 0; surface < zSize; ++surface)
                {
                    for (int stage = 0; stage < ySize; ++stage)
                    {
                        for (int channel = 0; channel < xSize; ++channel)
                        {
                            // Example: with 3 time steps, an in-progress step of 2 takes this
                            // replace branch. With an in-progress step of 3 and a time size of 4,
                            // the else branch adds time index 3.
                            if (InProgressTimeStep == NumberOfTimeSteps - 1)
                            {
                                // Replacing exiting values
                                var loc = new SinglePlaneLocation(stage, InProgressTimeStep.Value,
                                                         channel, surface);
                                replacedPlanes.Add(loc);

                                Plane planeToDispose = null;

                                // Evicts this location's thumbnail and the cached representative
                                // one, since either may have been rendered from the old image.
                                if (_datasetPlanes.ContainsKey(loc))
                                {
                                    lock (_thumbnailsLock)
                                    {
                                        // remove from thumbnail cache if it's an old plane
                                        _thumbnails.Remove(loc);
                                        _thumbnails.Remove(new PlaneLocation(-1, -1, -1, -1));
                                    }

                                    // remember Plane for disposal after we get the new Plane
                                    planeToDispose = _datasetPlanes[loc] as Plane;
                                }

                                // The new Plane is stored before the old one is disposed, so the
                                // table never holds a disposed plane.
                                _datasetPlanes[loc] = new Plane(loc, InfoFile);
                                if (planeToDispose != null)
                                {
                                    // dispose the old Plane
                                    planeToDispose.Dispose();
                                }
                            }
                            else
                            {
                                // Starting at NumberOfTimeSteps creates planes only beyond the
                                // existing ones; if timeSize is not larger, nothing is added for
                                // this cell.
                                for (int newTime = NumberOfTimeSteps; newTime < timeSize; ++newTime)
                                {
                                    var loc = new SinglePlaneLocation(stage, newTime,
                                                             channel, surface);
                                    replacedPlanes.Add(loc);                                    
                                    _datasetPlanes[loc] = new Plane(loc, InfoFile);
                                }
                            }
                        }
                    }
                }

                // Recounts from the plane table now that it holds the new planes, and persists the
                // info file before any listener is notified.
                _SetMaxPlaneCounts();
                _WriteInfoFile();

                if (raiseDatasetChangedEvent)
                {
                    s_log.Debug("Raising ExperimentDatasetCollectionChangedEvent");
                    // The false flag marks a time-step change; EndAddStageStep passes true.
                    _RaiseDatasetChangedEvent(new DatasetPlanesChangedEventArgs(replacedPlanes, false));
                }
            }
            finally
            {
                // Cleared in finally, so a failure while building planes or writing the file still
                // ends the session.
                InProgressTimeStep = null;
            }
        }

        /// <summary>
        /// Commits a stage-step session. For every time, stage and channel index within the info
        /// file's size, planes are created for the indices from the current NumberOfStageSteps up
        /// to zSize - 1, which fill the location's last slot. Unlike EndAddTimeStep, no plane is
        /// replaced or disposed and no thumbnail is evicted.
        /// </summary>
        public void EndAddStageStep(bool raiseDatasetChangedEvent)
        {
            if (InProgressStageStep == null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempt made to EndAddStageStep without matching StartAddStageStep");
            }

            try
            {
                int xSize, ySize, zSize, timeSize;
                InfoFile.GetDatasetSize(out xSize, out ySize, out zSize, out timeSize);
                var replacedPlanes = new Collection<SinglePlaneLocation>();
                for (int time = 0; time < timeSize; ++time)
                {
                    for (int stage = 0; stage < ySize; ++stage)
                    {
                        for (int channel = 0; channel < xSize; ++channel)
                        {
                            // Example: with 2 existing stage steps and a zSize of 3, only index 2
                            // is created for each cell.
                            for (int newSurface = NumberOfStageSteps; newSurface < zSize;
                                ++newSurface)
                            {
                                var loc = new SinglePlaneLocation(stage, time, channel, newSurface);
                                replacedPlanes.Add(loc);
                                _datasetPlanes[loc] = new Plane(loc, InfoFile);
                            }
                        }
                    }
                }

                _SetMaxPlaneCounts();
                _WriteInfoFile();

                if (raiseDatasetChangedEvent)
                {
                    // true marks a stage-step change for listeners.
                    _RaiseDatasetChangedEvent(new DatasetPlanesChangedEventArgs(replacedPlanes, true));
                }
            }
            finally
            {
                InProgressStageStep = null;
            }
        }

        /// <summary>
        /// Writes to DataDirectory combined with FileName, the same path that Create and the
        /// rollback reread.
        /// </summary>
        private void _WriteInfoFile()
        {
            InfoFile.WriteDatasetInfoFile(_GetQualifiedFileName(DataDirectory, FileName));
        }

        /// <summary>
        /// Raised by the End methods on request, by ReplacePlaneData and by ReplaceChannels, in
        /// each case after the info file has been written.
        /// </summary>
        public event EventHandler<DatasetPlanesChangedEventArgs> PlaneCollectionChanged;

        private void _RaiseDatasetChangedEvent(DatasetPlanesChangedEventArgs args)
        {
            // Copying the delegate into a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            EventHandler<DatasetPlanesChangedEventArgs> handler = PlaneCollectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Moves or copies one file and clears its attributes. Any of the listed file-system
        /// exceptions becomes a FileWriteException carrying the original as inner exception; other
        /// exception types propagate unchanged. A copy fails when the destination exists, while a
        /// move first deletes an existing destination.
        /// </summary>
        private void _TryMoveOrCopyFile(string sourceFileName, string destFileName, bool copyInsteadOfMove)
        {
            bool destInitialized = false;
            Exception exError = null;
            try
            {
                if (copyInsteadOfMove)
                {
                    File.Copy(sourceFileName, destFileName);
                }
                else
                {
                    if (!destInitialized && File.Exists(destFileName))
                    {
                        File.Delete(destFileName);
                    }

                    File.Move(sourceFileName, destFileName);
                }

                // Set once the file is in place. The cleanup below therefore removes the
                // destination only when the later SetAttributes call failed, not when the copy or
                // move itself did.
                destInitialized = true;

                // FileAttributes.Normal clears read-only and any other attributes the file carried
                // over from the source.
                File.SetAttributes(destFileName, FileAttributes.Normal);
            }
            catch (ArgumentNullException ae)
            {
                // ArgumentNullException precedes ArgumentException, and the specific IO exceptions
                // precede IOException, because C# rejects a catch clause placed after one for its
                // base type.
                exError = ae;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (ArgumentException argExc)
            {
                exError = argExc;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (DirectoryNotFoundException dte)
            {
                exError = dte;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (FileNotFoundException fnfe)
            {
                exError = fnfe;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (PathTooLongException ptle)
            {
                exError = ptle;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (IOException ie)
            {
                exError = ie;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (NotSupportedException ne)
            {
                exError = ne;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }
            catch (UnauthorizedAccessException ue)
            {
                exError = ue;
                ExceptionReporter.Reporter.HandleException(exError, ExceptionStatus.Wrapped);
            }

            if (exError != null)
            {
                // Need to delete where we partially created thing
                if (destInitialized)
                {
                    File.Delete(destFileName);
                }

                // Produces a message such as "Error moving file a.tif to b.tif", formatted with
                // the current culture.
                string action = copyInsteadOfMove ? "copying" : "moving";
                throw new FileWriteException(string.Format(CultureInfo.CurrentCulture,
                                                        "Error {0} file {1} to {2}",
                                                        action,
                                                        sourceFileName,
                                                        destFileName),
                                          exError);
            }
        }

        /// <summary>
        /// Records one plane of the open time-step session. It moves the plane's thumbnail into the
        /// thumbnail directory and adds the image location to the info file; the Plane object
        /// itself is built later by EndAddTimeStep. The location's time step must match the
        /// session, and the dataset must have been created with a Z step count.
        /// </summary>
        public void AddPlaneInTimeStep(PlaneLocation location,
                                       string imageFile, 
                                       string thumbnailFile)            
        {
            if (InProgressTimeStep == null)
            {
                throw new ExperimentManagerFailureException("Attempting to add plane when not adding time step");
            }

            if (_zStepsPerTimePoint == 0)
            {
                throw new ExperimentManagerFailureException("Attempting to add plane time point size has not been specified");
            }

            if (location.TimeStep != InProgressTimeStep)
            {
                throw new ExperimentManagerFailureException(
                    "Attempting to add a plane with a wrong time step");
            }

            try
            {
                if (thumbnailFile != null)
                {
                    // A Z step of -1 means one thumbnail stands for every Z plane at this time,
                    // channel and stage.
                    if (location.ZStep == -1)
                    {
                        // If the Z-step is -1 we need to copy the thumbnail to all Z-Steps

                        // First write the one for the first Z plane
                        var planeLoc = new PlaneLocation(0, location.TimeStep,
                                                    location.ChannelStep, location.StageStep);
                        string fileName = GetThumbnailFileName(planeLoc);

                        // The source file is moved to the Z 0 name, and that file is then the copy
                        // source for every other Z step.
                        _TryMoveOrCopyFile(thumbnailFile, fileName, false);
                        int lastCreatedZStep = 0;

                        // And copy the rest
                        try
                        {
                            // Example: with 4 Z steps per time point, Z 0 is moved and Z 1 to 3
                            // are copied. If the copy to Z 3 fails, lastCreatedZStep is 2, and Z 1
                            // and Z 2 are deleted below.
                            for (int i = 1; i < _zStepsPerTimePoint; i++)
                            {
                                planeLoc.ZStep = i;
                                string newFile = GetThumbnailFileName(planeLoc);
                                _TryMoveOrCopyFile(fileName, newFile, true);
                                lastCreatedZStep = i;
                            }
                        }
                        catch (FileWriteException fwe)
                        {
                            // Only copies made in this call are removed. The Z 0 file is left in
                            // place, and the exception is rethrown after cleanup.
                            ExceptionReporter.Reporter.HandleException(fwe, ExceptionStatus.Rethrown);
                            // We need to delete all the Z steps we already created
                            for (int i = 1; i <= lastCreatedZStep; i++)
                            {
                                planeLoc.ZStep = i;
                                string newFile = GetThumbnailFileName(planeLoc);
                                if (File.Exists(newFile))
                                {
                                    File.Delete(newFile);
                                }
                            }

                            throw;
                        }
                    }
                    else
                    {
                        string fileName = GetThumbnailFileName(location);
                        _TryMoveOrCopyFile(thumbnailFile, fileName, false);
                    }
                }

                // Every added plane passes true here. An ArgumentException from this call or from
                // the thumbnail handling is reported and rethrown.
                InfoFile.AddLocation(location.ToTuple(), imageFile, true);
            }
            catch (ArgumentException ae)
            {
                ExceptionReporter.Reporter.HandleException(ae, ExceptionStatus.Rethrown);
                throw;
            }
        }

        /// <summary>
        /// Stage-step counterpart of AddPlaneInTimeStep. It requires a matching stage step and
        /// moves a single thumbnail with no Z fan-out. Exceptions propagate without being reported.
        /// </summary>
        public void AddPlaneInStageStep(PlaneLocation location, string imageFile, 
            string thumbnailFile)
        {
            if (InProgressStageStep == null)
            {
                throw new ExperimentManagerFailureException(
                    "Attempting to add plane when not adding stage step");
            }

            if (location.StageStep != InProgressStageStep)
            {
                throw new ExperimentManagerFailureException(
                    "Attempting to add a plane with a wrong stage step");
            }

            if (thumbnailFile != null)
            {
                string fileName = GetThumbnailFileName(location);
                _TryMoveOrCopyFile(thumbnailFile, fileName, false);
            }

            InfoFile.AddLocation(location.ToTuple(), imageFile, true);
        }

        /// <summary>
        /// True when only channels vary, so a valid dataset then holds exactly one plane per
        /// channel. The channel-editing methods require this.
        /// </summary>
        private bool _IsSingleTsz()
        {
            return (NumberOfTimeSteps == 1 && NumberOfStageSteps == 1 && NumberOfZSteps == 1);
        }

        /// <summary>
        /// Deletes the highest channel of a single time/stage/Z dataset from the info file, the
        /// plane table, the thumbnail cache and Channels, and returns the removed location.
        /// </summary>
        private SinglePlaneLocation _RemoveHighestChannel()
        {
            if (!_IsSingleTsz())
            {
                throw new DatasetOperationNotSupportedException(
                    "Dataset must contain a single time/stage/Z");
            }

            var datasetinfoFile = InfoFile as DatasetInfoFile;
            if (datasetinfoFile == null)
            {
                throw new ExperimentManagerFailureException("unexpected dataset info null");
            }

            // With one plane per channel, the highest channel index is the plane count minus one;
            // e.g. 3 planes give channel 2.
            int channelToRemove = _datasetPlanes.Count - 1;
            datasetinfoFile.RemoveHighestChannel(channelToRemove);

            var removedPlaneLocation = new SinglePlaneLocation(0, 0, channelToRemove, 0);
            if (_datasetPlanes.ContainsKey(removedPlaneLocation))
            {
                lock (_thumbnailsLock)
                {
                    _thumbnails.Remove(removedPlaneLocation);
                    _thumbnails.Remove(new PlaneLocation(-1, -1, -1, -1));
                }

                // The plane is taken out of the table before it is disposed.
                var removedPlane = _datasetPlanes[removedPlaneLocation] 
                    as Plane;
                _datasetPlanes.Remove(removedPlaneLocation);
                if (removedPlane != null)
                {
                    removedPlane.Dispose();
                }
            }

            if (Channels.ContainsKey(removedPlaneLocation.ChannelStep))
            {
                Channels.Remove(removedPlaneLocation.ChannelStep);
            }

            // return the location of the plane that was removed
            return removedPlaneLocation;
        }

        /// <summary>
        /// Points one location at a new image file without changing its channel. It then writes the
        /// info file and raises a replace event listing only that location.
        /// </summary>
        public void ReplacePlaneData(SinglePlaneLocation location, string imageFile)
        {
            _ReplacePlaneData(location, null, imageFile);            

            var locations = new Collection<SinglePlaneLocation> { location };            

            _WriteInfoFile();

            s_log.Debug("Raising ExperimentDatasetCollectionChangedEvent");
            _RaiseDatasetChangedEvent(new DatasetPlanesChangedEventArgs(locations));
        }
        
        /// <summary>
        /// Updates the info file entry and the in-memory plane for one location. An existing Plane
        /// is kept and only has its cache items invalidated; a missing one is created. The channel
        /// description is swapped only when a channel is given and its step already exists, so no
        /// channel is added here. The caller writes the info file.
        /// </summary>
        private void _ReplacePlaneData(SinglePlaneLocation location, Channel channel, string imageFile)
        {
            // ReplaceLocation exists only on the concrete DatasetInfoFile, so any other IInfoFile
            // is rejected.
            var datasetinfoFile = InfoFile as DatasetInfoFile;
            if (datasetinfoFile == null)
            {
                throw new ExperimentManagerFailureException("unexpected dataset info null");
            }

            datasetinfoFile.ReplaceLocation(location.ToTuple(), imageFile);

            Plane replacedPlane = null;
            if (_datasetPlanes.ContainsKey(location))
            {
                // Evicts the location's thumbnail and the representative one, since either may
                // have been rendered from the old file.
                lock (_thumbnailsLock)
                {
                    _thumbnails.Remove(location);
                    _thumbnails.Remove(new PlaneLocation(-1, -1, -1, -1));
                }

                replacedPlane = _datasetPlanes[location] as Plane;                
            }

            if (channel != null && Channels.ContainsKey(location.ChannelStep))
            {
                Channels[location.ChannelStep] = channel;
            }

            if (replacedPlane != null)
            {
                replacedPlane.InvalidateCacheItems();
            }
            else
            {
                _datasetPlanes[location] =
                    new Plane(location, InfoFile);
            }            
        }

        /// <summary>
        /// Adds a new channel and its plane at the given location. channel must be non-null,
        /// because its name, wavelength and step are read. Unlike _ReplacePlaneData, a fresh Plane
        /// always takes the slot; any old plane is disposed only after the new one is stored.
        /// </summary>
        private void _ExpandChannels(SinglePlaneLocation location, Channel channel, string imageFile)
        {
            var datasetinfoFile = InfoFile as DatasetInfoFile;
            if (datasetinfoFile == null)
            {
                throw new ExperimentManagerFailureException("unexpected dataset info null");
            }

            datasetinfoFile.ExpandChannelsAndAddLocation(location.ChannelStep,
            channel.Name, channel.Wavelength, 0, 0, 0, imageFile);

            Plane replacedPlane = null;
            if (_datasetPlanes.ContainsKey(location))
            {
                lock (_thumbnailsLock)
                {
                    _thumbnails.Remove(location);
                    _thumbnails.Remove(new PlaneLocation(-1, -1, -1, -1));
                }

                replacedPlane = _datasetPlanes[location] as Plane;                
            }

            _datasetPlanes[location] = new Plane(location, InfoFile);

            // Keyed by channel.Step, while the plane above is keyed by location.ChannelStep.
            Channels[channel.Step] = channel;
            if (replacedPlane != null)
            {
                replacedPlane.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the channel set of a single time/stage/Z dataset from parallel lists of
        /// channels, locations and image files. While i is below the current plane count, entry i
        /// replaces an existing channel; otherwise it appends one. Channels beyond the new count
        /// are then removed from the top down. Counts are then recomputed, the info file written
        /// and the grid validated. Listeners get a reset event if channels were added or removed,
        /// otherwise a replace event.
        /// </summary>
        public void ReplaceChannels(IList<Channel> channels, Collection<SinglePlaneLocation> locations, Collection<string> filePaths)
        {
            if (!_IsSingleTsz())
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single time/stage/Z");
            }

            if (channels == null)
            {
                throw new ArgumentNullException("channels");
            }

            if (locations == null)
            {
                throw new ArgumentNullException("locations");
            }

            if (filePaths == null)
            {
                throw new ArgumentNullException("filePaths");
            }

            if (channels.Count == 0)
            {
                throw new ArgumentException("channels must have at least 1 channel", "channels");
            }

            if (channels.Count != locations.Count)
            {
                throw new ArgumentException("channels must have the same number of entries as locations", "channels");
            }

            if (channels.Count != filePaths.Count)
            {
                throw new ArgumentException("channels must have the same number of entries as filePaths", "channels");
            }

            var datasetinfoFile = InfoFile as DatasetInfoFile;
            if (datasetinfoFile == null)
            {
                throw new ExperimentManagerFailureException("unexpected dataset info null");
            }

            var replacedPlanes = new Collection<SinglePlaneLocation>();
            var expandedChannels = new Collection<SinglePlaneLocation>();
            var removedChannels = new Collection<SinglePlaneLocation>();

            // first process replacement channels
            int index = 0;
            for (; index < locations.Count; index++)
            {
                SinglePlaneLocation location = locations[index];

                // _ExpandChannels adds one plane each time, so the count grows along with index.
                // E.g. 2 existing planes and 3 entries replace indices 0 and 1 and append index 2.
                if (index < _datasetPlanes.Count)
                {
                    // replacing existing channels
                    _ReplacePlaneData(location, channels[index], filePaths[index]);
                   
                    replacedPlanes.Add(location);
                }
                else
                {
                    // add channels
                    _ExpandChannels(location, channels[index], filePaths[index]);                    

                    expandedChannels.Add(location);
                }
            }

            // remove any extra channels
            for (int removeIndex = _datasetPlanes.Count - 1; removeIndex >= index; removeIndex--)
            {
                // Runs once per surplus plane. After the first loop index equals the new channel
                // count, so 4 existing planes and 2 entries remove channel 3 and then channel 2.
                SinglePlaneLocation removedLocation = _RemoveHighestChannel();
                removedChannels.Add(removedLocation);
            }

            // A reset event is sent whenever channels were added or removed; a pure replacement
            // sends only the replaced locations.
            bool raiseResetEvent = expandedChannels.Count > 0 || removedChannels.Count > 0;

            _SetMaxPlaneCounts();
            _WriteInfoFile();

            // Validation runs after the info file has been written, so the file on disk already
            // holds the new channels when this exception is thrown.
            if (!_ValidateDataset())
            {
                throw new ExperimentManagerFailureException(
                    "Removing channel caused invalid dataset");
            }

            if (raiseResetEvent)
            {
                s_log.Debug("Raising DatasetPlanesChanged Reset Event");
                _RaiseDatasetChangedEvent(new DatasetPlanesChangedEventArgs());
            }
            else
            {
                s_log.Debug("Raising DatasetPlanesChanged Replace Event");
                _RaiseDatasetChangedEvent(new DatasetPlanesChangedEventArgs(replacedPlanes));
            }
        }
        
        /// <summary>
        /// Wraps the four indices in a SinglePlaneLocation in the order Z, time, channel, stage.
        /// </summary>
        public IPlane GetPlaneByLocation(int zStep, int timeStep, int channelStep, int stageStep)
        {
            var loc = new SinglePlaneLocation(zStep, timeStep, channelStep, stageStep);
            IPlane plane = GetPlaneByLocation(loc);
            return plane;
        }

        /// <summary>
        /// Throws ArgumentException naming the location when no plane exists there.
        /// </summary>
        public IPlane GetPlaneByLocation(SinglePlaneLocation location)
        {
            IPlane plane = GetPlaneByLocationNoThrow(location);
            if (plane == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                  "The provided Location {0} does not exist in the Dataset",
                  location));
            }

            return plane;
        }

        /// <summary>
        /// Returns null for a missing location, because the Hashtable indexer yields null for an
        /// absent key. It skips the lookup entirely when the dataset is empty or disposed. The
        /// lookup relies on the location type's Equals and GetHashCode.
        /// </summary>
        public IPlane GetPlaneByLocationNoThrow(SinglePlaneLocation location)
        {
            IPlane plane = null;
            if (NumberOfPlanesInDataset > 0)
            {
                plane = (IPlane)_datasetPlanes[location];
            }

            return plane;
        }

        /// <summary>
        /// Sets each count to the highest index seen plus one; e.g. planes at Z steps 0, 1 and 4
        /// give NumberOfZSteps 5. With no planes the counts keep their previous values. Because the
        /// maxima start at 0, a dataset with any plane reports at least one step in every
        /// dimension.
        /// </summary>
        private void _SetMaxPlaneCounts()
        {
            if (_datasetPlanes.Count > 0)
            {
                int zSize = 0;
                int timeSize = 0;
                int channelSize = 0;
                int stageSize = 0;

                foreach (IPlane plane in _datasetPlanes.Values)
                {
                    if (plane.Location.ZStep >= zSize)
                    {
                        zSize = plane.Location.ZStep;
                    }

                    if (plane.Location.TimeStep >= timeSize)
                    {
                        timeSize = plane.Location.TimeStep;
                    }

                    if (plane.Location.ChannelStep >= channelSize)
                    {
                        channelSize = plane.Location.ChannelStep;
                    }

                    if (plane.Location.StageStep >= stageSize)
                    {
                        stageSize = plane.Location.StageStep;
                    }
                }

                NumberOfChannelSteps = channelSize + 1;
                NumberOfStageSteps = stageSize + 1;
                NumberOfTimeSteps = timeSize + 1;
                NumberOfZSteps = zSize + 1;
            }
        }

        public bool HasPlane(SinglePlaneLocation location)
        {
            return (_datasetPlanes.ContainsKey(location));
        }

        /// <summary>
        /// Returns false unless each channel index below NumberOfChannelSteps has a Channels entry
        /// and each Z/time/channel/stage combination within the counts has a plane. An empty plane
        /// table counts as valid.
        /// </summary>
        private bool _ValidateDataset()
        {
            bool validDataset = true;
            if (_datasetPlanes.Count > 0)
            {
                // Validate Channel Info
                int i;
                for (i = 0; i < NumberOfChannelSteps; ++i)
                {
                    if (!Channels.ContainsKey(i))
                    {
                        validDataset = false;
                        break;
                    }
                }
                // Validate Rest of Planes
                var loc = new SinglePlaneLocation(0, 0, 0, 0);
                // One location object is reused, and its fields are set afresh for each probe.
                for (int z = 0; z < NumberOfZSteps; ++z)
                {
              
                    loc.ZStep = z;
                    for (int t = 0; t < NumberOfTimeSteps; ++t)
                    {
                        loc.TimeStep = t;

                        for (int c = 0; c < NumberOfChannelSteps; ++c)
                        {
                            loc.ChannelStep = c;
                            for (int s = 0; s < NumberOfStageSteps; ++s)
                            {
                                loc.StageStep = s;
                                if (!HasPlane(loc))
                                {
                                    validDataset = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return validDataset;
        }

        /// <summary>
        /// Picks the middle plane in every dimension through the all -1 location. It throws
        /// ArgumentException if that plane is missing, which includes an empty dataset.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IPlane GetRepresentativePlane()
        {
            var location = new PlaneLocation(-1, -1, -1, -1);
            return GetPlaneByLocation(GetRepresentativeSinglePlaneLocation(location));
        }

        /// <summary>
        /// Each -1 component becomes the middle index of its dimension by integer division; e.g. 5
        /// Z steps give 2, and so do 4. Any other value is passed through unchecked.
        /// </summary>
        public SinglePlaneLocation GetRepresentativeSinglePlaneLocation(PlaneLocation location)
        {
            var toUse = new SinglePlaneLocation(0, 0, 0, 0);
            if (location.ZStep == -1)
            {
                toUse.ZStep = NumberOfZSteps / 2;
            }
            else
            {
                toUse.ZStep = location.ZStep;
            }

            if (location.TimeStep == -1)
            {
                toUse.TimeStep = NumberOfTimeSteps / 2;
            }
            else
            {
                toUse.TimeStep = location.TimeStep;
            }

            if (location.ChannelStep == -1)
            {
                toUse.ChannelStep = NumberOfChannelSteps / 2;
            }
            else
            {
                toUse.ChannelStep = location.ChannelStep;
            }

            if (location.StageStep == -1)
            {
                toUse.StageStep = NumberOfStageSteps / 2;
            }
            else
            {
                toUse.StageStep = location.StageStep;
            }

            return toUse;
        }

        #region IDisposable

        /// <summary>
        /// Makes Dispose idempotent: a second call returns at once.
        /// </summary>
        private bool _alreadyDisposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Thumbnails, the measurement manager and all planes are released only when called from
        /// Dispose(); either way the object is then marked disposed. Afterwards the thumbnail and
        /// plane tables are null.
        /// </summary>
        protected virtual void Dispose (bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // lock thumbnails
                lock (_thumbnailsLock)
                {
                    s_log.Debug("Closing all thumbnails in dataset");
                    // Each thumbnail is closed and removed from the shared cache while this method
                    // holds the lock that GetThumbnail uses.
                    foreach (Thumbnail th in _thumbnails.Values)
                    {
                        th.Close();
                        Cache.RemoveCacheItem(th.CacheKey);
                    }

                    _thumbnails = null;
                }

                // Pass on to IMeasurementManager to allow it 
                // to dispose of itself
                if (MeasurementManager != null)
                {
                    MeasurementManager.Dispose();
                    MeasurementManager = null;
                }

                // Pass on to dataset planes to allow them 
                // to dispose of themselves
                foreach(Plane plane in _datasetPlanes.Values)
                {
                    plane.Dispose();
                }

                _datasetPlanes = null;
            }

            _alreadyDisposed = true;
        }

        #endregion

        #region IThumbnailSource Members

        /// <summary>
        /// Returns the cached thumbnail for a location, creating it on first request. Indices are
        /// checked only against upper bounds, so -1 components such as the representative location
        /// are accepted. Creation and insertion into both _thumbnails and the global cache happen
        /// under the lock, so concurrent callers share one instance.
        /// </summary>
        public IThumbnail GetThumbnail(PlaneLocation planeLocation)
        {
            if (planeLocation == null)
            {
                throw new ArgumentNullException("planeLocation");
            }

            if (planeLocation.StageStep >= NumberOfStageSteps ||
                planeLocation.ZStep >= NumberOfZSteps ||
                planeLocation.TimeStep >= NumberOfTimeSteps ||
                planeLocation.ChannelStep >= NumberOfChannelSteps)
            {
                throw new ArgumentException("planeLocation is invalid for this Dataset", 
                    "planeLocation");
            }

            Thumbnail thumbnail;

            lock (_thumbnailsLock)
            {
                // The as cast yields null both for a missing key and for a value that is not a
                // Thumbnail, so either case builds a new one.
                thumbnail = _thumbnails[planeLocation] as Thumbnail;
                if (thumbnail == null)
                {
                    s_log.Debug("Adding a thumbnail to dataset");
                    thumbnail = new Thumbnail(this, planeLocation,
                        _DesiredXSize, _DesiredYSize);
                    _thumbnails.Add(planeLocation, thumbnail);
                    CacheManager.Cache.InsertCacheItem(thumbnail);
                }
            }

            return thumbnail;
        }

        /// <summary>
        /// Builds the name t{time}s{stage}z{z}c{channel}.tn.tif with invariant formatting; e.g.
        /// time 3, stage 0, Z 2, channel 1 give t3s0z2c1.tn.tif. Returns null when no thumbnail
        /// directory is set.
        /// </summary>
        public string GetThumbnailFileName(PlaneLocation location)
        {
            if (ThumbnailDirectory == null)
            {
                return null;
            }

            string fileName = string.Format(CultureInfo.InvariantCulture, "t{0}s{1}z{2}c{3}.tn.tif",
                                location.TimeStep, location.StageStep, location.ZStep, location.ChannelStep);
            return Path.Combine(ThumbnailDirectory, fileName);
        }

        #endregion

        #region IMeasurementManager Members
        /// <summary>
        /// The dataset disposes whichever manager it holds, both when a new one is set and in
        /// Dispose.
        /// </summary>
        public IMeasurementManager MeasurementManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Called by libraries that are creating a measurement manager to save
        /// </summary>
        public void SetMeasurementManager(IMeasurementManager newManager)
        {
            // The previous manager is disposed before the new one is stored, so callers must not
            // keep using the old instance.
            if (MeasurementManager != null)
            {
                MeasurementManager.Dispose();
            }

            MeasurementManager = newManager;
        }

        #endregion
    }
}
