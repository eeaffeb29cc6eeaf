/*
 * Runs image measurements for wells site by site on a small pool of background workers, and
 * reports each well's summary table once all its expected sites are counted. A caller registers a
 * well with StartWellAnalysis and then queues each site with QueueSiteProcessing. Jobs go into one
 * blocking queue that up to _maxAnalysisTasks worker tasks drain, and each worker holds a
 * semaphore slot while it runs. For each site, the channel pixels are loaded, measured through the
 * configured transform, written to the well's shared inserter, and the site is then reported to
 * its WellData. Close stops intake, waits for the workers and disposes unfinished wells.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelleRo.Globals;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    public class AnalysisEngine : IAnalysisEngine, IDisposable
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(PlateProcessorBase));

        /// <summary>
        /// Serializes site completion against Close, so Close cannot clear and dispose wells while
        /// a site is being reported.
        /// </summary>
        private readonly object _completionLock = new object();

        /// <summary>
        /// These limits on concurrency are defined on purpose
        /// </summary>
        private const int _DefaultMaxAnalysisTasks = 2;

        /// <summary>
        /// Longest wait for a free worker slot when a site is queued; if it passes, the job stays
        /// in the queue for an already running worker to take.
        /// </summary>
        private const double _SiteProcessorStartupTimeoutMs = 200;
        private const int _SiteProcessorJobWaitTimeSeconds = 2;
        /// <summary>
        /// Per-slot wait that Close uses before it gives up and cancels the workers.
        /// </summary>
        private const int _ShutdownTaskCompletionTimeoutMs = 3000;

        /// <summary>
        /// Counts worker slots: a worker holds one from start until it exits, so at most
        /// _maxAnalysisTasks workers run at once.
        /// </summary>
        private readonly SemaphoreSlim _concurrentTasks;
        private readonly int _maxAnalysisTasks;
        private readonly MiniMaxAnalysisManager _analysisManager;
        /// <summary>
        /// FIFO queue shared by all wells; workers block on it until a job arrives or Close
        /// completes it.
        /// </summary>
        private readonly BlockingCollection<ProcessJobData> _jobQueue;
        /// <summary>
        /// Cancelled only by Close when workers do not finish in time; workers and processing steps
        /// poll it to stop early.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        /// <summary>
        /// Wells that were started and not yet completed, keyed by dataset; the key rejects
        /// duplicate starts and lets queued sites find their WellData.
        /// </summary>
        private readonly ConcurrentDictionary<WellDataset, WellData> _activeWells = new ConcurrentDictionary<WellDataset, WellData>();
        private bool _alreadyDisposed;

        public AnalysisEngine(MiniMaxAnalysisManager analysisManager)
        {
            if (analysisManager == null)
            {
                throw new ArgumentNullException("analysisManager");
            }

            _analysisManager = analysisManager;
            // Reads MaxAnalysisTasks from app settings; a missing or non-numeric value falls back
            // to 2.
            var sMaxAnalysisTasks = System.Configuration.ConfigurationManager.AppSettings["MaxAnalysisTasks"];
            if (!int.TryParse(sMaxAnalysisTasks, out _maxAnalysisTasks))
            {
                _maxAnalysisTasks = _DefaultMaxAnalysisTasks;
            }
            // For example, 0 becomes 1 and 20 becomes 12; the semaphore is sized from the clamped
            // value.
            _maxAnalysisTasks = Math.Min(Math.Max(1, _maxAnalysisTasks), 12); // Range from 1 to 12
            _concurrentTasks = new SemaphoreSlim(_maxAnalysisTasks);
            this._jobQueue = new BlockingCollection<ProcessJobData>(new ConcurrentQueue<ProcessJobData>());
        }

        /// <summary>
        /// Begins analysis for a well dataset and configures the engine to expect a number of sites.
        /// </summary>
        /// <param name="dataset">Well dataset to analyze.</param>
        /// <param name="expectedSites">The number of sites expected to be fed to the engine for processing</param>
        /// <param name="handleWellAnalysisCompleted">Raised when processing is complete. Contains the results in a data table</param>
        /// <exception cref="PellalinAnalysisAppLogicFailureException">Thrown when trying to start a new analysis while another one for the same dataset is still pending</exception>
        public void StartWellAnalysis(WellDataset dataset, int expectedSites, Action<DataTable, int> handleWellAnalysisCompleted)
        {
            // IsCompleted only turns true after Close has called CompleteAdding and the queue has
            // drained, so this rejects starts on a closed, empty engine.
            if (this._jobQueue.IsCompleted)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_EngineClosedCantStart);
            }

            var wellData = new WellData(dataset, expectedSites, _analysisManager, handleWellAnalysisCompleted);

            // _activeWells dictionary is used to determine if an analysis has already been started for a given well dataset
            bool added = _activeWells.TryAdd(dataset, wellData);
            // TryAdd fails when the dataset is already active, meaning it was started and not all
            // of its sites have been reported yet.
            if (!added)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_AnalysisInProgress);
            }
        }


        public void QueueSiteProcessing(WellDataset dataset, int siteX, int siteY)
        {
            if (this._jobQueue.IsCompleted)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_EngineClosedCantQueue);
            }

            WellData wellData;
            // A site can only be queued after StartWellAnalysis registered its dataset and before
            // that well completed.
            bool gotWellData = this._activeWells.TryGetValue(dataset, out wellData);
            if (!gotWellData)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_UninitializedAnalysis);
            }

            var jobData = new ProcessJobData(wellData, siteX, siteY);

            _jobQueue.Add(jobData);
            // Each queued job tries to start a worker; if all slots stay busy past the timeout, an
            // existing worker picks the job up from the queue.
            _StartSiteProcessorTask();
        }

        /// <summary>
        /// Tries to claim a worker slot within 200 ms and, on success, starts a looping worker that
        /// owns that slot.
        /// </summary>
        private void _StartSiteProcessorTask()
        {
            try
            {
                if (_concurrentTasks.Wait(TimeSpan.FromMilliseconds(_SiteProcessorStartupTimeoutMs), _tokenSource.Token))
                {
                    try
                    {
                        Task.Factory.StartNew(_SiteProcessor, _tokenSource.Token, TaskCreationOptions.PreferFairness,
                                              TaskScheduler.Default);
                    }
                    catch (OperationCanceledException) // rarely, if the engine is closed exactly here
                    {
                        _concurrentTasks.Release(); // If the task actually gets started, it is done, task is responsible for releasing it.
                    }
                }
                return;
            }
            catch (OperationCanceledException)
            {
                // This can happen if Close has been called while waiting and will cause exit run path
                //   to be invoked in due course
            }
        }

        /// <summary>
        /// Worker loop that takes jobs one at a time until the queue is completed and empty
        /// (TryTake returns false) or the token is cancelled (TryTake throws); the finally returns
        /// its slot on either path.
        /// </summary>
        private void _SiteProcessor()
        {
            try
            {
                ProcessJobData jobData;
                while (_jobQueue.TryTake(out jobData, Timeout.Infinite, _tokenSource.Token))
                {
                    _ProcessSite(jobData);
                }
            }
            catch (OperationCanceledException)
            {
                // This can happen normally when Close has been called
                // normal path if dataset goes away
            }
            finally
            {
                _concurrentTasks.Release();
            }
        }


        /// <summary>
        /// The routine that is run in a worker task - where the real work is done
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void _ProcessSite(object data)
        {
            // Jobs taken after Close cancels are dropped without being reported.
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }
            var jobData = (ProcessJobData)data;
            string wellInfo = string.Format(CultureInfo.CurrentCulture, "Well {0}, siteX {1}, siteY {2}", jobData.Well.Dataset.Name, jobData.SiteX, jobData.SiteY);
            s_log.DebugFormat("Site ready for processing. May be waiting for semaphore. {0}", wellInfo);
            // Both default to 1, so a skipped measurement reports neutral values to the well's
            // summary.
            double totalWellPixelCount = 1;
            double calibratedPixelArea = 1;
            try
            {

                // With analysis type None no images are loaded; the site is counted straight away
                // so the well can still complete.
                if (_analysisManager.ActiveAnalysis.AnalysisType.GetValueAsEnum() == AnalysisType.None)
                {
                    _RemoveSiteAfterProcessed(jobData, totalWellPixelCount, calibratedPixelArea);
                }
                else
                {
                    s_log.DebugFormat("Site Processing running. {0}", wellInfo);
                    _MeasureAllChannelsOfSite(jobData, ref totalWellPixelCount, ref calibratedPixelArea);
                    // A cancelled site is not reported, so its well never completes and is left
                    // for Close to dispose.
                    if (_tokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    _RemoveSiteAfterProcessed(jobData, totalWellPixelCount, calibratedPixelArea);
                }
            }
            catch (Exception e)
            {
                // Any failure, including ReportSiteProcessed throwing for an extra site, becomes
                // an ErrorEvent and the site is not counted; with no subscribers the error is
                // dropped. Copying the delegate first keeps the null check and the call on the
                // same value.
                EventHandler<ErrorEventArgs> handler = ErrorEvent;
                if (handler != null)
                {
                    var error = new GALRARIX.CommonComponents.ErrorHandling.ComponentError(AssemblyErrorCode.WellAnalysisError, e);
                    handler(this, new ErrorEventArgs(error));
                }
            }
        }

        /// <summary>
        /// Loads every channel of one site, keeps only the planes needed for measurement, and runs
        /// the transform once with all kept planes as named inputs. totalPixelCount and
        /// calibratedPixelArea are overwritten per channel, so the caller gets the last channel's
        /// values.
        /// </summary>
        private void _MeasureAllChannelsOfSite(ProcessJobData jobData, ref double totalPixelCount,
                                               ref double calibratedPixelArea)
        {
            // The transform and its parameters are rebuilt from the active configuration string
            // for every site.
            var config = _analysisManager.ActiveAnalysis.GetConfigurationString();
            var transformFunction = ImageAnalysisRunner.GetTransformFromConfiguration(config);
            var parameters = ImageAnalysisRunner.CreateParametersForTransform(transformFunction, config);
            PellalinTransformInputParameters pellalinParameters = parameters.InputParameters as PellalinTransformInputParameters;
            // When no ROI lies on this site, each channel is loaded only for the pixel count and
            // released at once, and nothing is measured.
            var hasRois = _IsRoiTouchingSite(jobData, pellalinParameters);

            var sourceImageNames = new List<string>();
            var metadataList = new List<PlaneMetadata>();
            var locationList = new List<SinglePlaneLocation>();
            var sourceChannelIndices = new Dictionary<string, int>();
            var sourceImages = new List<Pixels>();

            try
            {
                for (int channel = 0; channel < jobData.Well.Wavelength.Count; channel++)
                {
                    SinglePlaneLocation location = jobData.Well.Dataset.GetSitePlaneLocation(jobData.SiteX, jobData.SiteY, channel);
                    Pixels pixels;
                    PlaneMetadata metadata;
                    _GetPixelsAndMetadata(jobData.Well.Dataset, location, out pixels, out metadata);
                    // A plane without metadata gets an empty one, so the calibration lookup and
                    // metadata tagging below can still run.
                    if (metadata == null)
                    {
                        metadata = new PlaneMetadata(new Dictionary<string, object>());
                    }

                    totalPixelCount = _GetTotalPixelCount(jobData.Well, metadata, pellalinParameters, pixels, out calibratedPixelArea);
                    if (hasRois && !_tokenSource.IsCancellationRequested)
                    {
                        // Inputs are named by the floored wavelength; for example, 488.7 becomes
                        // 488.
                        var wavelength = Math.Floor(jobData.Well.Wavelength[channel]);
                        ImageMetadata.AddPellalinMetadata(metadata, jobData.SiteX, jobData.SiteY, wavelength);

                        // Make sure the next configuration parameters have a place to go if there were more loaded than we expected
                        var sWavelength = wavelength.ToString(CultureInfo.InvariantCulture);
                        // If the configuration has no input with this name, one is appended and
                        // named, so every kept channel has a parameter slot.
                        if (!parameters.InputImageNames.OfType<ValueParameter<string>>().Select(n => n.GetValue()).Contains(
                                sWavelength))
                        {
                            parameters.InputImageNames.AddAdditionalInput();
                            parameters.InputImageNames[parameters.InputImageNames.Count - 1].SetValue(sWavelength);
                        }
                        // Maps the input name back to its channel index for the measurement data.
                        sourceChannelIndices[sWavelength] = channel;

                        sourceImageNames.Add(sWavelength);
                        sourceImages.Add(pixels);
                        metadataList.Add(metadata);
                        locationList.Add(location);

                        if (_tokenSource.IsCancellationRequested)
                        {
                            // Returning here still passes through the finally that releases the
                            // kept pixels.
                            return;
                        }
                    }
                    else if (pixels != null)
                    {
                        // Pixels that are not kept for measurement are released immediately.
                        pixels.Release();
                    }
                }
                // No kept planes, because no ROI is on this site or the run was cancelled, means
                // no measurement and no inserter use for this site.
                if (sourceImages.Count > 0)
                {
                    // Data comes from pixels and metadata previously loaded, not pixels and metadata already in the well dataset
                    var planeMeasurementData = new PlaneMeasurementData(sourceChannelIndices, transformFunction.Properties, parameters, null);
                    // The four lists are index-aligned: entry i of each belongs to the same
                    // channel.
                    planeMeasurementData.SetSourcePlanes(sourceImageNames, sourceImages, metadataList, locationList);

                    // locationList[0] is the first kept channel's location, which serves as the
                    // site's location for the inserted measurements.
                    _MeasureSite(transformFunction, jobData.Well, locationList[0], planeMeasurementData);
                    planeMeasurementData.CleanUp();
                }
            }
            finally
            {
                // Releases every kept plane, whether the measurement succeeded or threw.
                foreach (Pixels sourceImage in sourceImages)
                {
                    sourceImage.Release();
                }
            }
        }

        /// <summary>
        /// Counts the site for its well under _completionLock and, when it was the last expected
        /// site, removes the well from _activeWells so the dataset can be started again.
        /// </summary>
        private void _RemoveSiteAfterProcessed(ProcessJobData jobData, double totalWellPixelCount, double calibratedPixelArea)
        {
            // possibly re-enterable because of finishing a site deep inside analysis as well as after measurement for
            //  efficieny.   Note Close not on queue, it terminates tasks aggressively with cancel token before processing
            //  all jobs (hence the need for the lock)
            lock (_completionLock)
            {
                var isComplete = jobData.Well.ReportSiteProcessed(totalWellPixelCount, calibratedPixelArea);
                if (isComplete)
                {
                    WellData trash;
                    _activeWells.TryRemove(jobData.Well.Dataset, out trash);
                }
            }
        }

        /// <summary>
        /// Returns true when there are no parameters or no ROIs, so the whole site is measured.
        /// Otherwise it returns true only if some ROI is hosted on this exact site with positive
        /// width and height; for example, a 10x0 ROI on the site does not count.
        /// </summary>
        private bool _IsRoiTouchingSite(ProcessJobData jobData, PellalinTransformInputParameters pellalinParameters)
        {
            var hasRois = true;
            if (pellalinParameters != null)
            {
                var rois = pellalinParameters.WellRois;
                if (rois != null && rois.Count > 0)
                {
                    hasRois = rois.AsEnumerable().Any(r => (r.HostSiteX.GetValue() == jobData.SiteX) &&
                                                           (r.HostSiteY.GetValue() == jobData.SiteY) &&
                                                           r.Width.GetValue() > 0 && r.Height.GetValue() > 0);
                }
            }
            return hasRois;
        }

        private void _MeasureSite(ITransformFunction transformFunction, WellData well, SinglePlaneLocation location,
            PlaneMeasurementData planeMeasurementData)
        {
            // planeMeasurementData is passed as both arguments of the analysis run.
            ImageAnalysisRunner.RunAnalysis(_analysisManager.ActiveAnalysis.GetConfigurationString(), planeMeasurementData, planeMeasurementData);
            // On cancellation nothing is inserted, and the well's inserter may never be created.
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }
            // The well's one shared inserter is ended and disposed by ReportSiteProcessed after the
            // last site, so it is not disposed here.
            ThreadSafeDataInserter inserter = well.GetInserter(transformFunction.Properties.DisplayName);
            inserter.AddPlaneMeasurements(location,
                                                       planeMeasurementData.InputParameters.InputParameters,
                                                       planeMeasurementData.ObjectMeasurementLabels,
                                                       planeMeasurementData.ObjectMeasurementResults,
                                                       planeMeasurementData.ResultSegmentations);
        }

        /// <summary>
        /// Returns the pixel count used for the well summary and sets the area of one pixel from
        /// spatial calibration; both stay 1 without Pellalin parameters.
        /// </summary>
        private double _GetTotalPixelCount(WellData well, PlaneMetadata metadata,
                                           PellalinTransformInputParameters pellalinParameters, Pixels pixels, out double calibratedPixelArea)
        {
            calibratedPixelArea = 1;
            if (pellalinParameters == null)
            {
                return 1.0;
            }
            double totalPixelCount = 1;

            // Only the X key is checked before both values are read; for example, 0.5 by 0.5 gives
            // an area of 0.25 per pixel.
            if (metadata.Data.ContainsKey("SpatialCalibrationX"))
            {
                var spatialX = (double)metadata.Data["SpatialCalibrationX"];
                var spatialY = (double)metadata.Data["SpatialCalibrationY"];
                calibratedPixelArea = spatialX * spatialY;
            }

            var rois = pellalinParameters.WellRois;
            if (rois != null && rois.Count > 0)
            {
                // Length * width to count pixels on image
                int roiPixels = rois.Sum(roi => roi.Width.GetValue() * roi.Height.GetValue());
                // The sum covers every ROI of the well, not only this site's; for example, 100x50
                // and 20x20 give 5400. A total of 0 keeps the default of 1.
                if (roiPixels > 0)
                {
                    totalPixelCount = roiPixels;
                }
            }
            // used when there are no ROIs
            else if (pixels != null)
            {
                // For example, 1024x1024 planes in a 3x3 site grid give 1048576 * 9 = 9437184
                // pixels for the whole well.
                var pixelsInPlane = pixels.Width * pixels.Height;
                var xySiteCount = well.Dataset.XSiteCount * well.Dataset.YSiteCount;

                totalPixelCount = pixelsInPlane * xySiteCount; // Total number of pixels in the well
            }
            return totalPixelCount;
        }

        /// <summary>
        /// Stops intake, waits for the workers, then disposes every unfinished well; holding
        /// _completionLock keeps site completions from running in between.
        /// </summary>
        public void Close()
        {
            lock (_completionLock)
            {
                // After this, Add throws, and workers leave their loop once the queue is empty.
                _jobQueue.CompleteAdding();
                // Best effort to signal all tasks when cancel does not happen fast, which it really should
                var maxAnalysisTasks = _maxAnalysisTasks;
                // Takes up to max slots, waiting up to 3 s for each. The first wait that times
                // out cancels all workers.
                for (int i = 0; i < maxAnalysisTasks; i++)
                {
                    // Each acquired slot belongs to a worker that has exited, and Close never
                    // releases it, so no new worker can start afterwards.
                    if (!_concurrentTasks.Wait(_ShutdownTaskCompletionTimeoutMs))
                    {
                        // Cancelling makes blocked workers throw out of TryTake and makes
                        // in-progress sites stop at their next token check.
                        _tokenSource.Cancel();
                        break;
                    }
                }


                // Clear the job storage
                var activeWells = _activeWells.Values.ToArray();
                _activeWells.Clear();
                // Dispose any in progress data inserters
                foreach (var wellData in activeWells)
                {
                    // Disposing a well disposes its inserter if it is still open, without ending
                    // its measurement set.
                    wellData.Dispose();
                }
            }
        }

        /// <summary>
        /// Yields null pixels and metadata when no dataset is given.
        /// </summary>
        private void _GetPixelsAndMetadata(IDataset dataset, SinglePlaneLocation location, out Pixels pixels,
            out PlaneMetadata metadata)
        {
            if (dataset != null)
            {
                pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(dataset, location);
                metadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(dataset, location);
                return;
            }
            pixels = null;
            metadata = null;
        }

        /// <summary>
        /// Raised on worker threads when a site fails, so handlers run on that worker.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorEvent;

        ~AnalysisEngine()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed objects are disposed only on the explicit Dispose path; this does not call
        /// Close, so running workers are not stopped here.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }
            if (isDisposing)
            {
                if (_concurrentTasks != null)
                {
                    _concurrentTasks.Dispose();
                }
                if (_jobQueue != null)
                {
                    _jobQueue.Dispose();
                }
                if (_tokenSource != null)
                {
                    _tokenSource.Dispose();
                }
            }
            _alreadyDisposed = true;
        }

        /// <summary>
        /// Immutable description of one queued site: the owning well and the site's grid position.
        /// </summary>
        private class ProcessJobData
        {
            public ProcessJobData(WellData wellData, int siteX, int siteY)
            {
                Well = wellData;
                SiteX = siteX;
                SiteY = siteY;
            }

            public WellData Well { get; private set; }
            public int SiteX { get; private set; }
            public int SiteY { get; private set; }
        }

        /// <summary>
        /// Per-well state shared by all of that well's site jobs: expected and processed site
        /// counts, the lazily created data inserter, and the completion callback.
        /// </summary>
        private class WellData : IDisposable
        {
            /// <summary>
            /// Static, so one lock serializes inserter creation and completion reporting across all
            /// wells, not just this one.
            /// </summary>
            private static readonly object s_lockObject = new object();

            private int _sitesProcessed;
            private readonly Action<DataTable, int> _handleWellAnalysisCompleted;
            private readonly MiniMaxAnalysisManager _analysisManager;
            private ThreadSafeDataInserter _dataInserter;
            private int _measurementId;
            private DataTable _results;
            private readonly int _siteCount;
            private bool _alreadyDisposed;

            public WellData(WellDataset dataset, int siteCount, MiniMaxAnalysisManager analysisManager,
                            Action<DataTable, int> handleWellAnalysisCompleted)
            {
                this._analysisManager = analysisManager;
                this._handleWellAnalysisCompleted = handleWellAnalysisCompleted;
                _siteCount = siteCount;
                Dataset = dataset;
                Wavelength = new Dictionary<int, double>();
                // Maps channel index to wavelength for the engine's per-channel loop.
                for (int i = 0; i < dataset.Channels.Count; i++)
                {
                    Wavelength[i] = dataset.Channels[i].Wavelength;
                }
                ChannelNameDictionary = new Dictionary<string, int>();
                foreach (KeyValuePair<int, Channel> kvp in dataset.Channels)
                {
                    ChannelNameDictionary[kvp.Value.Name] = kvp.Key;
                }
            }

            public WellDataset Dataset { get; private set; }
            public Dictionary<int, double> Wavelength { get; private set; }

            private Dictionary<string, int> ChannelNameDictionary { get; set; }

            /// <summary>
            /// Creates the well's inserter and starts its measurement set on the first call; later
            /// calls return the same inserter, so all sites of a well write into one measurement
            /// set.
            /// </summary>
            public ThreadSafeDataInserter GetInserter(string transformName)
            {
                bool lockObjectEntered = false;
                try
                {
                    Monitor.Enter(s_lockObject, ref lockObjectEntered);
                    if (_dataInserter == null)
                    {
                        var dsManager = Dataset.MeasurementManager as DatasetMeasurementManager;
                        this._dataInserter = new ThreadSafeDataInserter(dsManager);
                        // The measurement set id is kept for the summary table and the completion
                        // callback.
                        _measurementId = (int)_dataInserter.StartMeasurementSet(transformName, transformName, string.Empty, string.Empty);
                    }
                }
                finally
                {
                    if (lockObjectEntered)
                    {
                        Monitor.Exit(s_lockObject);
                    }
                }
                return this._dataInserter;
            }

            /// <summary>
            /// Counts one processed site and returns true exactly when the count reaches the
            /// expected site count. For example, with 4 sites the fourth call returns true and a
            /// fifth throws; with 0 expected sites the first call throws.
            /// </summary>
            public bool ReportSiteProcessed(double totalWellPixelCount, double calibratedPixelArea)
            {
                bool lockObjectEntered = false;
                try
                {
                    Monitor.Enter(s_lockObject, ref lockObjectEntered);
                    _sitesProcessed++;
                    if (_sitesProcessed > _siteCount)
                    {
                        throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_UnexpectedSiteResults);
                    }

                    if (_sitesProcessed == _siteCount)
                    {
                        // A null inserter means no site was measured, so an empty results table is
                        // passed and the id stays at its default of 0.
                        if (this._dataInserter != null)
                        {
                            // The measurement set is ended before the summary is built from it;
                            // the pixel count and area come from the site that completed the well.
                            this._dataInserter.EndMeasurementSet();
                            this._dataInserter.Dispose();
                            this._dataInserter = null;
                            _results = SummaryResultsUtilities.CreateSummaryTable(_analysisManager.ActiveAnalysis, Dataset.MeasurementManager as DatasetMeasurementManager, _measurementId, totalWellPixelCount, calibratedPixelArea);
                        }
                        else
                        {
                            _results = new DataTable("Analysis Results") {Locale = CultureInfo.CurrentCulture};
                        }
                        if (_handleWellAnalysisCompleted != null)
                        {
                            // The callback runs while this lock and the engine's completion lock
                            // are held, so it blocks reporting for every well until it returns.
                            _handleWellAnalysisCompleted(_results, _measurementId);
                        }
                        return true;
                    }
                }
                finally
                {
                    if (lockObjectEntered)
                    {
                        Monitor.Exit(s_lockObject);
                    }
                }
                return false;
            }

            ~WellData()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposes an inserter left open by a well that never completed; a completed well has
            /// already set it to null.
            /// </summary>
            protected virtual void Dispose(bool isDisposing)
            {
                if (_alreadyDisposed)
                {
                    return;
                }
                if (isDisposing && this._dataInserter != null)
                {
                    this._dataInserter.Dispose();
                }
                _alreadyDisposed = true;
            }
        }
    }
}
