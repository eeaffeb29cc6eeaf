/*
 * Serves remote imaging requests. The constructor starts an automation server on this machine and
 * hands it this engine, which then receives calls to create experiments, reprocess saved datasets,
 * or stream raw or saved images. Each request checks its inputs, takes `_lockObject`, obtains a
 * device from the provider, builds an `IExperimentProcessing`, subscribes to its completion and
 * error events, and starts it. Device `ImageReadyEvent`s are forwarded to that processing.
 * Completion ends in `_ExperimentCommandCompleted`, and every failure ends in
 * `_ReportErrorAndCleanup`. Both of these dispose the processing, close the device, and raise
 * `ExperimentDone` or `ErrorNotification` asynchronously. Failures are mostly reported through
 * `ErrorNotification`, and most paths return `Success`.
 */
#region Using Directives


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;
using BelleRo.ImageAnalysis.Core;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.FileEngine;
#endregion

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Logic layer for the Image Analysis application. This class implements the interface <see cref="IRemoteImageEngine"/>,
    /// which defines the asynchronous methods for performing image analysis requests.
    /// </summary>
    public class RemoteImageEngine : IRemoteImageEngine, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Passed as the `isReanalysis` flag of `RequestedExperimentDataProcessing`. True selects a
        /// pass-through pixel processor, false selects shading correction.
        /// </summary>
        private const bool _ReanalysisTrue = true;

        private const bool _ReanalysisFalse = false;

        /// <summary>
        /// The automation server listens on this port. The constructor passes it together with the
        /// machine name.
        /// </summary>
        private const int _ImagingServerPort = 9080;

        /// <summary>
        /// A single static logger shared by every engine instance. It is used for error and debug
        /// output.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof (RemoteImageEngine));

        /// <summary>
        /// Guards the run state below. C# `lock` is reentrant on the same thread, and the code
        /// relies on that: `StopExperiment`, `_CloseExperiment` and `_CloseAcquisitionDevice` each
        /// lock again while their callers already hold it.
        /// </summary>
        private readonly object _lockObject = new object();

        private readonly IImageProcessingServer _imageProcessingServer;

        /// <summary>
        /// Replaced by each `_Initialize*` call and set to null by `_CloseAcquisitionDevice`. A
        /// null value means no device is attached and no image events are hooked.
        /// </summary>
        IImageAcquisitionInterface _currentAcquisitionDevice;
        
        /// <summary>
        /// Set true when a run is about to start. Cleared by `_CloseExperiment` and
        /// `_ExperimentCommandCompleted`. New requests test it before starting.
        /// </summary>
        private bool _experimentRunning;

        /// <summary>
        /// A fresh manager is created for each create or reprocess request. It is then wrapped by
        /// `_analysisEngine`.
        /// </summary>
        private MiniMaxAnalysisManager _analysisManager;

        /// <summary>
        /// Built per run from `_analysisManager`. `_CloseExperiment` closes it and sets it to null.
        /// </summary>
        private AnalysisEngine _analysisEngine;
       
        private readonly IAcquisitionDeviceProvider _acquisitionDeviceProvider;

        /// <summary>
        /// The active run. Device images are forwarded to it, and its `ExperimentComplete` and
        /// `ErrorEvent` are wired to this engine until `_CloseExperiment` unhooks and disposes it.
        /// </summary>
        private IExperimentProcessing _experimentProcessing;

        #endregion

        #region Constructor

        /// <summary>
        /// Error registration runs before anything else. Arguments are checked before any
        /// subscription is made. The automation server is started last, after fields and server
        /// handlers are set, and it receives this instance as the target of remote calls.
        /// </summary>
        public RemoteImageEngine(IImageProcessingServer server, IAcquisitionDeviceProvider acquisitionDeviceProvider)
        {
            ErrorRegistration.RegisterErrors();
            if (null == server)
            {
                throw new ArgumentNullException("server");
            }

            if (null == acquisitionDeviceProvider)
            {
                throw new ArgumentNullException("acquisitionDeviceProvider");
            }

            _acquisitionDeviceProvider = acquisitionDeviceProvider;

            var appDomain = AppDomain.CurrentDomain;
            // Lets the domain satisfy load requests from assemblies that are already loaded.
            // `Dispose` removes the handler.
            appDomain.AssemblyResolve += _CurrentDomainAssemblyResolve; 

            _experimentRunning = false;
            _imageProcessingServer = server;

            //hook up event handlers to server.
            _imageProcessingServer.MotionStatusEvent += _OnDeviceMotionStatusEvent;
            _imageProcessingServer.DeviceErrorEvent += _OnDeviceErrorEvent;

            try
            {
                string machineName = Environment.MachineName;
                // The server is bound to the local machine name and the fixed port.
                _imageProcessingServer.StartAutomationServer(machineName, _ImagingServerPort, this);
            }
            catch (Exception exception)
            {
                LoggerFactory.Logger.Debug("RemoteImageEngine Constructor - Exception while starting Automation Server \n" + exception.Message + "\n" + exception.StackTrace);
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Handled);
                // Startup failure is logged, reported as handled, and then rethrown wrapped in an
                // app-logic exception that keeps the original as the inner exception.
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ComponentStartup, exception);
            }
        }

        /// <summary>
        /// Hooks up the events for Acquisition device
        /// </summary>
        private void _HookupAcquisitionDeviceEvents()
        {
            // The provider may return null. In that case nothing is subscribed and the
            // `_Initialize*` callers return false.
            if (_currentAcquisitionDevice != null)
            {
                _currentAcquisitionDevice.ImageReadyEvent += _AcquisitionDeviceImageReadyEvent;
                _currentAcquisitionDevice.DeviceErrorEvent += _AcquisitionDeviceDeviceErrorEvent;
            }
        }

        /// <summary>
        /// Each initializer follows the same order. It closes and unhooks any previous device, asks
        /// the provider for a new one, and subscribes to its events. It returns false when the
        /// provider supplied none.
        /// </summary>
        private bool _InitializeAcquisitionDevice()
        {
            _CloseAcquisitionDevice();
            _currentAcquisitionDevice = _acquisitionDeviceProvider.GetAcquisitionDevice();
            _HookupAcquisitionDeviceEvents();
            return _currentAcquisitionDevice != null;
        }

        /// <summary>
        /// Used by `ProcessDataset` to obtain a device that replays images of a saved experiment
        /// described by `experimentInfo`.
        /// </summary>
        private bool _InitializeExistingExperimentAcquisitionDevice(IImageTagProcessor imageTagProcessor, ExperimentInfo experimentInfo)
        {
            _CloseAcquisitionDevice();
            _currentAcquisitionDevice = _acquisitionDeviceProvider.GetExistingExperimentAcquisitionDevice(imageTagProcessor, experimentInfo);
            _HookupAcquisitionDeviceEvents();
            return _currentAcquisitionDevice != null;
        }

        /// <summary>
        /// Calls the same provider method as `_InitializeExistingExperimentAcquisitionDevice`.
        /// `RequestDatasetImages` uses this one.
        /// </summary>
        private bool _InitializeExistingDataAcquisitionDevice(IImageTagProcessor imageTagProcessor, ExperimentInfo experimentInfo)
        {
            _CloseAcquisitionDevice();
            _currentAcquisitionDevice = _acquisitionDeviceProvider.GetExistingExperimentAcquisitionDevice(imageTagProcessor, experimentInfo);
            _HookupAcquisitionDeviceEvents();
            return _currentAcquisitionDevice != null;
        }

        /// <summary>
        /// Returns the first loaded assembly whose full name equals the requested name exactly, or
        /// null when none matches. For example, a request that differs only in version is not
        /// matched. Returning null lets the runtime continue its normal failure.
        /// </summary>
        private static Assembly _CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
             Assembly objExecutingAssemblies;
             var appDomain = AppDomain.CurrentDomain;
             Assembly[] assemblies = appDomain.GetAssemblies();
             objExecutingAssemblies = assemblies.FirstOrDefault(it => it.FullName == args.Name);
             return objExecutingAssemblies;
        }

        /// <summary>
        /// Routes device communication errors through `_OnErrorEvent`, so they stop the run and
        /// notify clients like any processing error.
        /// </summary>
        private void _AcquisitionDeviceDeviceErrorEvent(object sender, GALRARIX.ImageAcquisitionInterface.CommunicationErrorEventArgs e)
        {
            _OnErrorEvent(this, new ErrorEventArgs(e.Error));
        }

        /// <summary>
        ///  Method to close the attached camera.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:Re-throwException")]
        private void _CloseAcquisitionDevice()
        {
            //we want to log and squash any errors encountered on closing a camera.
            lock (_lockObject)
            {
                try
                {
                    // Listening is ended before the image and error handlers are removed. Any
                    // exception is reported as handled and swallowed. The `finally` clears the
                    // field in every case, so callers always see no device afterwards.
                    if (null != _currentAcquisitionDevice)
                    {
                        _currentAcquisitionDevice.EndListeningMode();
                        _currentAcquisitionDevice.ImageReadyEvent -= _AcquisitionDeviceImageReadyEvent;
                        _currentAcquisitionDevice.DeviceErrorEvent -= _AcquisitionDeviceDeviceErrorEvent;
                    }
                }
                catch (Exception e)
                {
                    ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Handled);
                }
                finally
                {
                    _currentAcquisitionDevice = null;
                }
            }
        }

        /// <summary>
        /// The single failure path. Under the lock it stops all processing, queues
        /// `ErrorNotification` with `BeginInvoke` so subscribers run on a pool thread rather than
        /// under this lock, and then logs the first and last error descriptions.
        /// </summary>
        private void _ReportErrorAndCleanup(IComponentError error)
        {
            lock (_lockObject)
            {    
                // making sure we stop all processing from now on.
                StopExperiment();
    
                if (ErrorNotification != null)
                {
                    ErrorNotification.BeginInvoke(new RemoteErrorNotificationArgs(error), null, null);
                }
                s_log.Error(ErrorManager.GetFirstAndLastErrorDescription(error, PellalinNXErrorFormat.DefaultErrorFormatting));
            }
        }

        /// <summary>
        /// Adapter from the event signature used by processors and the device to the common cleanup
        /// path.
        /// </summary>
        private void _OnErrorEvent(object sender, ErrorEventArgs args)
        {
            _ReportErrorAndCleanup(args.Error);
        }
        
        [SuppressMessage("Microsoft.Design", "CA1031:Re-throwException")]
        private void _AcquisitionDeviceImageReadyEvent(object sender, ImageReadyEventArgs imageArgs)
        {
            // Runs without taking `_lockObject`. When no processing is set, the image is ignored.
            // Exceptions from saving or queueing are mapped and sent through the cleanup path.
            try
            {
                if (_experimentProcessing != null)
                {
                    s_log.Debug("AcquisitionDeviceImageReadyEvent Image ReadyEvent");
                    _experimentProcessing.SaveImageAndQueueProcessing(imageArgs);   
                }
            }
            catch (Exception exception)
            {
                _ReportExceptionAndCleanup(exception);
            }
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave a null delegate. Plate processors receive this method as their dataset
        /// callback.
        /// </summary>
        private void _RaiseExperimentDatasetCreatedEvent(ExperimentDatasetArgs args)
        {
            ExperimentDatasetNotificationEvent handler = ExperimentDatasetCreated;
            if (handler != null)
            {
                handler(args);
            }
        }

        private void _ValidateConfiguration(string analysisConfiguration)
        {
            // An empty or null configuration is rejected with an `ArgumentException` that is not
            // wrapped.
            if (string.IsNullOrEmpty(analysisConfiguration))
            {
                throw new ArgumentException("The analysisConfiguration should not be empty or null", "analysisConfiguration");
            }
            XElement analysisTypeElement = AnalysisHelper.RetrieveAnalysisTypeElementFromConfiguration(analysisConfiguration);
            // The element is checked only through its last attribute. When that attribute equals
            // `AnalysisType.None`, no transform is built. A missing element falls through to the
            // full check below.
            if (analysisTypeElement != null && analysisTypeElement.LastAttribute.Value == AnalysisType.None.ToString())
            {
                // Mean skip logic of creating tranfom and adding to pipeline with parameters
                return;   
            }
                try
                {
                    // The transform and its parameters are built only to prove the configuration
                    // is usable, and the results are discarded. Any failure becomes an app-logic
                    // failure with the invalid-configuration message, which the callers catch by
                    // that type.
                    ITransformFunction transformFunction = ImageAnalysisRunner.GetTransformFromConfiguration(analysisConfiguration);
                    ImageAnalysisRunner.CreateParametersForTransform(transformFunction, analysisConfiguration);
                }
                catch (Exception ex)
                {
                    throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_InvalidAnalysisConfiguration, ex);
                }
            
        }

        #endregion

        #region IRemoteImageEngine Implementations

        [SuppressMessage("Microsoft.Design", "CA1031:Re-throwException")]
        public RejectionCode CreateExperiment(CreateExperimentParams experimentParameters, out NewExperimentParams experimentOut)
        {
            // Every return path leaves a non-null `experimentOut`. Only a successful
            // `StartProcessing` fills in both the name and the path.
            experimentOut = new NewExperimentParams();
           
            // Missing parameters or acquisition info are reported through `ErrorNotification`, and
            // the method still returns `Success`.
            if (experimentParameters == null || experimentParameters.AcquisitionInfo == null)
            {
                _ReportErrorAndCleanup(AssemblyErrorCodeHelper.WrongArgumentError);
                return RejectionCode.Success;
            }
            try
            {
                // Transmitted-light channels are normalized before any configuration is built from
                // them.
                SetZeroForTLEmissionWavelength(experimentParameters.AcquisitionInfo);

                // If there is analysis info, create analysis, otherwise do a create analysis with null configuration.
                if (experimentParameters.AnalysisInfo != null)
                {
                    // A configuration rejected by `_ValidateConfiguration` is reported here and
                    // returns `Success`. Other exceptions from `CreateAnalysis` reach the outer
                    // catch, which returns `Unknown`.
                    try
                    {
                        string analysisConfiguration = experimentParameters.AnalysisInfo.SerializedData;
                        _ValidateConfiguration(analysisConfiguration);
                        _analysisManager = new MiniMaxAnalysisManager();
                        _analysisManager.CreateAnalysis(analysisConfiguration, null);
                    }
                    catch (PellalinAnalysisAppLogicFailureException analysisCreateError)
                    {
                        _experimentProcessing = null;
                        this._ReportExceptionAndCleanup(analysisCreateError);
                        return RejectionCode.Success;
                    }
                }
                else
                {
                    // Without analysis info, the analysis is created with a null configuration.
                    _analysisManager = new MiniMaxAnalysisManager();
                    _analysisManager.CreateAnalysis(null, null);
                }

                // Critical Section Starts //
                lock (_lockObject)
                {
                    _currentAcquisitionDevice = _acquisitionDeviceProvider.GetAcquisitionDevice();
                    // When a run is already active or no device can be obtained, the error path
                    // runs. Because it calls `StopExperiment`, it also ends any active run.
                    if (_experimentRunning || !_InitializeAcquisitionDevice())
                    {
                        _ReportErrorAndCleanup(new ComponentError(AssemblyErrorCode.InstrumentNotReady));
                        return RejectionCode.Success;
                    }

                    experimentOut.ExperimentName = experimentParameters.ExperimentInfo.Name;
                    // Set before the processing is built. If a later step throws, the outer catch
                    // reaches `_CloseExperiment` through `StopExperiment`, and that clears the
                    // flag again.
                    _experimentRunning = true;

                    _analysisEngine = new AnalysisEngine(_analysisManager);
                    // The config is null when `AcquisitionInfo` has no image description list.
                    // That null is passed on to the factory.
                    AcquisitionDeviceConfig acquisitionDeviceConfig = _CreateAcquisitionDeviceConfig(experimentParameters.AcquisitionInfo);
                    
                    // The factory receives the dataset-created callback and the current device.
                    // The processor it returns then receives device images through
                    // `SaveImageAndQueueProcessing`.
                    PlateProcessorBase plateProcessor = PlateProcessor.GetExperimentProcessing(acquisitionDeviceConfig, _analysisEngine, _RaiseExperimentDatasetCreatedEvent,
                        experimentParameters.AcquisitionInfo, experimentParameters.ExperimentInfo, _currentAcquisitionDevice);
                    _experimentProcessing = plateProcessor;
                   
                    // Handlers are attached before `StartProcessing`, so a completion or error
                    // raised during start is not missed.
                    _experimentProcessing.ExperimentComplete += _ExperimentCommandCompleted;
                    _experimentProcessing.ErrorEvent += _OnErrorEvent;
                    
                    // When start returns false, `experimentOut` holds only the name with no path.
                    // `_experimentRunning` stays true until completion or a stop.
                    bool experimentCreated = _experimentProcessing.StartProcessing();
                    if (experimentCreated)
                    {
                        experimentOut = new NewExperimentParams()
                        {
                            ExperimentName = experimentParameters.ExperimentInfo.Name,
                            ExperimentPath = plateProcessor.FullExperimentPath
                        };

                        return RejectionCode.Success;
                    }
                    return RejectionCode.Success;
                }
                // Critical Section ends //
            }
            catch (Exception exception)
            {
                // The only path in this method that returns `Unknown`.
                _ReportExceptionAndCleanup(exception);
                return RejectionCode.Unknown;
            }
        }

        /// <summary>
        /// Returns null when the parameters or their image description list are missing. Callers
        /// pass that null on without checking.
        /// </summary>
        private static AcquisitionDeviceConfig _CreateAcquisitionDeviceConfig(ImageAcquisitionParams parameters)
        {
            if (null != parameters && parameters.ImageDescriptionList != null)
            {
                return new AcquisitionDeviceConfig(parameters.ImageDescriptionList, parameters.Channels);
            }
            return null;
        }

        /// <summary>
        /// Chooses the error to report. A `ComponentException` supplies its own last error, a
        /// file-engine write failure becomes `ImageSaveError`, and anything else becomes `Unknown`
        /// wrapping the exception.
        /// </summary>
        private void _ReportExceptionAndCleanup(Exception exception)
        {
            IComponentError error;
            var ce = exception as ComponentException;
            
            if(null != ce)
            {
                error = ce.GetLastError();
            }
            else if (exception is FileEngineWriteException)
            {
                error = new ComponentError(AssemblyErrorCode.ImageSaveError);
            }
            else 
            {
                error = new ComponentError(AssemblyErrorCode.Unknown, exception);
            }
            _ReportErrorAndCleanup(error);
        }
        /// <summary>
        /// Passing this event to a processor's constructor hands over its delegate as it is at that
        /// moment. Clients that subscribe after a run has started receive no images from that run.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1710:IdentifiersShouldHaveCorrectSuffix")]

        public event ImageResultNotification ImageNotificaton;

        /// <summary>
        /// Errors pushed in from outside take the same stop-and-notify path as internal ones.
        /// </summary>
        public void Error(IComponentError error)
        {
            _ReportErrorAndCleanup(error);
        }

        /// <summary>
        /// Initialization is a full stop that resets all run state. It always returns `Success`.
        /// </summary>
        public RejectionCode Initialize()
        {
            StopExperiment();
            return RejectionCode.Success;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        public RejectionCode StopExperiment()
        {
            lock (_lockObject)
            {
                // Listening is ended directly only when a run is active and a device exists.
                // Exceptions are only logged at debug level. The `finally` still closes the
                // experiment and then the device, so state is reset even if stopping throws.
                try
                {
                    if (_experimentRunning && _currentAcquisitionDevice != null)
                    {
                       _currentAcquisitionDevice.EndListeningMode();
                        if (_experimentProcessing != null)
                        {
                            _experimentProcessing.StopExperiment();    
                        }
                    }
                }
                catch (Exception ex)
                {
                    s_log.Debug("Stop Experiment exception: " + ex);
                }
                finally
                {
                    _CloseExperiment();
                    _CloseAcquisitionDevice();   
                }
            }

            return RejectionCode.Success;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        public RejectionCode ProcessDataset(ProcessDatasetParams processDataset)
        {
            // Reprocesses images already on disk. Argument and image-existence checks run before
            // the lock. The running check and analysis creation run inside it.
            if (processDataset == null ||  processDataset.ExperimentInfo == null || processDataset.AnalysisInfo == null)
            {
                LoggerFactory.Logger.Debug("ProcessDataset - command parameters missing");
                _ReportErrorAndCleanup(AssemblyErrorCodeHelper.WrongArgumentError);
                return RejectionCode.Success;
            }
            // `AcquisitionInfo` may be null here. The helper skips a null argument.
            SetZeroForTLEmissionWavelength(processDataset.AcquisitionInfo);

            // Only the experiment's full image folder path is checked. A dataset with no images is
            // reported as non-existent.
            if (!PlateExperiment.CheckExperimentImagesExist(ExperimentInfoHelper.GetFullImageFolderPath(processDataset.ExperimentInfo)))
            {
                LoggerFactory.Logger.Debug("ProcessDataset - Experiment images does not exist.");
                _ReportErrorAndCleanup(AssemblyErrorCodeHelper.ExperimentDoesNotExistsError);
                return RejectionCode.Success;

            }
            
            lock (_lockObject) 
            {
                // The error path stops the active run as well as rejecting this request.
                if (_experimentRunning)
                {
                    LoggerFactory.Logger.Debug("ProcessDataset - Experiment running");
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.InstrumentNotReadyError);
                    return RejectionCode.Success;
                }

                try
                {
                    string analysisConfiguration = processDataset.AnalysisInfo.SerializedData;
                    _ValidateConfiguration(analysisConfiguration);
                    _analysisManager = new MiniMaxAnalysisManager();
                    _analysisManager.CreateAnalysis(analysisConfiguration, null);
                } catch(PellalinAnalysisAppLogicFailureException analysisCreateError)
                {
                    _experimentProcessing = null;
                    this._ReportExceptionAndCleanup(analysisCreateError);
                    return RejectionCode.Success;
                }

                try
                {
                    // Set before the device is initialized. Each failure below goes through
                    // `_ReportErrorAndCleanup`, which clears the flag again.
                    _experimentRunning = true;
                    _analysisEngine = new AnalysisEngine(_analysisManager);
                    AcquisitionDeviceConfig acquisitionDeviceConfig = _CreateAcquisitionDeviceConfig(processDataset.AcquisitionInfo);

                    // The device config, which may be null, is passed as the image tag processor.
                    if(!_InitializeExistingExperimentAcquisitionDevice(acquisitionDeviceConfig, processDataset.ExperimentInfo))
                    {
                        LoggerFactory.Logger.Debug("ProcessDataset - Acquisition Device initialization failed.");
                        _ReportErrorAndCleanup(AssemblyErrorCodeHelper.InstrumentNotReadyError);
                        return RejectionCode.Success;
                    }
                    _experimentProcessing = ExistingPlateProcessor.CreatetExperimentProcessing(acquisitionDeviceConfig, _analysisEngine, _RaiseExperimentDatasetCreatedEvent,
                        processDataset.AcquisitionInfo, processDataset.ExperimentInfo, _currentAcquisitionDevice);
                    
                    _experimentProcessing.ExperimentComplete += _ExperimentCommandCompleted;
                    _experimentProcessing.ErrorEvent += _OnErrorEvent;
                    
                    // The start result is not checked here. `Success` is returned either way.
                    _experimentProcessing.StartProcessing();
                    return RejectionCode.Success;
                }
                catch (Exception e)
                {
                    LoggerFactory.Logger.Debug("ProcessDataset - Exception \n" + e.Message + "\n" + e.StackTrace);
                    _ReportExceptionAndCleanup(e);
                    return RejectionCode.Success;
                }
            }
        }

        /// <summary>
        /// This function will reset the 0 emission wavelength from NULL coming as zero, to real zero that will be sent to acquisition for Transmitted light.
        /// </summary>
        /// <param name="imageAcquisitionParams"></param>
        private static void SetZeroForTLEmissionWavelength(ImageAcquisitionParams imageAcquisitionParams)
        {
            //Setting Emission wavelength to 0 for all channels that fall under TL
            if (imageAcquisitionParams != null)
            {
                // `ToList` is needed because `ForEach` is a `List<T>` method. The channel objects
                // are changed in place, so the caller's parameters change too. For example, a
                // transmitted-light channel with emission 500 becomes 0, and other channels keep
                // their value.
                if (imageAcquisitionParams.Channels != null)
                {
                    imageAcquisitionParams.Channels.Where(channel => channel.IsTransmittedLight).ToList().ForEach(channel => { channel.EmissionWavelength = 0;});
                }
                if (imageAcquisitionParams.ImageDescriptionList != null)
                {
                    // Image descriptions carry their own channel references, so they are walked as
                    // well. When a description shares a channel object with `Channels`, setting it
                    // to zero twice has no further effect.
                    imageAcquisitionParams.ImageDescriptionList.Where(imagedescription => imagedescription.Channel != null && imagedescription.Channel.IsTransmittedLight)
                        .ToList()
                        .ForEach(imageDescription => {
                            if (imageDescription.Channel != null) 
                            {
                                imageDescription.Channel.EmissionWavelength = 0;
                            }});
                }
            }
        }

        /// <summary>
        /// Returns `Success` with `valueOut` set to null, so callers must handle a null result.
        /// </summary>
        public RejectionCode ExperimentExists(NewExperimentParams experimentParameters, out ExperimentExistsParams valueOut)
        {
            valueOut = null;
            return RejectionCode.Success;
        }

        /// <summary>
        /// Writes into the caller's object through `ref`, and only `Info` is set.
        /// </summary>
        public RejectionCode GetInstrumentStatus(ref ImagingSystemStatus systemStatus)
        {
            systemStatus.Info = "Test Info";
            return RejectionCode.Success;
        }

        public RejectionCode GetInstrumentInfo(ref ImagingSystemInfo systemInfo)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = executingAssembly.GetName();
            systemInfo.ApplicationName = assemblyName.Name;
            systemInfo.ApplicationVersion = assemblyName.Version.Major.ToString(CultureInfo.InvariantCulture);
            return RejectionCode.Success;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        public RejectionCode RequestImages(RequestImageParams imageParameters)
        {
           // The whole body, including the lock, is inside this try, so any exception is mapped
           // and reported and `Success` is returned.
           try
           {
            lock (_lockObject)
            {
                if (imageParameters == null || null == imageParameters.AcquisitionInfo)
                {
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.WrongArgumentError);
                    return RejectionCode.Success;
                }
                LoggerFactory.Logger.Debug("RequestImages - Getting Acquisition Device");
                _currentAcquisitionDevice = _acquisitionDeviceProvider.GetAcquisitionDevice();
                // When a run is active or no device is obtained, the error path runs and stops
                // that run.
                if (_experimentRunning || !_InitializeAcquisitionDevice())
                {
                    LoggerFactory.Logger.Debug("RequestImages - Either experiment Running or AcquisitionDevice Not initialized");
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.InstrumentNotReadyError);
                    return RejectionCode.Success;
                }
                
                try
                {
                    // TL wavelengths are normalized before construction. The constructor throws an
                    // app-logic failure for null or empty image descriptions, which is reported as
                    // a wrong-argument error.
                    SetZeroForTLEmissionWavelength(imageParameters.AcquisitionInfo);
                    // `_ReanalysisFalse` selects shading correction for live images.
                    // `ImageNotificaton` is captured as it is now.
                    _experimentProcessing = new RequestedExperimentDataProcessing(imageParameters.AcquisitionInfo, ImageNotificaton, _currentAcquisitionDevice, _ReanalysisFalse);
                }
                catch(PellalinAnalysisAppLogicFailureException exception)
                {
                    LoggerFactory.Logger.Debug(exception.Message);
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.WrongArgumentError);
                    return RejectionCode.Success;
                }
                _experimentProcessing.ExperimentComplete += _ExperimentCommandCompleted;
                _experimentProcessing.ErrorEvent += _OnErrorEvent;
                // Set only after construction and event wiring succeed. The start result is
                // ignored.
                _experimentRunning = true;
                _experimentProcessing.StartProcessing();
                LoggerFactory.Logger.Debug("RequestImages - Done");

            }
            return RejectionCode.Success;
           }
            catch (Exception exception)
            {
                LoggerFactory.Logger.Debug("RequestImages - Exception \n" + exception.Message + "\n" + exception.StackTrace);
                _ReportExceptionAndCleanup(exception);
                return RejectionCode.Success;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        public RejectionCode RequestDatasetImages(ProcessDatasetParams imageParameters)
        {
            // Same flow as `RequestImages`, but for saved images. The existence check runs before
            // the lock, the device comes from the existing-data initializer, and pixels pass
            // through unchanged.
            try
            {
                if (null == imageParameters || imageParameters.ExperimentInfo == null)
                {
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.WrongArgumentError);
                    return RejectionCode.Success;
                }
                SetZeroForTLEmissionWavelength(imageParameters.AcquisitionInfo);
                
                if (!PlateExperiment.CheckExperimentImagesExist(ExperimentInfoHelper.GetFullImageFolderPath(imageParameters.ExperimentInfo)))
                {
                    LoggerFactory.Logger.Debug("RequestDatasetImages - Experiment Images does not exist");
                    _ReportErrorAndCleanup(AssemblyErrorCodeHelper.ExperimentDoesNotExistsError);
                    return RejectionCode.Success;
                }
                
                lock (_lockObject)
                {
                    // The config may be null and is handed to the provider as the tag processor.
                    var config = _CreateAcquisitionDeviceConfig(imageParameters.AcquisitionInfo);
                    if (_experimentRunning || !_InitializeExistingDataAcquisitionDevice(config, imageParameters.ExperimentInfo))
                    {
                        LoggerFactory.Logger.Debug("RequestDatasetImages - Experiment running or acquisition device initialization failed.");
                        _ReportErrorAndCleanup(AssemblyErrorCodeHelper.InstrumentNotReadyError);
                        return RejectionCode.Success;
                    }

                    // Constructor validation failures here are not caught separately. They reach
                    // the outer catch and are mapped by `_ReportExceptionAndCleanup`.
                    _experimentProcessing = new RequestedExperimentDataProcessing(imageParameters.AcquisitionInfo, ImageNotificaton, _currentAcquisitionDevice, _ReanalysisTrue);
                    _experimentProcessing.ExperimentComplete += _ExperimentCommandCompleted;
                    _experimentProcessing.ErrorEvent += _OnErrorEvent;
                    _experimentRunning = true;
                    _experimentProcessing.StartProcessing();
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.Logger.Debug("RequestDatasetImages - Exception \n" + exception.Message + "\n" + exception.StackTrace);
                _ReportExceptionAndCleanup(exception);
                return RejectionCode.Success;
            }
            return RejectionCode.Success;
        }

        /// <summary>
        /// Called from the processor's image thread after it releases its own image lock, and
        /// this method then takes the engine lock. Ends listening, disposes the processing, raises
        /// ExperimentDone asynchronously, then closes the device. The completion args carry a
        /// fresh, empty parameter set, not the one that was run.
        /// </summary>
        private void _ExperimentCommandCompleted(object sender, EventArgs eventArgs)
        {
            lock (_lockObject)
            {
                _experimentRunning = false;
                if (null != _currentAcquisitionDevice)
                {
                    _currentAcquisitionDevice.EndListeningMode();
                }

                // Disposes the processor that raised this event while it is still inside
                // `SaveImageAndQueueProcessing`. Its `Dispose` only calls `_UnhookEvents` and sets
                // a flag, and after this event returns the caller only checks for an error.
                _CloseExperiment();

                if (ExperimentDone != null)
                {    
                ExperimentDone.BeginInvoke(new ExperimentCompleted(new CreateExperimentParams()) , null, null); 
                }

                // The device is closed after `ExperimentDone` has been queued, so the notification
                // is sent before the device handlers are removed.
                _CloseAcquisitionDevice();
            }
        }

        public void DeviceConnected(bool connected)
        {
            if(CommandDone != null)
            {
                var handler = ErrorNotification;
            }
        }

        /// <summary>
        /// Raised through `_RaiseExperimentDatasetCreatedEvent` by the plate processors built in
        /// `CreateExperiment` and `ProcessDataset`.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1710:IdentifiersShouldHaveCorrectSuffix")]
        public event ExperimentDatasetNotificationEvent ExperimentDatasetCreated;

        /// <summary>
        /// Raised asynchronously by `_ExperimentCommandCompleted`.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1710:IdentifiersShouldHaveCorrectSuffix")]
        public event ExperimentCompeletedEvent ExperimentDone;

        [SuppressMessage("Microsoft.Naming","CA1710:IdentifiersShouldHaveCorrectSuffix")]
        public event RemoteNotificationEvent CommandDone;


        /// <summary>
        /// Raised asynchronously by `_ReportErrorAndCleanup` for every reported failure.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        public event RemoteErrorNotificationEvent ErrorNotification;

        #endregion 

        #region Logging
        /// <summary>
        /// Static handlers subscribed to the server in the constructor and removed in `Dispose`.
        /// They take no action.
        /// </summary>
        static void _OnDeviceErrorEvent(object sender, GALRARIX.ImagingDeviceInterface.CommunicationErrorEventArgs communicationErrorEventArgs)
        {
        }

        static void _OnDeviceMotionStatusEvent(object sender, CommunicationMotionStatusArgs e)
        {
           
        }

        #endregion

        #region IDispoable Implementations

        /// <summary>
        /// Dispose This Object
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed after explicit disposal, following the standard pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _alreadyDisposed;

        /// <summary>
        /// Dispose unmanaged resources
        /// </summary>
        /// <param name="isDisposing">Pass in true to dispose ADUs, false otherwise</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // A second call does nothing.
            if (_alreadyDisposed)
            {
                return;
            } 

            if (isDisposing)
            {
                // The order is: close the run, close the device, detach from the server and shut
                // it down, and finally remove the assembly resolver added in the constructor.
                _CloseExperiment ();
                _CloseAcquisitionDevice ();

                if (_imageProcessingServer != null)
                {
                    _imageProcessingServer.MotionStatusEvent -= _OnDeviceMotionStatusEvent;
                    _imageProcessingServer.DeviceErrorEvent -= _OnDeviceErrorEvent;
                    _imageProcessingServer.Shutdown();
                }
                AppDomain.CurrentDomain.AssemblyResolve -= _CurrentDomainAssemblyResolve; 
            }

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Releases the run but not the device. The analysis engine is closed first. The processing
        /// is then unhooked before disposal, so it can no longer call back into this engine.
        /// `_experimentRunning` ends false whether or not a processing existed.
        /// </summary>
        private void _CloseExperiment()
        {
            lock (_lockObject)
            {
                if (_analysisEngine != null)
                {
                    _analysisEngine.Close();
                    _analysisEngine = null;
                }
                _experimentRunning = false;

                if (_experimentProcessing != null)
                {
                    _experimentProcessing.ErrorEvent -= _OnErrorEvent;
                    _experimentProcessing.ExperimentComplete -= _ExperimentCommandCompleted;
                    _experimentProcessing.Dispose();
                    _experimentProcessing = null;
                    _experimentRunning = false;
                }
            }
        }

        #endregion IDisposable

        #region Nested type: RequestedExperimentDataProcessing

        /// <summary>
        /// Handles raw image requests. Each device image is converted to 16-bit pixels,
        /// shading-corrected or passed through, and handed to the result notification as
        /// `ProcessImageParams`. The run completes once as many images have been counted as there
        /// are image descriptions. `m_lockImages` serializes image handling against
        /// `StopExperiment`.
        /// </summary>
        private class RequestedExperimentDataProcessing : IExperimentProcessing, IDisposable
        {
            private readonly ImageAcquisitionParams m_imageParams;
            /// <summary>
            /// Fixed at construction as the number of image descriptions. This is the target for
            /// `m_imagesProcessed`.
            /// </summary>
            private readonly int m_imageCount;
            private readonly ImageResultNotification m_resultNotificationEvent;
            private readonly IPixelsProcessor m_shadingProcessor;
            /// <summary>
            /// Set by `StartProcessing`. Cleared at completion and by `StopExperiment`. While it is
            /// false, incoming images are not converted but are still counted.
            /// </summary>
            private bool m_isRunning;
            /// <summary>
            /// Compared with `m_imageCount` for equality. With a count of 3, the third counted
            /// image completes the run. A fourth would make 4, which never equals 3 again, so
            /// completion is raised once.
            /// </summary>
            private int m_imagesProcessed;
            private readonly object m_lockImages = new object();

            private readonly IImageAcquisitionInterface m_acquisitionDevice;


            public event EventHandler<ErrorEventArgs> ErrorEvent = null;

            /// <summary>
            /// Throws app-logic failures for null parameters or a null or empty description list.
            /// `RequestImages` maps these to a wrong-argument error.
            /// </summary>
            public RequestedExperimentDataProcessing(ImageAcquisitionParams imageParams, ImageResultNotification resultNotificationEvent, IImageAcquisitionInterface acquisitionDevice, bool isReanalysis)
            {
                if (imageParams == null)
                {
                    throw new PellalinAnalysisAppLogicFailureException("imageParams can't be null");
                }
                if (imageParams.ImageDescriptionList == null || imageParams.ImageDescriptionList.Count == 0)
                {
                    throw new PellalinAnalysisAppLogicFailureException("Null or empty list of images passed to experiment processing");
                }
                m_imageParams = imageParams;

                m_resultNotificationEvent = resultNotificationEvent;

                m_acquisitionDevice = acquisitionDevice;
                // Reanalysis uses a pass-through processor. Otherwise a shading-correction
                // processor is built from the excitation wavelengths of the channels.
                if (isReanalysis)
                {
                    m_shadingProcessor = PixelsProcessorFactory.GetPassThroughProcessor();
                }
                else
                {
                    m_shadingProcessor = PixelsProcessorFactory.GetShadingCorrectionProcessor(new PellalinShadingPathfinder(), ExperimentInfoHelper.CreateListOfExcitationWavelength(m_imageParams.Channels));
                }
                m_imageCount = m_imageParams.ImageDescriptionList.Count;
            }

            /// <summary>
            /// Only `Gray16` maps to 16. Every other format, such as `Gray8` or `Bgr32`, is
            /// reported as 8.
            /// </summary>
            private static int _MapImageFormatToBitDepth(System.Windows.Media.PixelFormat pixelFormat)
            {
                if (pixelFormat == System.Windows.Media.PixelFormats.Gray16)
                    return 16;
                return 8;
            }

            private void _UnhookEvents()
            {
            }

            [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
            public void SaveImageAndQueueProcessing(ImageReadyEventArgs e)
            {
                // These results are carried out of the locked block, so the events can be raised
                // after the lock is released.
                bool completed = false;
                ErrorEventArgs error = null;
                lock (m_lockImages)
                {
                    try
                    {
                        // If any input is missing or the run is not active, conversion is skipped
                        // but the image is still counted below.
                        if (e != null && e.ImageInfo != null && e.ImageTagData != null && m_isRunning)
                        {
                            // `description` is null when `AssignedData` holds another type.
                            // `_PreProcessImage` then throws, and the catch reports
                            // `DatasetCreationFailed`.
                            ImageDescription description = e.ImageTagData.AssignedData as ImageDescription;
                            ImageInfo preProcessedImageInfo = _PreProcessImage(e.ImageInfo, description);
                            // When preprocessing returned a new `ImageInfo` because the buffer
                            // size changed, the original pixel data is released. When the same
                            // object came back, its buffer was overwritten in place and is
                            // forwarded, so it is kept.
                            if (!ReferenceEquals(e.ImageInfo, preProcessedImageInfo))
                            {
                                e.ImageInfo.ReleasePixelData();
                            }

                            var processImageParams = new ProcessImageParams(preProcessedImageInfo.Image, description,
                                                                            new ImageDimensions
                                                                                {
                                                                                    Height = preProcessedImageInfo.Height,
                                                                                    Width = preProcessedImageInfo.Width,
                                                                                    Stride = preProcessedImageInfo.Stride,
                                                                                    Depth = _MapImageFormatToBitDepth(preProcessedImageInfo.Format)
                                                                                });

                            if (null != m_resultNotificationEvent)
                            {
                                m_resultNotificationEvent.Invoke(new ImageResultArgs(processImageParams));
                            }
                        }
                        // Counted whether or not the image was converted. An exception before this
                        // line skips the increment, so a failed image does not count toward
                        // completion.
                        m_imagesProcessed++;
                        if (m_imageParams != null && m_imagesProcessed == m_imageCount)
                        {
                            _UnhookEvents();
                            completed = true;
                            m_isRunning = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is turned into an error for the engine. `m_isRunning` is
                        // left unchanged.
                        _UnhookEvents();
                        error = new ErrorEventArgs(new ComponentError(AssemblyErrorCode.DatasetCreationFailed, ex));
                    }
                }
                // Raised after the image lock is released: the engine's handlers take the engine
                // lock, which a stop holds while it waits for this lock.
                if (completed && ExperimentComplete != null)
                {
                    ExperimentComplete(this, new EventArgs());
                }
                if (error != null && ErrorEvent != null)
                {
                    ErrorEvent(this, error);
                }
            }

            /// <summary>
            /// The image is copied into a `Pixels` buffer and processed with the channel's
            /// excitation wavelength, and the result is copied back out. Both pixel objects are
            /// disposed on return, which is why `_ImageInfoFromPixels` copies the data into managed
            /// arrays.
            /// </summary>
            private ImageInfo _PreProcessImage(ImageInfo imageInfo, ImageDescription imageDescription)
            {
                using (var sourcePixels = _PixelsFromImageInfo(imageInfo))
                {
                    using (var processedPixels = m_shadingProcessor.ProcessPixels(sourcePixels, imageDescription.Channel.ExcitationWavelength))
                    {
                        return _ImageInfoFromPixels(imageInfo, processedPixels);
                    }
                }
            }

            private Pixels _PixelsFromImageInfo(ImageInfo imageInfo)
            {
                // The buffer is sized from width, height and bits per pixel. `BufferSize` bytes
                // are then copied from the managed image array into the unmanaged `PixelData`.
                var pixels = Pixels.Factory(imageInfo.Width, imageInfo.Height, imageInfo.Format.BitsPerPixel);
                pixels.Hold();
                System.Runtime.InteropServices.Marshal.Copy(imageInfo.Image, 0, pixels.PixelData, pixels.BufferSize);
                return pixels;
            }

            private ImageInfo _ImageInfoFromPixels(ImageInfo imageInfo, IPixels pixels)
            {
                // Only 16-bit results are accepted. Any other depth throws, and
                // `SaveImageAndQueueProcessing` reports that as `DatasetCreationFailed`.
                if(pixels.BitDepth != 16)
                {
                    throw new ArgumentException(UserStrings.Error_InvalidResultBitDepth);
                }

                int originalBufferSize = imageInfo.Image.Length;
                int newBufferSize = pixels.BufferSize;

                // If the byte counts match, the original array is overwritten and the same object
                // is returned, so the caller keeps its pixel data. An 8-bit source whose 16-bit
                // result needs a larger buffer takes the new-array path instead.
                if (newBufferSize == originalBufferSize)
                {
                    System.Runtime.InteropServices.Marshal.Copy(pixels.PixelData, imageInfo.Image, 0, newBufferSize);
                    return imageInfo;
                }

                var buffer = new byte[newBufferSize];
                System.Runtime.InteropServices.Marshal.Copy(pixels.PixelData, buffer, 0, newBufferSize);
                // A new image is always described as `Gray16`, with the processed width, height
                // and stride.
                imageInfo = new ImageInfo(buffer, pixels.Width, pixels.Height, pixels.Stride, System.Windows.Media.PixelFormats.Gray16);
                return imageInfo;
            }

            public event EventHandler ExperimentComplete;

            public bool StartProcessing()
            {
                // One tag per description carries the description alongside its exposure time.
                // `SaveImageAndQueueProcessing` later casts `ImageTagData.AssignedData` back to
                // `ImageDescription`.
                IEnumerable<ImageTag> imageTags =
                    m_imageParams.ImageDescriptionList.Select(
                        x => new ImageTag(x.ExposureTime, x));

                // Set before listening starts, so images that arrive immediately are processed
                // rather than only counted.
                m_isRunning = true;
                var config = new ImageAcquistionDeviceConfig(imageTags);

                return m_acquisitionDevice.StartListeningMode(config);
            }

            public bool IsRunning()
            {
                return m_isRunning;
            }

            public void StopExperiment()
            {
                // Taking the image lock makes a stop wait for an image currently being handled.
                // After the stop, later images are only counted.
                lock (m_lockImages)
                {
                    if (null != m_acquisitionDevice)
                    {
                        m_acquisitionDevice.EndListeningMode();
                    }

                    m_isRunning = false;
                    _UnhookEvents();
                }
            }

            #region IDispoable Implementations

            /// <summary>
            /// Dispose This Object
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private bool _alreadyDisposed = false;
            /// <summary>
            /// Dispose unmanaged resources
            /// </summary>
            /// <param name="isDisposing">Pass in true to dispose ADUs, false otherwise</param>
            protected virtual void Dispose(bool isDisposing)
            {
                // Repeated disposal does nothing. Disposal does not stop listening; that is done
                // by the engine or by `StopExperiment`.
                if (_alreadyDisposed)
                {
                    return;
                } 
               
                _UnhookEvents();

                _alreadyDisposed = true;
            }
            #endregion 
        }
        #endregion
    }
}
