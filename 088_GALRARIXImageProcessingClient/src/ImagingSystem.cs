using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using GALRARIX.AutomationInterface;
using GALRARIX.AutomationClient;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingSystemInterface;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.CommonComponents;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    ///     Represents imaging system implementation through interface client.
    /// </summary>
    internal class ImagingSystem : IImagingSystem, IImageProcessing, IImageDisplay, IDisposable
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="ImagingSystem"/> class for communication 
        ///     with the instrument.
        /// </summary>
        /// <param name="client">A client that communicates with the 
        /// imaging system server.</param> 
        public ImagingSystem(ref IImagingClientCommunication client)
        {
            _client = client;

            // Handlers are attached in the constructor, so server messages can arrive as soon as
            // the instance exists.
            _client.EventError += OnClientEventError;
            _client.EventServerNotification += OnServerNotification;
            _client.EventServerCommandResponse += OnServerCommandResponse;
            _client.EventServerRequest += OnServerRequest;
            _client.EventExperimentRequest += OnServerExperimentRequest;

            // Both commands are static instances shared by every ImagingSystem.
            _initializeCommand = s_initilizeCommand;
            _stopExperiment = s_stopExperimentCommand;

            _isError = false;
            // _eventMap and _eventCommands track commands awaiting a synchronous response, keyed
            // by the command object.
            _eventMap = new EventMap(new object());
            _eventCommands = new Dictionary<object, AutomationCommand>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes instrument, performs validation and self-diagnostics procedures.
        /// </summary>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState Initialize()
        {
            return ExecuteAsynchronousCommand(_initializeCommand);
        }

        /// <summary>
        /// Stop experiment if it is running.
        /// </summary>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState StopExperiment()
        {
            return ExecuteCommand(_stopExperiment);
        }

        public event System.EventHandler<AcquireImageArgs> ProcessExperimentSettings;

        /// <summary>
        /// Event raised when image results have been sent by server.
        /// </summary>
        public event System.EventHandler<ImageResultsArgs> ImageResults;

        /// <summary>
        /// Creates new experiment with the requested parameters. Sets current experiment
        /// to this new experiment.
        /// </summary>
        /// <param name="createExperimentParams">New experiment parameters.</param>
        /// <param name="experimentParams">New experiment parameters which has been sorted 
        /// the experiment files with pointers to current dataset and calibrations 
        /// and reset dataset results.
        /// The file paths in resturning object are converted to absolute paths. It can be assigned to experiment 
        /// parameters for <see cref="IImageProcessing.CreateExperiement"/>.</param>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState CreateExperiement(CreateExperimentParams createExperimentParams,
         out NewExperimentParams experimentParams)
        {
            CommandOutParams returnedParams;
            ImagingCommandState resultState = ExecuteCommandWithResponse(new CreateExperiment(createExperimentParams), out returnedParams);
            NewExperiment returnedExpRes = returnedParams as NewExperiment;
            experimentParams = (returnedExpRes!=null)? returnedExpRes.CommandParams:null;            
            return resultState;
        }

        /// <summary>
        /// Process new dataset according to experiment parameters.
        /// </summary>
        /// <param name="processDataset">Parameters of processed dataset with
        /// experiment name to validate, that processing is relevant to current
        /// experiment.</param>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState ProcessDataset(ProcessDatasetParams processDataset)
        {
            return ExecuteCommand(new ProcessDataset(processDataset));
        }

        /// <summary>
        /// Acquires images according to request parameters. Request must be processed before
        /// image data becomes available through <see cref="ImageResults"/> event.
        /// </summary>
        /// <param name="imageParams">Image request parameters, i.e. the image types
        /// and corresponding max images count.</param>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState RequestImages(RequestImageParams imageParams)
        {
            return ExecuteCommand(new RequestImageCommand(imageParams));
        }

        /// <summary>
        /// Request for images from server that can be converted into the dataset
        /// similar to images in local Data directory. Images are available through <see cref="ImageResults"/> event.
        /// </summary>
        /// <param name="imageParams">Images request parameters, i.e. the image types
        /// and experiment description serialized to the dataset.</param>
        /// <returns>Imaging command state, including such information as instrument state,
        /// error codes etc.</returns>
        public ImagingCommandState RequestDatasetImages(ProcessDatasetParams imageParams)
        {
            return ExecuteCommand(new RequestDatasetImagesCommand(imageParams));
        }

        /// <summary>
        /// Return the image processing provider instannce.
        /// </summary>
        public IImageProcessing GetImageProcessing()
        {
            return this;
        }

        public IImageDisplay GetImageDisplay()
        {
            return this;
        }

        /// <summary>
        /// Close connection to the instrument, termiate communication and free resources.
        /// </summary>
        public void Disconnect()
        {
            // Any exception from CloseConnection is turned into a command state and not rethrown.
            // The finally block always runs.
            try
            {
                if (_client != null)
                {
                    _client.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                ImagingExceptionsUtility.ProcessAutomationException(ex);
            }
            finally
            {
                // Set the event so that no thread stays blocked in GetState or the command gate
                // after the connection closes.
                _statusNotificationEvent.Set();
                ClientDispose();
            }
        }

        /// <summary>
        /// Resets the status event when the command is sent, then waits up to 60 s for an
        /// InstrumentStatus notification or a client error. Throws on send failure, timeout or
        /// error. Returns ST_UKNOWN if the event was set without a state, for example by
        /// Disconnect.
        /// </summary>
        public ImagingState GetState()
        {
            
            GetStatusCommand state = new GetStatusCommand();

            ImagingCommandState cmdState =ExecuteCommand(state, true);
            

            if(!cmdState.IsSuccess())
            {
                throw new ImagingCommandException(cmdState);
            }

            // Set by ProcessInstrumentStateNotification after it stores _lastState, by
            // OnClientEventError after a client error, or by Disconnect.
            if (!this._statusNotificationEvent.WaitOne(c_commandResponseTime))
            {
                throw new ImagingCommandException(ImagingCommandState.TimeOut);
            }
            if (this._isError)
            {
                throw new ImagingCommandException(ImagingCommandState.FailedUnknown);
            }
            if (_lastState != null)
            {
                return _lastState.InstrumentState;
            }
            return ImagingState.Unknown;
        }

        /// <summary>
        /// Unlike GetInstrumentInfo, any failure is thrown as FailedUnknown. A timeout is not
        /// reported separately here.
        /// </summary>
        public ImagingSystemStatus GetInstrumentStatus()
        {
            GetSystemStatus getInstrumentStatus = new GetSystemStatus();

            AutomationCommand cmdReturned;
            ImagingCommandState state = ExecuteSynchronousCommand(getInstrumentStatus,out cmdReturned);

            if (!state.IsSuccess())
            {
                throw new ImagingCommandException(ImagingCommandState.FailedUnknown);
            }

            // The response must be the same command type carrying the result. Anything else is
            // treated as an error.
            GetSystemStatus cmd = cmdReturned as GetSystemStatus;

            if (cmd == null)
            {
                throw new ImagingCommandException(ImagingCommandState.FailedUnknown);
            }

            return cmd.Status;
        }

        /// <summary>
        /// Throws with the actual command state when sending fails or the wait times out. Throws
        /// with FailedUnknown when the response is of an unexpected type.
        /// </summary>
        public ImagingSystemInfo GetInstrumentInfo()
        {
            GetSystemInfo getInstrumentInfo = new GetSystemInfo();

            AutomationCommand cmdReturned;
            ImagingCommandState state = ExecuteSynchronousCommand(getInstrumentInfo,out cmdReturned);

            if (!state.IsSuccess())
            {
                throw new ImagingCommandException(state);
            }

            GetSystemInfo cmd = cmdReturned as GetSystemInfo;

            if (cmd == null)
            {
                throw new ImagingCommandException(ImagingCommandState.FailedUnknown);
            }

            return cmd.Info;
        }

        #endregion       

        #region Protected methods

        /// <summary>
        /// Returns once the client call returns. Completion is reported later through status
        /// notifications.
        /// </summary>
        protected ImagingCommandState ExecuteAsynchronousCommand(AutomationCommand command)
        {
            return ExecuteCommand(command);
        }

        #endregion

        #region private ExecuteSynchronousCommand

        /// <summary>
        /// Event raised when the instrument state has been changed.
        /// </summary>
        public event System.EventHandler<ImagingSystemStatusArgs>
            EventInstrumentStatusChanged;

        /// <summary>
        /// Event raised when the instrument has returned error on command.
        /// </summary>
        public event System.EventHandler<ImagingCommandResponseEventArgs>
            EventCommandResponse;

        /// <summary>
        /// Event raised when the dataset processing results has been sent by instrument.
        /// </summary>
        public event System.EventHandler<DatasetProcessingResultsEventArgs>
            EventDatasetResults;

        /// <summary>
        /// Event raised when the experiment has been finished by server.
        /// </summary>
        public event System.EventHandler<ExperimentDoneEventArgs>
            EventExperimentDone;

        /// <summary>
        /// Event raised when the instrument has reported error.
        /// </summary>
        public event System.EventHandler<ErrorArgs>
            ImagingSystemEventError;

        /// <summary>
        /// Event raised when the instrument has sent some information notification.
        /// </summary>
        public event System.EventHandler<NotificationArgs>
            EventInfoNotification;


        public void Dispose()
        {
            ClientDispose();
        }




        /// <summary>
        /// Sends a command and blocks until OnServerCommandResponse hands back the matching
        /// response or c_commandResponseTime passes. command.Command is the key in both _eventMap
        /// and _eventCommands.
        /// </summary>
        private ImagingCommandState ExecuteSynchronousCommand(ImageClientCommand command, out AutomationCommand returnedCommand)
        {

            // Register before sending, so a response that arrives before WaitOne is still
            // captured. The null entry marks the key as awaited, and OnServerCommandResponse
            // stores a response only for keys already present.
            _eventMap.RegisterObjectEvent(command.Command);
            _eventCommands[command.Command] = null;

           
            ImagingCommandState commandState = ExecuteCommand(command);

            returnedCommand = null;

            // If sending fails, nothing is waited on. The registration is left in place here.
            if (!commandState.IsSuccess())
            {
                return commandState;
            }

            bool commandError = false;

            if (!_eventMap.WaitOne(command.Command, c_commandResponseTime))
            {
                commandError = true;
            }

            // On timeout both registrations are removed so a late response is not stored.
            // IsAborted is set by OnClientEventError, so a client error during the wait is
            // reported as a common error rather than a timeout.
            if (commandError)
            {
                _eventMap.UnregisterObjectEvent(command.Command);
                _eventCommands.Remove(command.Command);

                if (_eventMap.IsAborted)
                {
                    return ImagingCommandState.FailedUnknown;
                }

                return ImagingCommandState.TimeOut;
            }

            // Take the stored response and unregister the key in one step. A missing entry is
            // reported as a common error.
            AutomationCommand eventCommand;
            bool isCommandPresent = _eventCommands.TryGetValue(command.Command, out eventCommand);
            _eventCommands.Remove(command.Command);
            _eventMap.UnregisterObjectEvent(command.Command);

            if (!isCommandPresent)
            {
                return ImagingCommandState.FailedUnknown;
            }

            returnedCommand = eventCommand;


            return ImagingCommandState.Accepted;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns null for a null errorInfo, so error listeners may receive null arguments.
        /// </summary>
        internal static ErrorArgs ConvertAutomationError(ErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                return null;
            }
            return new ErrorArgs
            {
                Error = errorInfo.ErrorMsg
            };
            
        }

        /// <summary>
        /// Every command goes through this gate under _lockobject, so only one command is sent at a
        /// time. It first waits up to c_commandResponseTime (60 000 ms = 60 s) for
        /// _statusNotificationEvent. If that times out, it pauses c_commandSleepTime (200 ms) and
        /// sends anyway, so a missing status notification delays a command but never blocks it.
        /// </summary>
        private ImagingCommandState ExecuteCommand(AutomationCommand command, bool setResponse = false)
        {
            try
            {                
                lock (_lockobject)
                {
                    if (!_statusNotificationEvent.WaitOne(c_commandResponseTime))
                    {
                        Thread.Sleep(c_commandSleepTime);
                    }
                    // Clearing _isError and _lastState before sending means GetState reads only an
                    // error or state that arrives after this command.
                    _isError = false;
                    _lastState = null;
                    // With setResponse, the event is reset before sending, so the caller can wait
                    // for the next InstrumentStatus notification or client error. Each of those
                    // sets the event again.
                    if (setResponse)
                    {
                        _statusNotificationEvent.Reset();
                    }

                    return _client.ExecuteCommand(command).ToCommandState();
                }
            }
            catch (Exception ex)
            {
                return ImagingExceptionsUtility.ProcessAutomationException(ex);
            }
        }

        /// <summary>
        /// Same gating as ExecuteCommand, but returns the server's out parameters. outParams is
        /// null if the client call throws.
        /// </summary>
        private ImagingCommandState ExecuteCommandWithResponse(AutomationCommand command, out CommandOutParams outParams, bool setResponse = false)
        {
            outParams = null;
            try
            {
                lock (_lockobject)
                {
                    if (!_statusNotificationEvent.WaitOne(c_commandResponseTime))
                    {
                        Thread.Sleep(c_commandSleepTime);
                    }
                    _isError = false;
                    _lastState = null;
                    if (setResponse)
                    {
                        _statusNotificationEvent.Reset();
                    }

                    return  _client.ExecuteCommandWithResponse(command, out outParams).ToCommandState();
                }
            }
            catch (Exception ex)
            {
                return ImagingExceptionsUtility.ProcessAutomationException(ex);
            }
        }

        #endregion

        #region private status notifications

        /// <summary>
        /// Setting the event releases any thread waiting in GetState or in the command gate.
        /// GetState then sees _isError and throws.
        /// </summary>
        private void OnClientEventError(object sender, ErrorInfoEventArgs e)
        {
            _statusNotificationEvent.Set();
            _isError = true;

            if(e!= null)
            {
                if(ImagingSystemEventError != null)
                {
                    // Ends a synchronous wait with a common error, but only when an error listener
                    // is attached.
                    _eventMap.IsAborted = true;
                    // Listeners are invoked with Task.Run on a thread pool thread, so the
                    // communication thread does not wait for handler code, and every attached
                    // listener is called. The same applies to every event raised below.
                    Task.Run(() => ImagingSystemEventError?.Invoke(this, ConvertAutomationError(e.Error)));
                }
            }
        }
        /// <summary>
        /// Server-initiated messages are routed by command type. A message whose object is not of
        /// the expected class for its type is dropped without notice.
        /// </summary>
        private void OnServerExperimentRequest(object sender, ImagingServerCommandArgs e)
        {
            if (e == null ||
                e.Command == null)
            {
                // bad experiment, probably not implemened.
                return;
            }

            switch (e.Command.Command)
            {
                case ImagingServerCommandType.DatasetResults:
                    DatasetCreated datasetCreated = e.Command as DatasetCreated;
                    if ((EventDatasetResults != null)
                        && (datasetCreated != null))
                    {
                        Task.Run(() => EventDatasetResults?.Invoke(this, new DatasetProcessingResultsEventArgs(datasetCreated.CommandParams)));
                    }
                    break;
                case ImagingServerCommandType.ImageResults:
                    ImageResult cmdData = e.Command as ImageResult;  
                    if ((this.ImageResults != null) && (cmdData != null))
                        {      
                            Task.Run(() => ImageResults?.Invoke(this, new ImageResultsArgs(cmdData.CommandParams)));
                        }
                    break;
                // Error and Unknown messages are ignored here. Client errors reach listeners
                // through OnClientEventError instead.
                case ImagingServerCommandType.AcquireImage:
                case ImagingServerCommandType.ExperimentSettings:
                    break;
                case ImagingServerCommandType.ExperimentDone:
                    ExperimentDone experimentDone = e.Command as ExperimentDone;
                    if ((EventExperimentDone != null)
                        && (experimentDone != null))
                    {
                        Task.Run(() => EventExperimentDone?.Invoke(this, new ExperimentDoneEventArgs(experimentDone.CommandParams)));
                    }
                    break;
            }            
            

        }

        private void OnServerRequest(object sender, CommandEventArgs e)
        {
        }

        /// <summary>
        /// Responses to commands awaited by ExecuteSynchronousCommand go back to that caller and
        /// are not raised as EventCommandResponse. All other ImagingCommandResponse instances are
        /// passed on to listeners.
        /// </summary>
        private void OnServerCommandResponse(object sender, CommandResponseEventArgs e)
        {
            if ((e == null) ||
                (e.Response == null))
            {
                return;
            }

            ImageClientCommand clientCommand = e.Response.Command as ImageClientCommand;
            if ((e.Response.Command != null) &&
                (clientCommand != null) &&
                (_eventMap.GetObjectEvent(clientCommand.Command) != null))
            {
                AutomationCommand result = clientCommand;
                // Stored only while the key is still awaited, so a response arriving after a
                // timeout cleanup is dropped.
                if(_eventCommands.ContainsKey(clientCommand.Command))
                {
                    _eventCommands[clientCommand.Command] = result;
                }
                _eventMap.SetObjectEvent(clientCommand.Command);
                return;
            }

            // Raise an event
            ImagingCommandResponse imagingResponse = e.Response as ImagingCommandResponse;
            if (imagingResponse == null)
            {
                return;
            }

            if(this.EventCommandResponse != null)
            {
                Task.Run(() => this.EventCommandResponse?.Invoke(this, new ImagingCommandResponseEventArgs(imagingResponse.CommandParams)));
            }
            
        }

        private void OnServerNotification(object sender, NotificationInfoEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            ImagingNotification notification = e.Notification as ImagingNotification;

            if (notification == null)
            {
                return;
            }

            switch (notification.NotificationType)
            {
                case ImagingNotificationType.InstrumentState:
                    ImagingSystemState state = notification as ImagingSystemState;
                    if (state != null)
                    {
                        ProcessInstrumentStateNotification(state.CommandParams);
                    }
                    break;
                case ImagingNotificationType.Warning:
                    // A Warning that is not an ImagingWarning is dropped.
                    ImagingWarning warning = e.Notification as ImagingWarning;
                    if (warning == null)
                    {
                        return;
                    }
                    ProcessWarningNotification(warning.Message);
                    break;
            }
        }

        /// <summary>
        /// _lastState is assigned before the event is set, so a thread woken in GetState sees the
        /// new state.
        /// </summary>
        private void ProcessInstrumentStateNotification(ImagingSystemStateParams state)
        {
            _lastState = state;
            _statusNotificationEvent.Set();

            if(this.EventInstrumentStatusChanged != null)
            {
                Task.Run(() => EventInstrumentStatusChanged?.Invoke(this, new ImagingSystemStatusArgs(state)));
            }
        }

        private void ProcessWarningNotification(string warningMsg)
        {
            if (EventInfoNotification != null)
            {
                Task.Run(() => EventInfoNotification?.Invoke(this, new NotificationArgs(warningMsg)));
            }
        }


        /// <summary>
        /// Only detaches the handlers attached in the constructor. After this, no server messages
        /// reach this instance's events.
        /// </summary>
        private void ClientDispose()
        {
            if (_client != null)
            {
                _client.EventError -= OnClientEventError;
                _client.EventServerNotification -= OnServerNotification;
                _client.EventServerCommandResponse -= OnServerCommandResponse;
                _client.EventServerRequest -= OnServerRequest;
                _client.EventExperimentRequest -= OnServerExperimentRequest;
            }
        }

        #endregion

        #region Experiment methods

        /// <summary>
        /// returnVal is false both when the experiment does not exist and when no
        /// ExperimentExistsReturn was received. Check the returned state to tell these apart.
        /// </summary>
        public ImagingCommandState DoesExperimentExist(NewExperimentParams experimentParamsarams, out bool returnVal)
        {
            CommandOutParams outParams;
            ImagingCommandState returnState = ExecuteCommandWithResponse(new DoesExperimentExistCommand(experimentParamsarams), out outParams);
            ExperimentExistsReturn experimentReturn = outParams as ExperimentExistsReturn;
            returnVal = (experimentReturn != null) && experimentReturn.CommandParams._experimentsExists;
            return returnState;
        }

        /// <summary>
        /// returnVal is false when the experiment was not opened or no OpenExperimentReturnVal was
        /// received.
        /// </summary>
        public ImagingCommandState OpenExperiment(NewExperimentParams experimentParamsarams, out bool returnVal)
        {
            CommandOutParams outParams;
            ImagingCommandState returnState = ExecuteCommandWithResponse(new OpenExperimentCommand(experimentParamsarams), out outParams);
            OpenExperimentReturnVal experimentReturn = outParams as OpenExperimentReturnVal;
            returnVal = (experimentReturn != null) && experimentReturn.CommandParams._ExperimentOpened;
            return returnState;
        }


        #endregion

        #region Private fields

        /// <summary>
        /// 60 000 ms: the wait limit for a response and for the status gate.
        /// </summary>
        private const int c_commandResponseTime = 60 * 1000;
        private const int c_commandSleepTime = 200;

        private readonly IImagingClientCommunication _client = null;
        private readonly ImageClientCommand _initializeCommand = null;
        private readonly ImageClientCommand _stopExperiment = null;

        private readonly object _lockobject = new object();
        /// <summary>
        /// Starts signaled, so the first command is sent without waiting.
        /// </summary>
        private readonly ManualResetEvent _statusNotificationEvent = new ManualResetEvent(true);

        private bool _isError = false;
        private ImagingSystemStateParams _lastState = null;
        private readonly EventMap _eventMap;
        /// <summary>
        /// A null value means the response is still pending for that key.
        /// </summary>
        private readonly Dictionary<object, AutomationCommand> _eventCommands;

        #endregion


        #region commands
        private static readonly ImageClientCommand s_initilizeCommand = new ImageClientCommand(ImageProcessingCommandType.Initialize);
        private static readonly ImageClientCommand s_stopExperimentCommand = new ImageClientCommand(ImageProcessingCommandType.StopExperiment);
        #endregion
    }
}
