using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;
using BelleRo.Measurement;
using BelleRo.StatusOutput;
using BelleRo.Utilities;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// A base class for the processors of different types of imaging plates
    /// </summary>
    internal abstract class PlateProcessorBase : IExperimentProcessing, IDisposable
    {
        /// <summary>
        /// This is the name of a dummy column that is created by well analysis controller when it surfaces an analysis result. The value in this column will be an empty string.
        /// </summary>
        public const string NoMeasurementsAvailableName = "No Measurements";

        /// <summary>
        /// This is the value that appears in the No Measurements column that is produced when no analysis was run
        /// </summary>
        private const double _NoMeasurementsAvailableValue = double.NaN;

        private PlateExperiment _experiment;
        private readonly ExperimentInfo _experimentInfo;
        private readonly Action<ExperimentDatasetArgs> _wellCompletedCallback;
        private BlockingCollection<ImageInfoAndFile> _readyImages;
        private readonly IAnalysisEngine _analysisEngine;
        private Dictionary<string, WellProcessor> _wellProcessors;
        private BackgroundWorker _worker;
        private bool _experimentInProgress;
        private readonly ImageAcquisitionParams _acquisitionParams;
        private int _wellsRemainingToBeProcessed;
        private int _imagesRemainingToBeRead;
        private readonly AcquisitionDeviceConfig _acquisitionDeviceConfig;
        private IPixelsProcessor _shadingProcessor;
        private readonly IImageAcquisitionInterface _acquisition;
        private IList<Channel> _channels;
        private bool _alreadyDisposed;

        /// <summary>
        /// The logger object
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof (PlateProcessorBase));

        /// <summary>
        /// Return the appropriate implementation of the image saver for this plate type
        /// </summary>
        protected abstract IImageSaver ImageSaver
        {
            get;
        }

        /// <summary>
        /// Create the dataset and the properties specific for each plate type
        /// </summary>
        /// <returns>
        /// The created dataset
        /// </returns>
        protected abstract PlateExperiment CreateExperiment();

        /// <summary>
        /// Create a new instance of PlateProcessorBase 
        /// </summary>
        /// <param name="acquisitionParams">
        /// The acquisition parameters
        /// </param>
        /// <param name="wellCompletedCallback">
        /// The callback function when an analysis is completed
        /// </param>
        protected PlateProcessorBase(IAnalysisEngine analysisEngine, ImageAcquisitionParams acquisitionParams,
                                     Action<ExperimentDatasetArgs> wellCompletedCallback, 
                                     AcquisitionDeviceConfig acquisitionDeviceConfig, IImageAcquisitionInterface acquisition, ExperimentInfo experimentInfo)
        {
            // The handler is attached to the engine and never detached, so the engine keeps this
            // processor reachable for as long as the engine itself lives.
            _analysisEngine = analysisEngine;
            _analysisEngine.ErrorEvent += _HandleAnalysisErrorEvent;

            _experimentInProgress = false;
            _acquisitionParams = acquisitionParams;
            _wellCompletedCallback = wellCompletedCallback;
            _acquisitionDeviceConfig = acquisitionDeviceConfig;
            _acquisition = acquisition;
            _experimentInfo = experimentInfo;
            
        }

        /// <summary>
        /// The base class for the acquisition settings
        /// </summary>
        protected AcquisitionDeviceConfig AcquisitionDeviceConfig
        {
            get
            {
                return _acquisitionDeviceConfig;
            }
        }

        /// <summary>
        /// The information pertaining the experiment
        /// </summary>
        protected ExperimentInfo ExperimentInfo
        {
            get
            {
                return _experimentInfo;
            }
        }

        /// <summary>
        /// Handle an error emitted by the well processors. This error will stop processing and will be passed up to the main application thread.
        /// </summary>
        /// <param name="sender">
        /// The analysis engine object that emitted the error
        /// </param>
        /// <param name="args">
        /// The error event
        /// </param>
        private void _HandleAnalysisErrorEvent(object sender, ErrorEventArgs args)
        {
            // Only the stop step runs under the lock; the error is raised outside it so that
            // subscribers that call back into IsRunning or StopExperiment do not wait on a lock
            // this thread already holds.
            lock (_lockObject)
            {
                if (_experimentInProgress)
                {
                    StopExperiment();
                }
            }

            // bubble up this error
            if (ErrorEvent != null)
            {
                ErrorEvent(this, args);
            }
        }

        /// <summary>
        /// The experiment complete event
        /// </summary>
        public event EventHandler ExperimentComplete;

        /// <summary>
        /// The error handling event
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorEvent;

        /// <summary>
        /// Save the image and add it to the processing queue
        /// </summary>
        /// <param name="imageArgs">
        /// The event arguments of the image saver event
        /// </param>
        public void SaveImageAndQueueProcessing(ImageReadyEventArgs imageArgs)
        {
            // An image that arrives after a stop or before a start is reported as an error and
            // dropped rather than queued.
            if (!IsRunning())
            {
                var analysisError = new ComponentError(AssemblyErrorCode.AcquisitionExperimentNotRunning, null);
                this._HandleAnalysisErrorEvent(this, new ErrorEventArgs(analysisError));
                return;
            }
           
            ImageTag tagData = imageArgs.ImageTagData;
            ImageDescription imageDescription = tagData.AssignedData as ImageDescription;
            if (imageDescription == null || imageDescription.Channel == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_NoDescriptionOrChannels);
            }

            // The reaminder of the infrastructure assumes there is an available image.                       
            if (imageArgs.ImageInfo == null)
            {
                var analysisError = new ComponentError(AssemblyErrorCode.ProcessImagingErrorImageNotFound, null);
                this._HandleAnalysisErrorEvent(this, new ErrorEventArgs(analysisError));
                return;
            }
         
            // Verify that the image acquisition settings are the same as the current settings
            AcquisitionDeviceConfig currentConfiguration = imageArgs.Settings as AcquisitionDeviceConfig;
            // The match is by reference, not by value: the image must have been acquired with this
            // very config object, so an equal copy is still rejected.
            if (currentConfiguration == null || !ReferenceEquals(currentConfiguration, _acquisitionDeviceConfig))
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_InvalidAcquisitionSettings);
            }

            // Find the well dataset
            string datasetName = currentConfiguration.GetDatasetName(tagData.AssignedData as ImageDescription);
            WellDataset analysisWellDataset = _experiment.GetDatasetByName(datasetName) as WellDataset;
            if (analysisWellDataset == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_DatasetNotFound);
            }
            
            // choose the channel from the dataset matching the current configuration
            Channel analysisChannel = analysisWellDataset.Channels.Values.FirstOrDefault(it => it.Name == imageDescription.Channel.ChannelName);
            if (analysisChannel == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ChannelNotFound);
            }


          // Only 8 and 16 bits per pixel are saved and queued; any other depth throws before
          // anything is written.
          int imageFileBiDepth = imageArgs.ImageInfo.Format.BitsPerPixel;


          switch (imageFileBiDepth)
          {
            case 8:
            case 16:
              // get file name formatting for image save
              IImageFileNameFormatter imageFileNameFormatter =
                  ImageFileNameFormatterFactory.GetFileNameFormatter(analysisWellDataset, analysisChannel.Step,
                                                                 imageDescription.SiteInfo.SiteX, imageDescription.SiteInfo.SiteY,
                                                                 _experimentInfo.ImagesDirectoryRelative);

            // The saver decides whether pixels really go to disk; the returned path is what the
            // queue consumer hands to analysis.
            string path = ImageSaver.SaveAndReturnName(analysisChannel.Step, (int)imageDescription.Channel.ExcitationWavelength,
                                                     imageArgs.ImageInfo.Image, imageDescription.SiteInfo.SiteX,
                                                     imageDescription.SiteInfo.SiteY, imageFileBiDepth, imageArgs.ImageInfo.Width,
                                                     imageArgs.ImageInfo.Height,
                                                     _shadingProcessor, imageFileNameFormatter);

            // Pixel data is released once saved, so queued entries keep only the path and
            // metadata, and the consumer must not read the pixels.
            imageArgs.ImageInfo.ReleasePixelData();
            _readyImages.Add(new ImageInfoAndFile(imageArgs, path));

            s_log.Debug("PlateProcessorBase: SaveImageAndQueueProcessing : Ready Images Queue Size:" + _readyImages.Count);
            break;

            default:
            throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_UnsupportedBitDepth);
          }          
        }

        private bool _StartAcquisition()
        {
            if (_acquisition != null)
            {
                return _acquisition.StartListeningMode(AcquisitionDeviceConfig);
            }

            return false;
        }
	
        /// <summary>
        /// The flag is set and the worker started before listening begins, so images that arrive
        /// right away pass the IsRunning check and have a consumer.
        /// </summary>
        private bool _StartProcessing()
        {
            lock (_lockObject)
            {
                _experimentInProgress = true;

                // If _StartAcquisition returns false, the worker is already running and the
                // experiment still counts as in progress.
                _worker = new BackgroundWorker {WorkerSupportsCancellation = true};
                _worker.DoWork += _HandleQueue;
                _worker.RunWorkerAsync();
                return _StartAcquisition();
            }
        }

        /// <summary>
        /// Counts distinct (WellX, WellY) pairs; several sites or channels in the same well count
        /// once. With no parameters or no description list the count is zero.
        /// </summary>
        private int _CalculateWellCount()
        {
            int numOfWells = 0;
            if (_acquisitionParams != null && _acquisitionParams.ImageDescriptionList != null)
            {
                // Contains on a list makes this quadratic in the number of descriptions; fine for
                // plate-sized lists.
                var wellCoordinatesAlreadyCounted = new List<KeyValuePair<int,int>>();
                foreach (ImageDescription imageDescription in _acquisitionParams.ImageDescriptionList)
                {
                    var coordinates = new KeyValuePair<int, int>(imageDescription.SiteInfo.WellX, imageDescription.SiteInfo.WellY);											
                    // Do not add the same well again
                    if (!wellCoordinatesAlreadyCounted.Contains(coordinates))
                    {
                        wellCoordinatesAlreadyCounted.Add(coordinates);
                    }
                }
                numOfWells = wellCoordinatesAlreadyCounted.Count;
            }
            return numOfWells;
        }

        private IList<Channel> _CreateListOfChannels()
        {
            if (_acquisitionParams != null && _acquisitionParams.Channels != null)
            {
                // index is captured by the lambda and advances once per channel, giving steps 0,
                // 1, 2… in the order of the channel infos.
                int index = 0;
                // convert the list of channel info to a list of channels
                return
                    _acquisitionParams.Channels.Select(a => new Channel(index++, a.ChannelName, a.EmissionWavelength)).
                         ToList();
            }
            return null;
        }

        /// <summary>
        /// Subclasses can override this to skip shading correction.
        /// </summary>
        protected virtual IPixelsProcessor GetShadingProcessor(IShadingCorrectionPathfinder pathfinder, IList<double> listOfExcitationWavelength)
        {
          return PixelsProcessorFactory.GetShadingCorrectionProcessor(pathfinder, listOfExcitationWavelength);
        }

        /// <summary>
        /// The order matters: _channels must exist before the datasets are created with them, and
        /// the experiment must exist before _CreateExperimentDatasets.
        /// </summary>
        private void _PrepareForProcessing()
        {
            _readyImages = new BlockingCollection<ImageInfoAndFile>(new ConcurrentQueue<ImageInfoAndFile>());
            _channels = _CreateListOfChannels();
            _shadingProcessor = GetShadingProcessor(new PellalinShadingPathfinder(), ExperimentInfoHelper.CreateListOfExcitationWavelength(_acquisitionParams.Channels));
            _experiment = CreateExperiment();
            _CreateExperimentDatasets();

            _wellsRemainingToBeProcessed = _CalculateWellCount();
            // Expected image total, e.g. 4 wells × 2 channels × 3 × 3 sites = 72. The worker ends
            // listening mode when this many images have been taken. Throws if _channels is null.
            _imagesRemainingToBeRead =  _wellsRemainingToBeProcessed * _channels.Count *
                                       AcquisitionDeviceConfig.SiteXCount() * AcquisitionDeviceConfig.SiteYCount();
            _wellProcessors = new Dictionary<string, WellProcessor>();
        }

        private void _CreateExperimentDatasets()
        {
            IEnumerable<string> datasetNames = _acquisitionDeviceConfig.DatasetNames();
            string[] arrDatasetNames = datasetNames.ToArray();
            if (!arrDatasetNames.Any())
            {
                return;
            }

            // Autosave is off during bulk creation so the experiment is written once at the end
            // instead of after each dataset.
            _experiment.SuppressAutoSave = true;
            // create the first dataset in immediate mode
            string name = arrDatasetNames.First();

            // Only the first dataset's measurement manager is opened; the rest are linked without
            // opening.
            var dataset = _experiment.CreateNewDataset(name, _channels);

            DatasetMeasurementManager.CreateAndLinkManager(dataset, null, false);
            // create the rest of the data sets in non immediate mode
            foreach (var datasetName in arrDatasetNames.Skip(1))
            {
                dataset = _experiment.CreateNewDataset(datasetName, _channels);
                DatasetMeasurementManager.CreateAndLinkManagerNoOpen(dataset, null);
            }

            // If creation throws, autosave stays off; the exception reaches StartProcessing, which
            // reports it.
            _experiment.SuppressAutoSave = false;
            // Now all the datasets are created. Save to disk
            _experiment.ForceSaveToFile();
        }

        /// <summary>
        /// Start the processing of the plate reader experiment
        /// </summary>
        /// <returns>
        /// True if the processing has started successfully
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "All exceptions are caught and forwarded to the main thread")]
        public bool StartProcessing()
        {
            IComponentError analysisError;
            try
            {
                _PrepareForProcessing();
                return _StartProcessing();
            }
            catch (Exception e)
            {
                // Database open failures get their own error code; every other failure during
                // preparation or start is reported as a dataset creation failure.
                if (e is DatabaseOpenFailureException)
                {

            analysisError = new ComponentError(AssemblyErrorCode.DatabaseOpenError, e as DatabaseOpenFailureException);
                }
                else
                {
            analysisError = new ComponentError(AssemblyErrorCode.DatasetCreationFailed, e);

                }
            }
            // Reached only through the catch, since the try always returns; the error is raised
            // and false is returned.
            this._HandleAnalysisErrorEvent(this, new ErrorEventArgs(analysisError));
            return false;
        }

        /// <summary>
        /// Checks if the experiment was completed
        /// </summary>
        /// <returns>
        /// True if the experiment was completed
        /// </returns>
        /// <remarks>
        /// This is a blocking method
        /// </remarks>
        public bool IsRunning()
        {
            lock (_lockObject)
            {
                return _experimentInProgress;
            }
        }

        /// <summary>
        /// Stops the plate reader experiment
        /// </summary>
        /// <remarks>
        /// This is a blocking method
        /// </remarks>
        public void StopExperiment()
        {
            lock (_lockObject)
            {
                _experimentInProgress = false;
                // Cancellation is only requested; the worker notices it on its next loop pass, at
                // most about 50 ms later when idle.
                if (_worker != null && _worker.WorkerSupportsCancellation)
                {
                    _worker.CancelAsync();
                }      
            }
        }

        private void _ProcessImage(ImageReadyEventArgs imageArgs, string fileName)
        {
            ImageTag tagData = imageArgs.ImageTagData;

            // Verify that the image acquisition settings are the same as the current settings
            AcquisitionDeviceConfig currentConfiguration = imageArgs.Settings as AcquisitionDeviceConfig;
            if (currentConfiguration == null || !ReferenceEquals(currentConfiguration, _acquisitionDeviceConfig))
            {
                s_log.Error((currentConfiguration == null ? "_ProcessImage: (setting == null)" : "_ProcessImage: (setting != _acquisitionDeviceConfig"));
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_InvalidAcquisitionSettings);
            }

            string datasetName = currentConfiguration.GetDatasetName(tagData.AssignedData as ImageDescription);
            var dataset = _experiment.GetDatasetByName(datasetName) as WellDataset;
            WellSite wellSite = currentConfiguration.GetWellSite(tagData);

            string message = string.Format(CultureInfo.CurrentCulture, "_ProcessImage: Image {0}-{1}-{2}-{3} received: datasetName={4}, _experiment.Name={5}", wellSite.WellY, wellSite.WellX, wellSite.SiteY, wellSite.SiteX, datasetName, _experiment.Name );
            s_log.Info(message);

            if (dataset == null || wellSite == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_DatasetNotFound);
            }

            // find the well processor for the current dataset. Create a new one if necessary
            if (!_wellProcessors.ContainsKey(datasetName))
            {
                // One well processor per dataset name, created on that dataset's first image and
                // removed in the completion callback.
                _wellProcessors.Add(datasetName, new WellProcessor(dataset, _analysisEngine));
            }
            WellProcessor playerProcessor = _wellProcessors[datasetName];


            ImageDescription imageDescription = tagData.AssignedData as ImageDescription;
            if (imageDescription == null || imageDescription.Channel == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_NoDescriptionOrChannels);
            }
            Channel channel = dataset.Channels.Values.FirstOrDefault(it => it.Name == imageDescription.Channel.ChannelName);
            if (channel == null)
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ChannelNotFound);
            }
            var wellHandler = new WellProcessingHandler(_experiment.Name, wellSite, _wellCompletedCallback);
            // Runs when the well processor reports the well finished; each completed well counts
            // down once, and the last one fires ExperimentComplete.
            Action<DataTable, int> callback = (table, id) =>
            {
                    // This decrement is not under _lockObject.
                    _wellsRemainingToBeProcessed--;                    
                    // Validate the columns
                    _ValidateReturnedDataTable(table);

                    wellHandler.HandleWellAnalysisCompleted(table);
                    // Removing the processor lets a later image with the same dataset name start a
                    // fresh processor.
                    _wellProcessors.Remove(datasetName);
                    if (_wellsRemainingToBeProcessed <= 0)
                    {
                        _SetExperimentComplete();
                    }                    
            };
            playerProcessor.AddPlane(imageDescription.SiteInfo.SiteX, imageDescription.SiteInfo.SiteY, channel.Step, fileName, callback);
        }

        private void _ValidateReturnedDataTable(DataTable table)
        {
            // A table with no columns is given one NaN row in the No Measurements column, so
            // consumers always get at least one column and one row.
            if (table.Columns.Count > 0)
            {
                return;
            }
            // check if this table is empty
            table.Columns.Add(NoMeasurementsAvailableName, typeof(double));
            table.Clear();
            table.Rows.Add(new object[] { _NoMeasurementsAvailableValue});
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "All exceptions are caught and forwarded to the main thread")]
        private void _HandleQueue(object sender, DoWorkEventArgs doWorkEventArgs)
        {
          IComponentError analysisError = null;

            try
            {
                // The loop polls instead of blocking on Take, so a stop or cancel request is seen
                // within one sleep interval even when the queue stays empty.
                while (_experimentInProgress && _worker != null && !_worker.CancellationPending)
                {
                    if (_readyImages != null && _readyImages.Count > 0)
                    {
                        ImageInfoAndFile imageInfoAndFile = _readyImages.Take();
                        // Counted as an image is taken, not after it is processed; listening ends
                        // as soon as the last expected image is dequeued.
                        _imagesRemainingToBeRead--;
                        if (_imagesRemainingToBeRead == 0 && _acquisition != null)
                        {
                            _acquisition.EndListeningMode();
                        }
                        _ProcessImage(imageInfoAndFile.ImageArgs, imageInfoAndFile.ImageFileName);
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }

                }
                // A normal exit from the loop also clears the flag, so IsRunning reports false
                // once the worker stops.
                _experimentInProgress = false;

            }
            catch (DatabaseOpenFailureException e)
            {
              s_log.Error(e);
              analysisError = new ComponentError(AssemblyErrorCode.DatabaseOpenError, e);

            }
            catch (Exception e)
            {
              s_log.Error(e);
              analysisError = new ComponentError(AssemblyErrorCode.DatasetCreationFailed, e);
            }

            // Errors are forwarded outside the catch blocks; the error handler stops the
            // experiment and raises ErrorEvent.
            if (analysisError != null)
            {
              this._HandleAnalysisErrorEvent(this, new ErrorEventArgs(analysisError));
            }
           
        }

        #region IDisposable implementation

        /// <summary>
        /// Dispose of the instance
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose all
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated calls do nothing. The flag is set even when isDisposing is false, when only
            // managed cleanup is skipped.
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                if (_worker != null)
                {
                    _worker.CancelAsync();
                    _worker.Dispose();
                    _worker = null;
                }
                if (_readyImages != null)
                {
                    _readyImages.Dispose();
                    _readyImages = null;
                }


                if (_experiment != null)
                {
                    // remove the datasets from their parent properties
                    foreach (IDataset queryDataset in _experiment.Datasets)
                    {
                        queryDataset.SetMeasurementManager(null);
                    }
                    _experiment.Dispose();
                    _experiment = null;
                }
            }

            _alreadyDisposed = true;
        }

        #endregion

        /// <summary>
        /// Signal that the experiment is complete when the experiment run and all required processing is done
        /// </summary>
        private void _SetExperimentComplete()
        {
            // This runs from the well-completion callback. The flag is cleared before the event so
            // handlers see IsRunning as false.
            _experimentInProgress = false;

            // The handler is copied to a local so an unsubscription between the null check and the
            // call cannot cause a null call.
            var localStarted = ExperimentComplete;
            if (localStarted != null)
            {
                // publish the experiment complete event
                localStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// A helper class to prepare the data for the processing complete event
        /// </summary>
        private class WellProcessingHandler
        {
            public WellProcessingHandler(string name, WellSite wellSite, Action<ExperimentDatasetArgs> callback)
            {
                _callback = callback;
                _parameters = new DatasetProcessingDataParams()
                {
                    ExperimentID = name,                    
                    WellX = wellSite.WellX,
                    WellY = wellSite.WellY
                };
            }

            public void HandleWellAnalysisCompleted(DataTable analysisResults)
            {
                var args = new ExperimentDatasetArgs(_parameters) {Params = {SummaryResults = analysisResults}};
                if (_callback != null)
                {
                    _callback(args);
                }
            }
            private readonly DatasetProcessingDataParams _parameters;
            private readonly Action<ExperimentDatasetArgs> _callback;
        }

        private class ImageInfoAndFile
        {
            public ImageInfoAndFile(ImageReadyEventArgs imageArgs, string fileName)
            {
                ImageArgs = imageArgs;
                ImageFileName = fileName;

                    
            }
            public ImageReadyEventArgs ImageArgs { get; private set; }
            public string ImageFileName { get; private set; }
        }
        /// <summary>
        /// This is a lock object for multi-threaded access to the queue of images
        /// </summary>
        readonly object _lockObject = new object();

        /// <summary>
        /// The path to the experiment
        /// </summary>
        /// <remarks>
        /// This is passed to the main application to open the plate after the processing is complete
        /// </remarks>
        public string FullExperimentPath
        {
            get
            {
                // Throws if called before StartProcessing has created the experiment or after
                // Dispose.
                return _experiment.FullPath;
            }
        }
    }
}
