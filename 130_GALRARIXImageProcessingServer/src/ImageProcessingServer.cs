/*
 * Exposes an image engine to automation clients over a named-pipe automation server, routing
 * client commands into the engine and engine events back out as server events.
 * StartAutomationServer builds pipe connection settings, creates the static server with this
 * instance as its notification sink, and subscribes to the engine's events; Shutdown reverses both
 * steps. Client commands go through DoCommand or DoCommandWithResponse under a lock, which records
 * the current command and switches on its type to the matching engine call, turning rejection
 * codes into integers (-1 for anything unhandled). Engine errors are rendered to text by
 * DefaultErrorFormat before being raised to clients, and binding limits are widened by
 * ImageServerConnectionSettings.
 */
using System.Globalization;
using System;
using System.IO;
using System.Reflection;
using GALRARIX.AutomationInterface;
using GALRARIX.AutomationServer;
using GALRARIX.AutomationUtility;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageProcessingExtensions;
using GALRARIX.ImagingDeviceInterface;
namespace GALRARIX.ImageProcessingServer
{
    #region Default Disabled disabled error formatting
    /// <summary>
    /// Class DefaultErrorFormat
    /// </summary>
    class DefaultErrorFormat : IErrorFormatInterface
    {
        /// <summary>
        /// One shared stateless instance, handed to ErrorManager by SendError so each error does
        /// not allocate a new formatter.
        /// </summary>
        private static IErrorFormatInterface s_defaultErrorFormatting = new DefaultErrorFormat();
        internal static IErrorFormatInterface DefaultErrorFormatting { get { return s_defaultErrorFormatting; } }
        /// <summary>
        /// Formats the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="registeredError">The registered error.</param>
        /// <param name="includeException">if set to <c>true</c> [include exception].</param>
        /// <returns>System.String.</returns>
        public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
        {
            string retVal = string.Empty;
            // ExtractErrorText copes with a null registeredError itself, so both branches produce
            // the same formatted text from the same inputs.
            if (registeredError != null)
            {
                retVal = ExtractErrorText(error, registeredError);
            }
            else
            {
                retVal = ExtractErrorText(error, registeredError);
            }

            // test for error exception
            if (includeException)
            {
                // Appends the exception message only when asked; ExtractExceptionText leaves the
                // text unchanged when the error carries no exception.
                retVal = ExtractExceptionText(error.ErrorException, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Extracts the exception text.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns>System.String.</returns>
        private static string ExtractExceptionText(Exception error, string errorMsg)
        {
            // No exception means nothing to add, so the message built so far is returned as is.
            if (error == null)
            {
                return errorMsg;
            }

            // The exception message is wrapped by a resource format and then either appended to
            // the existing text or, when that text is empty, used alone.
            string exceptionmsg = string.Format(CultureInfo.CurrentCulture, UserStrings.ExceptionFormatString, error.Message);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                errorMsg += exceptionmsg;
                return errorMsg;
            }

            return exceptionmsg;
        }

        /// <summary>
        /// Extracts the error text.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="registeredError">The registered error.</param>
        /// <returns>System.String.</returns>
        private static string ExtractErrorText(IComponentError error, IRegisteredError registeredError)
        {
            // Default to common
            string errmsg = string.Empty;
            // Falls through to the registered text when the error is null; with both null the
            // result is the empty string.
            if (error != null)
            {
                // A registration for a different component cannot describe this error, so the
                // generic format is used instead; for example an error from component 7 with a
                // registration for component 3 takes this branch, as does one with no registration
                // at all.
                if (registeredError == null || registeredError.ComponentID != error.ComponentID)
                {
                    // test for execption
                    if (error.ErrorException != null)
                    {
                        // The exception message fills the text slot, alongside the error's own
                        // component and error IDs.
                        errmsg = string.Format(CultureInfo.CurrentCulture, UserStrings.DefaultErrorFormat, error.ErrorException.Message, error.ComponentID, error.ErrorID);
                    }
                    else
                    {
                        errmsg = string.Format(CultureInfo.CurrentCulture, UserStrings.DefaultErrorFormat, UserStrings.UnhandledErrorMsg, error.ComponentID, error.ErrorID);
                    }

                    // Returns before the ErrorArgs step, so arguments are never substituted into
                    // the generic text.
                    return errmsg;
                }
            }

            // Try local
            if (registeredError != null)
            {
                // The registered text is inserted verbatim into the default format, so any
                // placeholders it holds survive this pass and can be filled by ErrorArgs below.
                errmsg = string.Format(CultureInfo.CurrentCulture, UserStrings.DefaultErrorFormat, registeredError.ErrorText, registeredError.ComponentID, registeredError.ErrorID);
            }

            // put in error params
            if (error != null && error.ErrorArgs != null)
            {
                // Second formatting pass: with registered text "Port {0} busy" and ErrorArgs
                // {"COM3"}, the result carries "Port COM3 busy". If the combined text has
                // placeholders beyond the supplied arguments, string.Format throws a
                // FormatException.
                return string.Format(CultureInfo.CurrentCulture, errmsg, error.ErrorArgs);
            }

            return errmsg;
        }
    }
    #endregion

    /// <summary>
    /// Class ImageServerConnectionSettings contains the Abstract class ConnectionSettings
    /// </summary>
    public sealed class ImageServerConnectionSettings : ConnectionSettings
    {
        #region data
        private const string c_serviceName = "ImageAnalysisApp";
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageServerConnectionSettings" /> class.
        /// </summary>
        /// <param name="protocolType">Type of the protocol.</param>
        /// <param name="name">The name.</param>
        /// <param name="port">The port.</param>
        public ImageServerConnectionSettings(ConnectionProtocol protocolType, string name, int port) : base(protocolType, name, port, "ImageAnalysisApp", typeof(IAutomationService), typeof(AutomationService)) { }
        #endregion
        #region methods
        /// <summary>
        /// Gets the binding.
        /// </summary>
        /// <returns>Binding.</returns>
        public override System.ServiceModel.Channels.Binding GetBinding()
        {
            // Starts from the base binding for the chosen protocol; a null binding is passed back
            // untouched so no settings are applied.
            System.ServiceModel.Channels.Binding binding = base.GetBinding();
            if (binding == null) return binding;
            // A maximum receive timeout keeps the service side from ending a session that stays
            // idle between client commands.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            switch (ProtocolType)
            {
                case ConnectionProtocol.TCP:
                    // Settings apply only when the base actually returned a TCP binding; any other
                    // binding type is returned with just the receive timeout set.
                    if (binding as System.ServiceModel.NetTcpBinding != null)
                    {
                        System.ServiceModel.NetTcpBinding binder = binding as System.ServiceModel.NetTcpBinding;
                        // Reliable sessions give ordered, acknowledged delivery over TCP for the
                        // session-based automation traffic.
                        binder.ReliableSession.Enabled = true;
                        binder.ReliableSession.InactivityTimeout.Add(TimeSpan.FromSeconds(5));
                        // Raising buffer, message and reader quotas to int.MaxValue lifts WCF's
                        // small default limits so large payloads such as image data are not
                        // rejected.
                        binder.MaxBufferSize = int.MaxValue;
                        binder.MaxReceivedMessageSize = int.MaxValue;
                        binder.ReaderQuotas.MaxArrayLength = int.MaxValue;
                        binder.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                        binder.ReceiveTimeout = TimeSpan.MaxValue;
                        // Sends that take longer than ten minutes fail, which bounds how long an
                        // outbound call can block.
                        binder.SendTimeout = TimeSpan.FromMinutes(10);
                    }

                    break;
                case ConnectionProtocol.Pipes:
                    // Named-pipe bindings get the same size quotas and send timeout; reliable
                    // sessions are not set on this path.
                    if (binding as System.ServiceModel.NetNamedPipeBinding != null)
                    {
                        System.ServiceModel.NetNamedPipeBinding binder = binding as System.ServiceModel.NetNamedPipeBinding;
                        binder.MaxBufferSize = int.MaxValue;
                        binder.MaxReceivedMessageSize = int.MaxValue;
                        binder.ReaderQuotas.MaxArrayLength = int.MaxValue;
                        binder.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                        binder.SendTimeout = TimeSpan.FromMinutes(10);
                        // Same object as binder, so this repeats the receive timeout on the pipe
                        // binding.
                        binding.ReceiveTimeout = TimeSpan.MaxValue;
                    }

                    break;
            }

            return binding;
        }

        /// <summary>
        /// Gets the streaming binding.
        /// </summary>
        /// <returns>Binding.</returns>
        public override System.ServiceModel.Channels.Binding GetStreamingBinding()
        {
            // Streaming bindings only get the unlimited receive timeout; their size limits are
            // left as the base class set them.
            System.ServiceModel.Channels.Binding binding = base.GetStreamingBinding();
            if (binding == null) return binding;
            binding.ReceiveTimeout = TimeSpan.MaxValue;

            return binding;
        }
        #endregion

    }

    /// <summary>
    /// Class ImageProcessingServer.
    /// </summary>
    public sealed class ImageProcessingServer : IImageProcessingServer, IServerNotifications
    {
        #region data
        /// <summary>
        /// The _remote image engine
        /// </summary>
        private IRemoteImageEngine _remoteImageEngine;
        /// <summary>
        /// The _automation server
        /// </summary>
        static BaseAutomationServer s_server;
        /// <summary>
        /// The s_command completed
        /// </summary>
        private static readonly CommandResponseParams s_commandCompleted = new ImagingCommandResponse(new ImagingCommandStateParams(CommandState.Completed));
        /// <summary>
        /// The s_response completed
        /// </summary>
        private static readonly CommandResponseArgs s_responseCompleted = new CommandResponseArgs(s_commandCompleted);
        /// <summary>
        /// The _lock object
        /// </summary>
        private readonly object _lockObject = new object();
        #endregion

        #region ctor/dtor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingServer" /> class.
        /// </summary>
        public ImageProcessingServer()
        {
            // The engine is attached only by StartAutomationServer; until then DoCommand and
            // DoCommandWithResponse return -1.
            _remoteImageEngine = null;
        }
        #endregion

        #region methods
        /// <summary> 
        /// Interfaces the path.
        /// </summary>
        /// <returns>System.String.</returns>
        static string InterfacePath()
        {
            // Looks for the extensions assembly in the same folder as the running assembly; the
            // resulting path, or null when the file is absent, is handed to
            // CreateAutomationServer.
            Assembly a = Assembly.GetExecutingAssembly();
            string xmlPath = a.Location;
            xmlPath = Path.GetDirectoryName(xmlPath);
            if (xmlPath != null)
                xmlPath = Path.Combine(xmlPath, "GALRARIX.ImageProcessingExtensions.dll");
            if (!File.Exists(xmlPath))
                xmlPath = null;
            return xmlPath;
        }

        /// <summary>
        /// Cleans the robotics.
        /// </summary>
        void CleanRobotics()
        {
            // Detaching every handler stops engine events from reaching this object after shutdown
            // and drops the engine's references to it.
            if (_remoteImageEngine != null)
            {
                _remoteImageEngine.CommandDone -= _communicationInterface_CommandDone;
                _remoteImageEngine.ErrorNotification -= _communicationInterface_ErrorNotification;
                _remoteImageEngine.ExperimentDatasetCreated -= _communicationInterface_ExperimentDatasetCreated;
                _remoteImageEngine.ExperimentDone -= _communicationInterface_ExperimentDone;
                _remoteImageEngine.ImageNotificaton -= _communicationInterface_ImageNotificaton;
            }
            // Clearing the field makes later commands return -1 and makes DoConnect,
            // ClientDisconnected and SetError skip the engine.
            _remoteImageEngine = null;
        }

        /// <summary>
        /// Starts the automation server.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="entryPoint">The entry point.</param>
        /// <returns>System.Boolean.</returns>
        public bool StartAutomationServer(string host, int port, IRemoteImageEngine entryPoint)
        {
            LoggerFactory.Logger.Debug("ImageProcessingServer.StartAutomationServer - Starting");
            // The protocol is fixed to named pipes here; host and port are passed through to the
            // settings as given.
            ImageServerConnectionSettings s = new ImageServerConnectionSettings(ConnectionProtocol.Pipes, host, port);

            ErrorInfo err;
            // Passing this registers the instance as the server's notification sink, so DoConnect,
            // DoCommand and the other IServerNotifications calls arrive here. The server is held
            // in a static field shared by all instances.
            s_server = AutomationServer.AutomationServer.CreateAutomationServer(s, InterfacePath(), out err, this);
            if (s_server == null)
            {
                // On failure the engine is neither stored nor subscribed, so the instance stays in
                // its unstarted state.
                LoggerFactory.Logger.Debug("ImageProcessingServer.StartAutomationServer - Failed: " + (err != null ? err.ErrorMsg : string.Empty));
                return false;
            }
            // hook up to all notifications
            _remoteImageEngine = entryPoint;
            _remoteImageEngine.CommandDone += _communicationInterface_CommandDone;
            _remoteImageEngine.ErrorNotification += _communicationInterface_ErrorNotification;
            _remoteImageEngine.ExperimentDatasetCreated += _communicationInterface_ExperimentDatasetCreated;
            _remoteImageEngine.ExperimentDone += _communicationInterface_ExperimentDone;
            _remoteImageEngine.ImageNotificaton += _communicationInterface_ImageNotificaton;

            LoggerFactory.Logger.Debug("ImageProcessingServer.StartAutomationServer - Started");
            return true;
        }

        /// <summary>
        /// Handles the ImageNotificaton event of the _communicationInterface control.
        /// </summary>
        /// <param name="args">The <see cref="ImageResultArgs" /> instance containing the event data.</param>
        private void _communicationInterface_ImageNotificaton(ImageResultArgs args)
        {
            // Each engine notification is wrapped as a server request and raised with BeginInvoke
            // so the engine's thread does not wait for clients; BeginInvoke needs a delegate with
            // a single target, so these events take one subscriber.
            if (EventServerRequest != null)
                EventServerRequest.BeginInvoke(new AutomationCommandArgs(new ImageResult(args.Params)), null, null);
        }

        /// <summary>
        /// Handles the ExperimentDone event of the _communicationInterface control.
        /// </summary>
        /// <param name="args">The <see cref="ExperimentCompleted" /> instance containing the event data.</param>
        private void _communicationInterface_ExperimentDone(ExperimentCompleted args)
        {
            // Experiment completion is forwarded the same way, wrapped as an ExperimentDone
            // request.
            if (EventServerRequest != null)
                EventServerRequest.BeginInvoke(new AutomationCommandArgs(new ExperimentDone(args.Params)), null, null);
        }

        /// <summary>
        /// Handles the ExperimentDatasetCreated event of the _communicationInterface control.
        /// </summary>
        /// <param name="args">The <see cref="ExperimentDatasetArgs" /> instance containing the event data.</param>
        private void _communicationInterface_ExperimentDatasetCreated(ExperimentDatasetArgs args)
        {
            if (EventServerRequest != null)
            {
                // Dataset notifications without parameters are dropped, so clients only hear about
                // datasets that carry data.
                if (args.Params != null)
                    EventServerRequest.BeginInvoke(new AutomationCommandArgs(new DatasetCreated(args.Params)), null, null);
            }
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public void Shutdown()
        {
            // Engine handlers are removed before the server closes, so no event is forwarded into
            // a server that is shutting down.
            LoggerFactory.Logger.Debug("ImageProcessingServer.Shutdown - Shutting Down...");
            CleanRobotics();
            if (s_server != null)
            {
                s_server.Shutdown();
            }
            LoggerFactory.Logger.Debug("ImageProcessingServer.StartAutomationServer - Complete");
        }

        /// <summary>
        /// Sends the error.
        /// </summary>
        /// <param name="errorNotification">The error notification.</param>
        void SendError(IComponentError errorNotification)
        {
            // Without a subscriber the error is not formatted at all.
            if (EventError == null)
            {
                return;
            }

            try
            {
                // Builds the text from the first and last entries of the error chain using the
                // default formatter above.
                string errorTxt = ErrorManager.GetFirstAndLastErrorDescription(errorNotification, DefaultErrorFormat.DefaultErrorFormatting);
                ErrorInfo error = new ErrorInfo(errorTxt);
                EventError.BeginInvoke(new ServiceErrorArgs(error), null, null);
            }
            catch (Exception)
            {
                // Any failure while formatting still reaches the client, as a fixed "Unknown
                // error" message.
                EventError.BeginInvoke(new ServiceErrorArgs(new ErrorInfo("Unknown error")), null, null);
            }
        }

        /// <summary>
        /// Handles the CommandDone event of the _communicationInterface control.
        /// </summary>
        /// <param name="args">The <see cref="RemoteNotificationArgs" /> instance containing the event data.</param>
        void _communicationInterface_CommandDone(RemoteNotificationArgs args)
        {
            if (EventCommandResponse != null)
            {
                // The engine's notification arguments are ignored; every completion sends the same
                // shared Completed response object.
                EventCommandResponse.BeginInvoke(s_responseCompleted, null, null);
            }
        }

        /// <summary>
        /// Handles the ErrorNotification event of the _communicationInterface control.
        /// </summary>
        /// <param name="args">The <see cref="RemoteErrorNotificationArgs" /> instance containing the event data.</param>
        void _communicationInterface_ErrorNotification(RemoteErrorNotificationArgs args)
        {
            // Engine errors take the same path to clients as all other component errors.
            SendError(args.Error);
        }

        /// <summary>
        /// Occurs when [motion status event].
        /// </summary>
        public event CommunicationMotionStatus MotionStatusEvent;

        /// <summary>
        /// Occurs when [action status event].
        /// </summary>
        public event CommunicationActionStatus ActionStatusEvent;

        /// <summary>
        /// Occurs when [device error event].
        /// </summary>
        public event CommunicationError DeviceErrorEvent;

        /// <summary>
        /// Occurs when [event command response].
        /// </summary>
        public event CommandResponseDelegate EventCommandResponse;

        /// <summary>
        /// Occurs when [event disconnected].
        /// </summary>
        public event ConnectionDelegate EventDisconnected;

        /// <summary>
        /// Occurs when [event error].
        /// </summary>
        public event ServiceErrorDelegate EventError;

        /// <summary>
        /// Occurs when [event server request].
        /// </summary>
        public event ServerRequestDelegate EventServerRequest;

        /// <summary>
        /// Occurs when [event notification].
        /// </summary>
        public event ServiceNotificationDelegate EventNotification;

        /// <summary>
        /// Does the connect.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public bool DoConnect()
        {
            // Tells the engine a client is connected; the method reports success whether or not an
            // engine is attached.
            if (_remoteImageEngine != null)
                _remoteImageEngine.DeviceConnected(true);
            return true;
        }

        /// <summary>
        /// Called when [client disconnected].
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public bool ClientDisconnected()
        {
            // Tells the engine the client is gone before raising EventDisconnected, then returns
            // false.
            if (_remoteImageEngine != null)
                _remoteImageEngine.DeviceConnected(false);

            if (EventDisconnected != null)
                EventDisconnected.BeginInvoke(null, null);
            return false;
        }

        /// <summary>
        /// Does the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>System.Int32.</returns>
        public int DoCommand(AutomationCommand command)
        {
            int retVal;
            // The lock serializes commands so the shared _currentClientCommand field and the
            // engine call belong to the same request.
            lock (_lockObject)
            {
                // Commands that are not ImageClientCommand, or arrive before the engine is
                // attached, are refused with -1.
                _currentClientCommand = command as ImageClientCommand;

                if (_currentClientCommand == null || _remoteImageEngine == null)
                {
                    retVal = -1;
                }
                else
                {
                    retVal = ExecuteCommand(command as ImageClientCommand);

                }
            }
            return retVal;
        }

        /// <summary>
        /// Does the command with response.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="outParams">The out params.</param>
        /// <returns>System.Int32.</returns>
        public int DoCommandWithResponse(AutomationCommand command, out CommandOutParams outParams)
        {
            int retVal;
            lock (_lockObject)
            {
                // outParams is cleared first so it is defined on every path, including the refusal
                // below.
                outParams = null;
                _currentClientCommand = command as ImageClientCommand;

                if (_currentClientCommand == null || _remoteImageEngine == null)
                {
                    retVal = -1;
                }
                else
                {
                    retVal = ExecuteCommandWithResponse(command as ImageClientCommand, out outParams);

                }
            }
            return retVal;
        }
        /// <summary>
        /// The _current client command
        /// </summary>
        ImageClientCommand _currentClientCommand;
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="outParams">The out params.</param>
        /// <returns>System.Int32.</returns>
        private int ExecuteCommandWithResponse(ImageClientCommand command, out CommandOutParams outParams)
        {
            // Only experiment creation and existence checks return data here; every other command
            // type falls through to -1.
            LoggerFactory.Logger.Debug("ImageProcessingServer.ExecuteCommandWithResponse " + command.Command);
            outParams = null;
            switch (command.Command)
            {
                case ImageProcessingCommandType.CreateExperiment:
                    CreateExperiment createExperiment = command as CreateExperiment;
                    RejectionCode rcode = RejectionCode.InstrumentNotReady;
                    if (createExperiment != null)
                    {
                        NewExperimentParams result;
                        rcode = _remoteImageEngine.CreateExperiment(createExperiment.ExperimentParams, out result);
                        // The result is wrapped and returned even when the rejection code reports
                        // a failure, so callers must check the return value before trusting it.
                        outParams = new NewExperiment(result);
                        return RejectionCodeHelper.ToInt(rcode);
                    }
                    break;

                case ImageProcessingCommandType.ExperimentExists:
                    DoesExperimentExistCommand doesExistCmd = command as DoesExperimentExistCommand;
                    RejectionCode rejectionCode = RejectionCode.InstrumentNotReady;
                    if (doesExistCmd != null)
                    {
                        ExperimentExistsParams result;
                        rejectionCode = _remoteImageEngine.ExperimentExists(doesExistCmd.CommandParams, out result);
                        // Same pattern as creation: the engine fills the result and it is wrapped
                        // for the client whatever code comes back.
                        outParams = new ExperimentExistsReturn(result);
                        return RejectionCodeHelper.ToInt(rejectionCode);
                    }
                    break;
            }
            // Reached for unknown command types and for commands whose runtime type does not match
            // the expected class.
            return -1;

        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>System.Int32.</returns>
        private int ExecuteCommand(ImageClientCommand command, Stream stream = null)
        {
            // Dispatches each command type to the engine and converts the engine's RejectionCode
            // with RejectionCodeHelper.ToInt; unmatched types return -1.
            LoggerFactory.Logger.Debug("ImageProcessingServer.ExecuteCommand " + command.Command);
            switch (command.Command)
            {
                case ImageProcessingCommandType.Initialize:
                    return RejectionCodeHelper.ToInt(_remoteImageEngine.Initialize());

                case ImageProcessingCommandType.ProcessDataset:
                    ProcessDataset processCommand = command as ProcessDataset;
                    // A command reporting ProcessDataset but of another class skips the engine
                    // call and ends in -1.
                    if (processCommand != null)
                        return (RejectionCodeHelper.ToInt(_remoteImageEngine.ProcessDataset(
                            processCommand.CommandParams)));
                    break;

                case ImageProcessingCommandType.StopExperiment:
                    return RejectionCodeHelper.ToInt(_remoteImageEngine.StopExperiment());


                case ImageProcessingCommandType.GetSystemInfo:
                    // Info and status requests return 0 or -1 themselves and deliver their data
                    // through EventCommandResponse.
                    return (GetinstrumentInfo(command as GetSystemInfo));

                case ImageProcessingCommandType.GetSystemStatus:
                    // Within DoCommand this field was just set to the same command, so the cast
                    // sees the object passed in.
                    return
                        (GetInstrumentState(_currentClientCommand as GetSystemStatus));

                case ImageProcessingCommandType.RequestImage:
                    RequestImageCommand imageCommand = command as RequestImageCommand;
                    RejectionCode rcode = RejectionCode.InstrumentNotReady;
                    // Image requests only start delivery here; images later arrive through
                    // ImageNotificaton as server requests.
                    if (imageCommand != null)
                    {
                        rcode = _remoteImageEngine.RequestImages(imageCommand.CommandParams);
                        return RejectionCodeHelper.ToInt(rcode);
                    }
                    break;

                case ImageProcessingCommandType.RequestDatasetImages:
                    RequestDatasetImagesCommand dsImageCommand = command as RequestDatasetImagesCommand;
                    RejectionCode dsrcode = RejectionCode.InstrumentNotReady;
                    if (dsImageCommand != null)
                    {
                        // Dataset image requests follow the same pattern as single image requests.
                        dsrcode = _remoteImageEngine.RequestDatasetImages(dsImageCommand.CommandParams);
                        return RejectionCodeHelper.ToInt(dsrcode);
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Gets the state of the instrument.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>System.Int32.</returns>
        int GetInstrumentState(GetSystemStatus status)
        {
            // Returns -1 for a null or mismatched command or any engine result other than Success,
            // and 0 otherwise.
            if (status == null)
            {
                return -1;
            }

            ImagingSystemStatus outStatus = new ImagingSystemStatus();
            RejectionCode result = _remoteImageEngine.GetInstrumentStatus(ref outStatus);
            if (result != RejectionCode.Success)
            {
                return -1;
            }

            // The status is written into the client's command object, which is then sent back as
            // the command of the response.
            status.Status = outStatus;
            if (EventCommandResponse != null)
            {
                var response = new ImagingCommandResponse(new ImagingCommandDataParams());
                response.Command = status;
                EventCommandResponse.BeginInvoke(new CommandResponseArgs(response), null, null);
            }

            return 0;
        }

        /// <summary>
        /// Gets the instrument information.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>System.Int32.</returns>
        int GetinstrumentInfo(GetSystemInfo info)
        {
            if (info == null)
            {
                return -1;
            }
            // get current object name
            ImagingSystemInfo outInfo = new ImagingSystemInfo();
            // Same flow as GetInstrumentState: the engine fills a fresh info object, the command
            // is updated and raised on EventCommandResponse.
            RejectionCode result = _remoteImageEngine.GetInstrumentInfo(ref outInfo);
            if (result != RejectionCode.Success)
            {
                return -1;
            }

            info.Info = outInfo;
            if (EventCommandResponse != null)
            {
                var response = new ImagingCommandResponse(new ImagingCommandDataParams());
                response.Command = info;
                EventCommandResponse.BeginInvoke(new CommandResponseArgs(response), null, null);
            }

            // 0 means success even when no response subscriber exists and the data went nowhere.
            return 0;
        }

        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="error">The error.</param>
        public void SetError(ErrorInfo error)
        {
            // Wraps the server's error message as the single argument of the communication error
            // description.
            var comp = new ComponentError(AssemblyErrorCodes.CommunicationErrorDesc, new object[1] { error.ErrorMsg }, null);
            if (DeviceErrorEvent != null)
            {
                var args = new CommunicationErrorEventArgs(comp);
                // Device error listeners are called asynchronously with this instance as sender.
                DeviceErrorEvent.BeginInvoke(this, args, null, null);
            }
            // also send in back to remoteImageEngine
            if (_remoteImageEngine != null)
            {
                // The engine receives the same component error object that was raised to
                // listeners.
                _remoteImageEngine.Error(comp);
            }
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int Disconnect()
        {
            // Only the static server is stopped; engine subscriptions stay in place, unlike
            // Shutdown, and the method always returns 0.
            if (s_server != null)
            {
                s_server.Shutdown();
            }
            return 0;
        }
        #endregion
    }
}
