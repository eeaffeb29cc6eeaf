namespace SoftMaxPro.ParadigmPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;

    using Nordanix.Controls;
    using Nordanix.Controls.IInteractionServices;
    using Nordanix.Controls.InteractionServices;
    using Apex;
    using Apex.Device;
    using Apex.Device.Cartridges;
    using Apex.Device.Filters;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using Apex.Remoting;

    using GALRARIX.DeviceInterface;
    using GALRARIX.ExceptionLogging;

    using SoftMaxPro.Logger;
    using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
    using SoftMaxPro.ParadigmPlugIn.Properties;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn.SettingsUI;
    using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
    using SoftMaxPro.ParadigmPlugIn.UserInterface;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.ReaderFramework;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers;
    using SoftMaxPro.Readers.SettingsModel;

    using DrawerStatus = SoftMaxPro.ReaderInterface.DrawerStatus;
    using DataReadyEventArgs = SoftMaxPro.ReaderInterface.DataReadyEventArgs;
    using TemperatureChangedEventArgs = SoftMaxPro.ReaderInterface.TemperatureChangedEventArgs;
    using StartReadEventArgs = SoftMaxPro.ReaderInterface.StartReadEventArgs;
    using StatusChangedEventArgs = SoftMaxPro.ReaderInterface.StatusChangedEventArgs;
    using TemperatureControlChangedEventArgs = SoftMaxPro.ReaderInterface.TemperatureControlChangedEventArgs;
    using ReaderMessageEventArgs = SoftMaxPro.ReaderInterface.ReaderMessageEventArgs;
    using ReaderModelChangedEventArgs = SoftMaxPro.ReaderInterface.ReaderModelChangedEventArgs;
    using CalibrationCompleteEventArgs = SoftMaxPro.ReaderInterface.CalibrationCompleteEventArgs;
    using DiagnosticsModeEventArgs = SoftMaxPro.ReaderInterface.DiagnosticsModeEventArgs;

    /// <summary>
    /// This class is the concrete implementation of the IParadigmReaderModel interface.
    /// </summary>
    public class ParadigmReaderModel : IDataReady, IParadigmReaderModel, SoftMaxPro.MultiModeReadersInterfaces.IReaderDevice, SoftMaxPro.MultiModeReadersInterfaces.IRead, SoftMaxPro.MultiModeReadersInterfaces.IReadSettings, SoftMaxPro.MultiModeReadersInterfaces.IReaderModelGeneral
    {
        #region private properties
        /// <summary>
        /// The value used to turn off the temperature
        /// </summary>
        private const int TemperatureValueForOff = 0;

        /// <summary>
        /// The interaction service used to notify the user
        /// </summary>
        protected IInteractionService mInteractionService;

        /// <summary>
        /// The keyboard shortcut which shows the hidden settings command
        /// </summary>
        protected const string constChatWindowShortcut = "CtrlAltShiftSpace";

        /// <summary>
        /// The upper drawer status
        /// </summary>
        private DrawerStatus mUpperDrawerStatus = DrawerStatus.Closed;

        /// <summary>
        /// The lower drawer status
        /// </summary>
        private DrawerStatus mLowerDrawerStatus = DrawerStatus.Closed;

        /// <summary>
        /// The reader status
        /// </summary>
        private ReaderStatus mStatus = ReaderStatus.Initializing;

        /// <summary>
        /// The last known temperature
        /// </summary>
        private string mTemperatureString = "25";
        #endregion

        #region protected properties

        #region from pre-Gemini

        /// <summary>
        /// Gets or sets a value indicating whether IsSimulated.
        /// </summary>
        protected bool mIsSimulated = false;

        /// <summary>
        /// The instrument name
        /// </summary>
        protected string mInstrumentName = GetModelName();

        /// <summary>
        /// The Paradigm Communication port
        /// </summary>
        protected string mCommunicationPort = string.Empty;

        /// <summary>
        /// The Paradigm instrument interface
        /// </summary>
        protected IParadigmReader mParadigm = null;

        /// <summary>
        /// The current read.
        /// </summary>
        protected IParadigmRead mCurrentRead = null;

        /// <summary>
        /// The temperature timer.
        /// </summary>
        protected System.Timers.Timer _tempTime = new System.Timers.Timer();

        /// <summary>
        /// Gimli settings view factory
        /// </summary>
        protected ISettingsViewFactory mSettingsViewFactory = SettingsUI.ParadigmSettingsViewFactory.Generate();

        /// <summary>
        /// Foreground activity which needs that the reader is functional
        /// </summary>
        protected UIElement ForegroundActivityWithReader = null;

        /// <summary>
        /// Information if read has stopped by user or by connection lost
        /// </summary>
        private bool mStopClicked = false;

        /// <summary>
        /// Internal commands list
        /// </summary>
        protected InternalReaderCommandsList mInternalReaderCommandsList = new InternalReaderCommandsList();

        /// <summary>
        /// The lock object for the Instrument Info dialog so one can only raise one at a time.
        /// </summary>
        private readonly object mInfoUILock = new object();

        /// <summary>
        /// The current Paradigm Reader Settings
        /// </summary>
        protected IParadigmSettings mCurrentReaderSettings;

        /// <summary>
        /// Whether the client can edit the settings when there is a missing cartridge.
        /// </summary>
        protected bool mAllowEditOnMissingCartridge = false;

        #endregion        

        #region direct from Gimli

        /// <summary>
        /// Whether the reader autmated or not
        /// </summary>
        protected bool mAutomated = false;

        /// <summary>
        /// Indicates that key edit events are subscribed
        /// </summary>
        private bool mKeyboardEventsSubscribed = false;

        #endregion
                              
        #endregion

        #region internal static methods

        /// <summary>
        /// Generates the reader model.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The instance of the interafce</returns>
        /// <exception cref="System.ArgumentNullException">If the reader is null</exception>
        internal static IParadigmReaderModel GenerateReaderModel(IParadigmReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException();
            }

            return new ParadigmReaderModel(reader);
        }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ParadigmReaderModel"/> class.
        /// </summary>
        public ParadigmReaderModel()
        {
            mParadigm = ParadigmReader.CreateReader(mAutomated, ParadigmDetectorFactory.GenerateDefaultInstrumentDetector());
            mAllowEditOnMissingCartridge = false;
            _tempTime.Elapsed += TempTimeTick;
            _tempTime.Disposed += TempTimeDisposed;
            _tempTime.Interval = 60000;
        }

        protected ParadigmReaderModel(IParadigmReader reader)
        {
            mParadigm = reader;
            CreateInternalCommandsList();
            // The ticker is subscribed before any start; it first runs from Initialize, which
            // calls TempTimeTick directly, and that call restarts the timer only when the reader
            // is idle, not automated and not simulated.
            _tempTime.Elapsed += TempTimeTick;
            _tempTime.Disposed += TempTimeDisposed;
            // The interval is 60000 ms, so an idle reader reports its temperature once a minute.
            _tempTime.Interval = 60000;
        }

        #endregion

        #region private methods

        /// <summary>
        ///  Force temperature timer to stop
        /// </summary>
        /// <param name="sender">Event args</param>
        /// <param name="e">Event sender</param>
        private void TempTimeDisposed(object sender, EventArgs e)
        {
            _tempTime.Stop();
        }

        /// <summary>
        /// Timer elapse event handler to fire temperature changed when in read mode.
        /// Send up the current temperature every Time period in an event that
        /// either GEN or QC can subscribe to.
        /// </summary>
        /// <param name="sender">Event args</param>
        /// <param name="e">Event sender</param>
        private void TempTimeTick(object sender, ElapsedEventArgs e)
        {
            // We don't want to raise the event while there's another UI window with the Reader so calc can't read/write data at the same time:
            if (ForegroundActivityWithReaderIsPossible)
            {
                // While a window that uses the reader is visible, the tick returns without
                // stopping the timer, so the check runs again on the next interval and the
                // temperature is not read at the same time as the dialog.
                return;
            }

            // The timer is stopped before the temperature is read, so a slow instrument query
            // cannot overlap with the next tick. It is restarted in the finally block only when
            // the reader is idle; in any other state the timer stays stopped until a read-status
            // change or drawer action restarts it.
            _tempTime.Stop();
            if (!IsAutomated && !IsSimulated && Status == ReaderStatus.Idle)
            {                
                try
                {
                    // Information about the temperature should be available in IsIdle and SettingReadParameters state.
                    // Updating temperature display in other states doesn't make a sense, reader isn't able to process these actions in other states.
                    TemperatureChangedEventArgs eventArgs = new TemperatureChangedEventArgs(Temperature);
                    // Reading Temperature also calls its setter, which already raises
                    // TemperatureChanged, so each tick raises the event twice with the same value.
                    OnTemperatureChanged(eventArgs);
                }
                catch (Exception ex)
                {
                    // Failures are only traced; the finally block still restarts the timer, so one
                    // failed query does not end the periodic updates.
                    Trace.WriteLine("Temperature Timer: " + ex.Message);
                }
                finally
                {
                    _tempTime.Start();
                }
            }
        }

        /// <summary>
        /// A destructor for the Paradigm reader model instance
        /// </summary>
        ~ParadigmReaderModel()
        {
            // The finalizer runs on the finalizer thread, so stopping the timer here only keeps it
            // from ticking into an object that is being collected.
            _tempTime.Stop();

            Nordanix.Utilities.AppSetting.Save();
        }

        #endregion

        #region IParadigmReaderModel Members

        #region pre-Gemini

        /// <summary>
        /// Gets a value indicating whether IsSimulated.
        /// </summary>
        public bool IsSimulated
        {
            get
            {
                return mIsSimulated;
            }

            set
            {
                mIsSimulated = value;

                // retrigger the status with the new simulated state so the image is refreshed.
                Status = !mIsSimulated ? ((!string.IsNullOrEmpty(CommPort) && CommPort != ReaderStatus.Offline.ToString()) ? Status : ReaderStatus.Offline) : ReaderStatus.Idle;
            }
        }

        /// <summary>
        /// Get all the cartridges that are currently configured to be used in the instrument. (An instrument at initialization can be configured
        /// to ignore some of the cartridges that the instrument recognizes.)
        /// </summary>
        /// <returns>A list of cartridges</returns>
        public Cartridge[] GetVisibleCartridgePool()
        {
            return Paradigm.GetVisibleCartridgePool();
        }

        /// <summary>
        /// Identifies whether or not the instrument connected includes the PMT2 multiplier.
        /// </summary>
        /// <returns> Returns true if the multiplier is installed and false otherwise.</returns>
        public bool IsPMT2Installed()
        {
            return Paradigm.IsPMT2Installed();
        }

        /// <summary>
        /// Determines if a cartridge can read from Bottom.
        /// </summary>
        /// <param name="selectedCartridge">The selected cartridge.</param>
        /// <param name="readMode">The read mode.</param>
        /// <param name="readType">The read type.</param>
        /// <returns>
        /// Returns true if the selectedCartridge can read from the bottom, in all other cases returns false.
        /// </returns>
        public bool CanReadFromBottom(string selectedCartridge, ReadMode readMode, ReadType readType)
        {
            return Paradigm.CanReadFromBottom(selectedCartridge, readMode, readType);
        }

        /// <summary>
        /// Gets the read types list from selected cartridge.
        /// </summary>
        /// <param name="cartridge">The cartridge.</param>
        /// <returns>
        /// Returns a list of method names based on the selected cartridge
        /// </returns>
        public MethodProvider[] GetMethodsFromSelectedCartridge(string cartridge)
        {
            return Paradigm.GetMethodsFromSelectedCartridge(cartridge);
        }

        /// <summary>
        /// Gets the detect method.
        /// </summary>
        /// <param name="cartridge">The cartridge.</param>
        /// <param name="measTech">The meas tech.</param>
        /// <returns>An IDetectMethod based on the cartridge and method</returns>
        public IDetectMethod GetDetectMethod(string cartridge, MeasureTech measTech)
        {
            return Paradigm.GetDetectMethod(cartridge, measTech);
        }

        /// <summary>
        /// Determine whether the cartridge chosen is on the top drawer (not detection drawer or on the bottom)
        /// </summary>
        /// <param name="cartridge">The cartrige that was chosen from the cartridge pool</param>
        /// <returns>True if it is in the top drawer or False if not in the top drawer</returns>
        public bool IsTopDrawerCartridgeInstalled(Cartridge cartridge)
        {
            return Paradigm.IsTopDrawerCartridgeInstalled(cartridge);
        }

        /// <summary>
        /// Gets a value indicating whether is online.
        /// </summary>
        /// <returns>Indication if the instrument is online</returns>
        bool IParadigmReaderModel.IsOnline()
        {
            return IsOnline;
        }

        /// <summary>
        /// Status
        /// </summary>
        /// <returns>The status of the reader.</returns>
        ReaderStatus IParadigmReaderModel.Status()
        {
            return Status;
        }

        /// <summary>
        /// Gets Firmware Version.
        /// </summary>
        /// <returns>The p I c firmware.</returns>
        public string GetFirmwareVersion()
        {
            return FirmwareVersion;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <returns>The display name.</returns>
        string IParadigmReaderModel.GetDisplayName()
        {
            return GetDisplayName();
        }

        #endregion

        #region IReaderDevice implementation

        /// <summary>
        /// Determines whether the reader is connected
        /// </summary>
        /// <param name="connectedDevices">The connected devices</param>
        /// <returns>True if the reader is connected</returns>
        public virtual bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            var list = new List<ConnectedDevice>();
            List<string> ports;
            // The ports list is read only when the call reports a connection; when it reports
            // none, the list is not touched and an empty array is returned.
            bool connected = Paradigm.IsConnected(out ports);
            if (connected)
            {
                // One entry is added per port found, and every entry carries the same model name.
                for (int i = 0; i < ports.Count; ++i)
                {
                    list.Add(new ConnectedDeviceInfo()
                    {
                        mCommunication = ports[i],
                        mReaderModel = GetName()
                    });
                }
            }

            connectedDevices = list.ToArray();

            return connected;
        }

        /// <summary>
        /// Uninitializes the reader.
        /// </summary>
        /// <returns>The communication name</returns>
        public virtual string Uninitialize()
        {
            _tempTime.Stop();
            // Sending the F8 keystroke triggers the shake command's key-up path, so shaking stops
            // through the same route the keyboard uses.
            if (Paradigm != null && Paradigm.IsShaking())
            {
                System.Windows.Forms.SendKeys.SendWait("{F8}");
            }

            //// before uninitializing reader, check out if current reader is in diagnostics mode and send notification about swichting off the diagnostics mode
            if (Paradigm is ParadigmReader && ((ParadigmReader)Paradigm).DiagnosticsModeEnabled)
            {
                Paradigm.DiagnosticsModeEnabled = false;
                this.OnDiagnosticsModeChanges(new DiagnosticsModeEventArgs(Paradigm.DiagnosticsModeEnabled));
            }

            // The offline handler is removed before Uninitialize, so the disconnect this call
            // causes does not also run the went-offline path.
            Paradigm.ReaderWentOffline -= ParadigmOnReaderWentOffline;
            Paradigm.Uninitialize();
            // Status is set to Offline last. Its setter disables every internal command through
            // OnStatusChanged.
            UnsubscribeKeyboardEvents();
            Status = ReaderStatus.Offline;
            return mCommunicationPort;
        }

        /// <summary>
        /// Get Temperature.
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        internal CommandResponse GetTemperature(object parameters)
        {
            return this.ExecuteCommand(DeviceCommand.Temperature, parameters);
        }

        /// <summary>
        /// Get target temperature
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        internal CommandResponse GetTargetTemperature(object parameters)
        {
            CommandResponse commandResponse = new CommandResponse();
            // The value is formatted with the invariant culture, which GetTargetTemperature also
            // uses to parse it.
            commandResponse.Response = Paradigm.TempControlSetTemperature.ToString("0.0", CultureInfo.InvariantCulture);
            return commandResponse;
        }

        /// <summary>
        /// Initializes the connection to the specified port but does not read information from the device.
        /// </summary>
        /// <param name="communicationName">Name of communication port to initialize. </param>
        /// <returns> The status of the initialization. </returns>
        public bool Initialize(string communicationName)
        {
            try
            {
                // Calls that come from an assembly whose name contains "viewcontroller" do not
                // connect at all. They only clear the stored port name when the instrument is not
                // connected, and they always report success.
                if (Assembly.GetCallingAssembly().GetName().Name.ToLower().Contains("viewcontroller"))
                {
                    //// This is needed: without it there are connection problems.
                    if (!Paradigm.IsConnected())
                    {
                        ReaderManager.Instance.CurrentComPortName = string.Empty;
                    }

                    return true;
                }

                // Setting Offline first raises a status change, so the UI shows the reader as
                // disconnected while Initialize runs. The second assignment then takes whatever
                // status the instrument returns.
                Status = ReaderStatus.Offline;
                Status = Paradigm.Initialize(communicationName, GetReaderVersion());
                CheckGxPLock();
                // Any exception from the calls above leaves the offline handler unsubscribed and
                // the port unrecorded, and the method returns false.
                Paradigm.ReaderWentOffline += ParadigmOnReaderWentOffline;
                // The command list is built here only if the constructor or an earlier Initialize
                // has not already added the commands to the same list.
                if (mInternalReaderCommandsList.GetCommandsList().Count == 0)
                {
                    CreateInternalCommandsList();
                }
                mCommunicationPort = communicationName;
                // A direct call with null arguments runs one temperature update at once and starts
                // the periodic timer when the reader is idle.
                this.TempTimeTick(null, null);                
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error on Connect: " + ex.Message);
                ExceptionLogger.LogException(ex);
            }

            return false;
        }

        /// <summary>
        /// Hook for checking the GxP lock after initialization. Does nothing by default.
        /// </summary>
        protected virtual void CheckGxPLock()
        {
        }

        /// <summary>
        /// Sets the reader offline when the instrument reports going offline.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="eventArgs">Event args</param>
        private void ParadigmOnReaderWentOffline(object sender, EventArgs eventArgs)
        {
            // The offline notice is acted on only while the reader is Idle or NotReady. During a
            // read, the disconnect is handled instead through the read-status messages.
            if (Status == ReaderStatus.Idle || Status == ReaderStatus.NotReady)
            {
                // This event is raised with the old status as the new value. The Status assignment
                // below raises a second event with the proper transition, so subscribers see two
                // events.
                OnStatusChanged(new StatusChangedEventArgs(ReaderStatus.Offline, Status));
                Status = ReaderStatus.Offline;
                // The port name is set to the literal "Offline", which the IsSimulated setter
                // treats the same as having no port.
                ReaderManager.Instance.CurrentComPortName = "Offline";
            }
        }

        /// <summary>
        /// Generate proper reader version for the device.
        /// </summary>
        /// <returns>Sample reader version</returns>
        protected virtual int GetReaderVersion()
        {
            return 0;
        }

        /// <summary>
        /// Initializes the connection to the specified port but does not read information from the device.
        /// </summary>
        /// <param name="communication">Communication port to initialize with</param>
        /// <returns>The status of the initialization.</returns>
        public bool Initialize(Communication communication)
        {
            return this.Initialize(communication.Name);
        }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <returns>the model name</returns>
        public static string GetModelName()
        {
            return Resources.ParadigmReaderModel_SpectraMax_Paradigm;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <returns>The model name</returns>
        public static string GetDisplayName()
        {
            return GetModelName();
        }

        /// <summary>
        /// Gets whether the reader autmated or not
        /// </summary>
        public bool IsAutomated
        {
            get
            {
                return this.mAutomated;
            }
        }

        /// <summary>
        /// Gets the reader as reflection assembly.
        /// </summary>
        public virtual System.Reflection.Assembly ReaderAssembly
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly();
            }
        }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <returns> The name of the reader associated with the instance of the product interface. </returns>
        public virtual string GetName()
        {
            return GetModelName();
        }

        /// <summary>
        /// Gets family name.
        /// </summary>
        /// <returns>Family name.</returns>
        public virtual string GetFamilyName()
        {
            return Resources.ParadigmReaderModel_Paradigm;
        }

        /// <summary>
        /// Gets the UI display name for a specific reader.
        /// </summary>
        /// <returns>The final format to display in the UI.
        /// This should be a combination of the reader name and the connection port.</returns>
        public virtual string DisplayName()
        {
            return GetModelName();
        }

        /// <summary>
        /// Returns the settings factories that the plug-in hosts.
        /// </summary>
        /// <returns>An enumerable list of settings factories where
        /// actual settings support can be queried.</returns>
        public virtual IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            var factories = new List<IReaderSettingsFactory>();

            factories.Add(new BasicReaderSettingsFactory<ParadigmSettings>());

            return factories;
        }

        /// <summary>
        /// Execute the specified command.
        /// </summary>
        /// <param name="command">Command to perform.</param>
        /// <param name="parameters">Parameters for the command.</param>
        /// <returns>Response from the reader, generally true means the command succeeded and false that it failed.</returns>
        public virtual CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            // lastStatus is captured before any branch changes the status. CloseDrawer restores
            // it, and OpenOrCloseDrawer passes it on to the background worker.
            ReaderStatus lastStatus = Status;
            CommandResponse response = new CommandResponse();
            response.Result = CommandResult.Success;

            switch (command)
            {
                case DeviceCommand.StartRead:
                    // The temperature timer is stopped for the whole read.
                    // mCurrentRead_ReadStatusChanged restarts it once the status returns to Idle.
                    _tempTime.Stop();
                    Trace.WriteLine("StartRead clicked. TempTimer stopped!");

                    return response = this.StartRead(parameters as IReadArgsBase);

                case DeviceCommand.StopRead:
                    this.StopRead();

                    break;

                case DeviceCommand.Initialize:
                    // Re-initializing against the Offline resource name drops the connection. It
                    // is skipped when the reader is already offline or simulated.
                    if (this.Status != ReaderStatus.Offline && !this.IsSimulated)
                    {
                        this.Status = ReaderStatus.Offline;
                        this.Paradigm.Initialize(Resources.Offline, GetReaderVersion());
                    }

                    break;

                case DeviceCommand.OpenDrawer:
                    if (this.Status == ReaderStatus.Offline)
                    {
                        return response;
                    }

                    try
                    {
                        this.Status = ReaderStatus.Busy;

                        // This can be called with after import firmware completes. 
                        string[] para = parameters is string ? ((string)parameters).Split(new[] { ' ' }) : new string[0];

                        if (para.Length > 3)
                        {
                            // A field that is not a valid number or boolean throws here. The catch
                            // below reports it, and the status still goes back to Idle.
                            this.Paradigm.OpenDrawer(int.Parse(para[1]), int.Parse(para[2]), bool.Parse(para[3]));
                        }
                        else
                        {
                            this.Paradigm.OpenDrawer();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!this.IsAutomated)
                        {
                            MessageBox.Show(ex.Message);
                        }

                        SmpLogger.Trace(TraceEventId.GimliReaderModel, "Open Drawer: ", ex.Message);
                    }
                    finally
                    {
                        // The finally block always leaves the reader Idle, whatever the status was
                        // before. That differs from CloseDrawer, which restores the previous
                        // status.
                        this.Status = ReaderStatus.Idle;
                    }

                    break;

                case DeviceCommand.CloseDrawer:
                    try
                    {
                        this.Status = ReaderStatus.Busy;

                        // Maybe not the way to handle this, but avoid the exception on the API
                        // when the drawer is already closed.
                        if (this.DrawerStatus != DrawerStatus.Closed)
                        {
                            this.Paradigm.CloseDrawer();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!this.IsAutomated)
                        {
                            MessageBox.Show(ex.Message);
                        }

                        SmpLogger.Trace(TraceEventId.GimliReaderModel, "Close Drawer: ", ex.Message);
                    }

                    this.Status = lastStatus;
                    break;

                case DeviceCommand.OpenOrCloseDrawer:

                    // If in injector mode, cannot move plates.
                    if (this.Paradigm.IsInInjectmode(!this.IsAutomated, this.IsAutomated))
                    {
                        return response;
                    }

                    // Attempt to open/close the door with the instrument doing all the work in a thread.
                    (new OpenCloseDrawer(this.OpenCloseDrawerAsync)).BeginInvoke(lastStatus, null, null);
                    break;

                case DeviceCommand.InstrumentConfigUI:
                    response.Response = this.mInternalReaderCommandsList;
                    break;

                case DeviceCommand.Temperature:
                    response.Response = this.Temperature;
                    break;

                case DeviceCommand.SetTemperature:
                    // If in injector mode, cannot move plates.
                    if (this.Paradigm.IsInInjectmode(true, this.IsAutomated))
                    {
                        response.Result = CommandResult.Failed;
                    }

                    else
                    {
                        // The temperature text is split on both "," and "." so both decimal
                        // separators are accepted. The digits after the separator are scaled by
                        // their count; for example, "37.5" gives 37.5 and "37.25" gives 37.25.
                        var lparameters = parameters.ToString().Split(new[] { ",", "." }, StringSplitOptions.None);
                        float ltemperature = float.Parse(lparameters[0]);
                        if (lparameters.Length > 1)
                        {
                            ltemperature += (float.Parse(lparameters[1]) / (float)Math.Pow(10, lparameters[1].Length));
                        }

                        // After setting the target, the response carries the current temperature,
                        // not the target.
                        this.Paradigm.TempControlSetTemperature = ltemperature;
                        response.Response = this.Temperature;
                    }

                    break;

                case DeviceCommand.TopRowCalibration:
                    response.Response = false;
                    return response;

                case DeviceCommand.SetOrGetIsAutomated:
                    // A parameter that is not a bool throws an InvalidCastException here. This
                    // branch has no catch, so the exception reaches the caller.
                    this.mAutomated = (bool)parameters;
                    this.Paradigm.IsAutomated = (bool)parameters;
                    // The ejection position is set to the opposite of the automated flag, so an
                    // automated reader does not eject the plate.
                    this.Paradigm.SetEjectionPosition(!this.Paradigm.IsAutomated);
                    break;

                case DeviceCommand.StartShake:
                    this.Paradigm.SilentShake();
                    break;
                    
                case DeviceCommand.StopShake:
                    this.Paradigm.StopShaking();
                    break;
            }

            return response;
        }

        /// <summary>
        /// Open or close the drawer, and ignore any exceptions thrown.
        /// This is a async method, so the calling thread will not block on this.
        /// </summary>
        /// <param name="oldStatus">
        /// The old Status.
        /// </param>
        private void OpenCloseDrawerAsync(ReaderStatus oldStatus)
        {
            bool isOpening = true;

            try
            {
                // This method runs on a thread-pool thread. The Status setter raises StatusChanged
                // on that thread, and MessageBox.Show below also runs off the UI thread.
                this.Status = ReaderStatus.Busy;

                // close if open, open if closed.
                if (this.WaitForInactiveConnectionThenGetDrawerStatus() == DrawerStatus.Open)
                {
                    isOpening = false;
                    this.Paradigm.CloseDrawer();
                }

                else
                {
                    this.Paradigm.OpenDrawer();
                }
            }
            catch (Exception ex)
            {
                if (!this.IsAutomated)
                {
                    MessageBox.Show(ex.Message);
                }

                SmpLogger.Trace(TraceEventId.GimliReaderModel, string.Format(CultureInfo.CurrentCulture, "[Open/Close] {0} Drawer.", isOpening ? "Open" : "Close"), ex.Message);
            }

            // The previous status is restored even when the move fails, so a failed drawer move
            // does not leave the reader Busy.
            this.Status = oldStatus;

            // Restart the temp timer after we open the drawer.
            this._tempTime.Start();
        }

        /// <summary>
        /// Wait for the plate carrier to be in the correct position (it messes with the
        /// serial connection), then get the drawer status
        /// </summary>
        /// <returns>
        /// whether the drawer is open or closed.
        /// </returns>
        private DrawerStatus WaitForInactiveConnectionThenGetDrawerStatus()
        {
            // The two arguments are handed to the instrument call as given. The drawer state
            // itself is read afterwards from the carrier position.
            this.Paradigm.WaitForInactiveConnectionThenGetDrawerStatus(25, 1000);

            return this.DrawerStatus;
        }

        /// <summary>
        /// Creates the new reader command.
        /// </summary>
        /// <param name="name">The reader command name.</param>
        /// <param name="caption">The reader view caption.</param>
        /// <param name="size">The reader view size.</param>
        /// <param name="commandClick">The reader command click.</param>
        /// <param name="commandDown">The reader command press.</param>
        /// <param name="commandUp">The reader command release.</param>
        /// <param name="position">The reader command position.</param>
        /// <param name="width">The reader command width.</param>
        /// <param name="smallImageUri">The reader command high-resolution image URI.</param>
        /// <param name="largeImageUri">The reader command low-resolution image URI.</param>
        /// <returns>An instance of IInternalReaderCommandBase.</returns>
        private static InternalReaderCommand CreateNewReaderCommand(string name, string caption, ButtonSize size, object commandClick, object commandDown, object commandUp, int position, double width, string smallImageUri, string largeImageUri)
        {
            InternalReaderCommand command = new InternalReaderCommand(name, caption);
            // The two image URIs are assigned crosswise: smallImageUri goes to LargeImage and
            // largeImageUri to SmallImage. Every caller in this class passes the same URI for
            // both.
            command.LargeImage = smallImageUri;
            command.SmallImage = largeImageUri;
            command.ButtonSize = size;
            command.CommandExecute = commandClick;
            command.CommandStop = commandUp;
            command.CommandStart = commandDown;
            command.CommandPosition = position;
            command.Width = width;
            return command;
        }

        /// <summary>
        /// Temperature control.
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        protected CommandResponse TemperatureControl(object parameters)
        {
            try
            {                
                // If in injector mode, cannot move plates.
                if (this.Paradigm.IsInInjectmode(true, false))
                {
                    CommandResponse argsFunc = new CommandResponse();
                    argsFunc.Result = CommandResult.Failed;
                    return argsFunc;
                }

                var viewModel = new TemperatureControlViewModel(this);
                var view = new TemperatureControlDialog(viewModel);
                // While this dialog is visible, the temperature timer skips its updates, so the
                // dialog and the timer do not query the reader at the same time.
                this.ForegroundActivityWithReader = view;
                view.Owner = Application.Current.MainWindow;
                view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the dialog closes. The finally block then clears the
                // foreground marker, and that also happens when the dialog throws.
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error: " + ex.Message);
            }
            finally
            {
                this.ForegroundActivityWithReader = null;
            }

            // Exceptions from the dialog are only traced, so the command reports success even when
            // the dialog failed.
            return new CommandResponse() { Result = CommandResult.Success };
        }

        /// <summary>
        /// Instrument info.
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        protected CommandResponse InstrumentInfo(object parameters)
        {
            // The lock lets only one thread at a time open the information dialog. A thread that
            // re-enters on the same thread, for example through a message pump inside ShowDialog,
            // is not blocked, because the monitor is reentrant.
            lock (this.mInfoUILock)
            {
                // The showMessage argument is not used by IsInInjectorMode; it always asks for a
                // message.
                if (this.IsInInjectorMode(true))
                {
                    return new CommandResponse() { Result = CommandResult.Failed };
                }

                try
                {
                    // Prevent the going to read while in the dialog.
                    Status = ReaderStatus.NotReady;
                    if (!IsSimulated)
                    {
                        Paradigm.Refresh();

                        // Trigger UI update for TransportLocked + InjectorStatus using Refresh must be called after initialization
                        Status = ReaderStatus.Idle;
                        Paradigm.AddCustomCartridges(this.IsSimulated);
                    }

                    ParadigmInfoViewModel viewModel = new ParadigmInfoViewModel(this);
                    InstrumentInfoUI view = new InstrumentInfoUI(viewModel);
                    view.Owner = Application.Current.MainWindow;
                    view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    view.Title = Resources.ParadigmReaderModel_InstrumentInformation;
                    view.ShowDialog();
                    // The instrument is refreshed again after the dialog closes, because the
                    // dialog may have changed the configuration or the cartridges.
                    if (!IsSimulated)
                    {
                        Paradigm.Refresh();
                        Paradigm.AddCustomCartridges(IsSimulated);
                    }

                    Status = ReaderStatus.Idle; // Execution of a command set the status to idle, so its a good place to set it back
                }
                catch (Exception ex)
                {
                    ExceptionLogger.LogException(ex);

                    IInteractionService interactionService = InteractionService.Generate();
                    DeviceException deviceException = ex as DeviceException;
                    // Only a device exception whose extra information contains "- Reader not
                    // connected" is treated as a lost connection. Every other failure is shown as
                    // a busy device, and the reader is returned to Idle.
                    if (deviceException != null && deviceException.ExtInfo.Contains("- Reader not connected"))
                    {
                        Paradigm?.SilentDisconnect();
                        Status = ReaderStatus.Offline;
                        interactionService.NotifyUser(Resources.ReaderDisconnected, Resources.Error);
                        SmpLogger.Error($"GimliReader exception on InstrumentInfo: Disconnect and Offline");
                    }
                    else
                    {
                        // Set status back on success
                        Status = ReaderStatus.Idle;
                        interactionService.NotifyUser(Resources.DeviceBusy_SlideOrPlateLoading, "Device is busy");
                    }
                }
            }

            return new CommandResponse() { Result = CommandResult.Success };
        }

        /// <summary>
        /// Switches diagnostics mode
        /// </summary>
        /// <param name="parameters">Other parameters</param>
        /// <returns>Result for the command</returns>
        public CommandResponse DiagnosticsModeSwitch(object parameters)
        {
            try
            {
                // Each call flips the mode; the command takes no target state.
                this.Paradigm.DiagnosticsModeEnabled = !this.Paradigm.DiagnosticsModeEnabled;
                SmpLogger.Trace(TraceEventId.ReaderModel_DiagnosticsMode, $"Diagnostics Mode {(this.Paradigm.DiagnosticsModeEnabled ? "enabled" : "disabled")}", null);
                // The change is announced asynchronously through BeginInvoke, before the user is
                // told with a dialog.
                this.OnDiagnosticsModeChanges(new DiagnosticsModeEventArgs(Paradigm.DiagnosticsModeEnabled));

                // A new interaction service is registered with DependencyManager each time, and
                // this instance then reads it back.
                DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
                this.mInteractionService = DependencyManager.GetDependency<IInteractionService>();

                if (!this.IsSimulated)
                {
                    this.mInteractionService.NotifyUser(ReadersCommon.Properties.Resources.DiagnosticsModeDialogText
                        + (this.Paradigm.DiagnosticsModeEnabled
                        ? ReadersCommon.Properties.Resources.DiagnosticsModeDialogModeOn + "\n\n" + ReadersCommon.Properties.Resources.DiagnosticsModeDialogDescriptionModeOn
                        : ReadersCommon.Properties.Resources.DiagnosticsModeDialogModeOff + "\n\n" + ReadersCommon.Properties.Resources.DiagnosticsModeDialogDescriptionModeOff),
                        ReadersCommon.Properties.Resources.DiagnosticsModeDialogTitle);
                }
                else
                {
                    this.mInteractionService.NotifyUser(ReadersCommon.Properties.Resources.DiagnosticsModeSimulatedDialogText
                        + (this.Paradigm.DiagnosticsModeEnabled
                        ? ReadersCommon.Properties.Resources.DiagnosticsModeDialogModeOn + "\n\n" + ReadersCommon.Properties.Resources.DiagnosticsModeSimulatedDialogMessage
                        : ReadersCommon.Properties.Resources.DiagnosticsModeDialogModeOff + "\n\n" + ReadersCommon.Properties.Resources.DiagnosticsModeSimulatedDialogMessage),
                        ReadersCommon.Properties.Resources.DiagnosticsModeDialogTitle);
                }

                // The response carries the new mode as a bool and keeps its default result value.
                return new CommandResponse() { Response = this.Paradigm.DiagnosticsModeEnabled };
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                SmpLogger.Error(ex.Message);

                DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
                IInteractionService interactionService = InteractionService.Generate();

                interactionService.NotifyUser(ReadersCommon.Properties.Resources.ErrorSwitchingDiagnosticsMode, Resources.Error);
                return new CommandResponse() { Result = CommandResult.Failed };
            }
        }

        /// <summary>
        /// Open or Close the door
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        public CommandResponse OpenOrCloseDrawer(object parameters)
        {
            return this.ExecuteCommand(DeviceCommand.OpenOrCloseDrawer, null);
        }

        /// <summary>
        /// Open or Close the lower drawer
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        public CommandResponse OpenOrCloseLowerDrawer(object parameters)
        {
            // The lower drawer state is tracked only in this class, not read from the instrument.
            // Both branches send the same toggle, so if the real drawer was moved some other way,
            // this field and the hardware disagree.
            if (mLowerDrawerStatus == DrawerStatus.Closed)
            {
                OpenCloseLowerDrawer();
                LowerDrawerStatus = DrawerStatus.Open;
            }
            else
            {
                OpenCloseLowerDrawer();
                LowerDrawerStatus = DrawerStatus.Closed;
            }

            CommandResponse response = new CommandResponse()
            {
                Response = mLowerDrawerStatus
            };

            return response;
        }

        /// <summary>
        /// Gets the internal Commands list
        /// </summary>
        /// <returns>The Reader Command list</returns>
        public IInternalReaderCommandsList GetCommandsList()
        {
            // The keyboard handlers are attached on the first request for the list. This is the
            // only place they are attached, and it happens once the main window exists.
            SubscribeKeyboardEvents();
            return this.mInternalReaderCommandsList;
        }

        /// <summary>
        /// Shows Instrument status.
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <returns>Command response</returns>
        protected CommandResponse OpenInstrumentSettings(object parameters)
        {
            this.Paradigm.ShowSettingsDialog();
            return new CommandResponse() { Result = CommandResult.Success };
        }

        private void CreateInternalCommandsList()
        {
            // Settings
            InternalReaderCommand openSettings = CreateNewReaderCommand("OpenSettings", "Instrument", ButtonSize.Small, new CommandExecutor() { Execute = this.OpenInstrumentSettings }, null, null, 1, 0, "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png", "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png");
            // This command is hidden and has the Ctrl+Alt+Shift+Space shortcut. The key handlers
            // show it while Ctrl, Alt and Shift are all held.
            openSettings.Shortcut = constChatWindowShortcut;
            openSettings.IsVisible = false;
            mInternalReaderCommandsList.AddInternalCommand(openSettings);

            InternalReaderSeparator commandSeparator1 = new InternalReaderSeparator("Separator1");
            commandSeparator1.CommandPosition = 0;
            commandSeparator1.Group = CommandGroup.Instrument;
            this.mInternalReaderCommandsList.AddInternalCommand(commandSeparator1);

            // Incubator
            InternalReaderCommand incubator = CreateNewReaderCommand("Incubator", ReadersCommon.Properties.Resources.Incubator, ButtonSize.Large, new CommandExecutor() { Execute = this.TemperatureControl }, null, null, 0, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png", "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
            incubator.Group = CommandGroup.Instrument;
            incubator.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.Incubator, ReadersCommon.Properties.Resources.IncubatorToolTipContent);
            this.mInternalReaderCommandsList.AddInternalCommand(incubator);

            // Drawer open/close
            InternalReaderCommand drawerOpenClose = CreateNewReaderCommand("InternalDrawer", Resources.DrawerOpen, ButtonSize.Large, new CommandExecutor() { Execute = this.OpenOrCloseDrawer }, null, null, 0, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
            drawerOpenClose.Group = CommandGroup.Instrument;
            drawerOpenClose.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerOpen, ReadersCommon.Properties.Resources.OpenCloseDrawerToolTipContent);
            this.mInternalReaderCommandsList.AddInternalCommand(drawerOpenClose);

            // Instrument info
            InternalReaderCommand instrumentInfo = CreateNewReaderCommand("Info", Resources.InstrumentInfo, ButtonSize.Small, new CommandExecutor() { Execute = this.InstrumentInfo }, null, null, 0, 0, "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png", "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png");
            instrumentInfo.ToolTip = new CommandToolTip(Resources.InstrumentInfo, Resources.InstrumentInfoToolTipContent);
            this.mInternalReaderCommandsList.AddInternalCommand(instrumentInfo);

            // Shake
            InternalReaderCommand shake = CreateNewReaderCommand("InternalShake", ReadersCommon.Properties.Resources.DrawerShake, ButtonSize.Large, null, new CommandExecutor() { Execute = this.StartShake }, new CommandExecutor() { Execute = this.StopShake }, 0, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png", "/SoftMaxPro.ReadersCommon;component/Resources/Shake.png");
            shake.Group = CommandGroup.Instrument;
            shake.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerShake, "Shake the plate.");
            // F8 falls in the supported function-key range (F8 to F12). Pressing it starts the
            // shake, releasing it stops the shake, and Uninitialize and StartRead send F8 to stop
            // shaking.
            shake.Shortcut = Key.F8.ToString();
            this.mInternalReaderCommandsList.AddInternalCommand(shake);

            // Dignostics mode
            InternalReaderCommand diagnosticsMode = CreateNewReaderCommand("DiagnosticsMode", ReadersCommon.Properties.Resources.DiagnosticsMode, ButtonSize.Small, new CommandExecutor() { Execute = this.DiagnosticsModeSwitch }, null, null, 0, 0, "/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeDisabled.png", "/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeDisabled.png");
            diagnosticsMode.Group = CommandGroup.Diagnostics;
            diagnosticsMode.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DiagnosticsMode, ReadersCommon.Properties.Resources.DiagnosticsModeToolTipContent);
            this.mInternalReaderCommandsList.AddInternalCommand(diagnosticsMode);

            // The commands start disabled unless the reader is already Idle. After that, each
            // status change through OnStatusChanged enables or disables them.
            this.mInternalReaderCommandsList.SetAllIsEnabled(Status == ReaderStatus.Idle);
        }

        /// <summary>
        /// Stops shaking.
        /// </summary>
        /// <param name="arg">The arguments</param>
        /// <returns>A command response</returns>
        private CommandResponse StopShake(object arg)
        {
            this.Paradigm.StopShaking();
            return new CommandResponse() { Result = CommandResult.Success };
        }

        /// <summary>
        /// Starts Shaking.
        /// </summary>
        /// <param name="arg">The arguments</param>
        /// <returns>A command response</returns>
        private CommandResponse StartShake(object arg)
        {
            this.Paradigm.SilentShake();
            return new CommandResponse() { Result = CommandResult.Success };
        }

        /// <summary>
        /// Open the UI window for configuring the guest plug-in.
        /// </summary>
        /// <returns>
        /// Window object that is made to look like any other reader configuration window
        /// </returns>
        public virtual object GetReaderConfigUI()
        {
            // The config window is created through reflection from ReaderAssembly, with this model
            // as its only constructor argument. The call is virtual, so a subclass that overrides
            // ReaderAssembly uses the ConfigUI type name from its own assembly.
            return this.ReaderAssembly.CreateInstance(typeof(ConfigUI).FullName, false, BindingFlags.CreateInstance, null, new object[] { this }, null, null);
        }

        /// <summary>
        /// Generate a new settings that the Reader supports. This should be extended by
        /// side-by-side plug-ins that have alternate UI and serialization requirements
        /// if their settings have additional fields from this level of plug-in.
        /// </summary>
        /// <returns>The new reader settings.</returns>
        public ReaderSettingsBase GenerateReadSettings()
        {
            return NewReaderSettings(SettingsType.Read);
        }

        /// <summary>
        /// Opens the UI associated with the derived class.
        /// The control that is opened by this method is not part of the document plugin, but rather is opened from the instrument.
        /// Ex: MULTI-MODE READER = EditParameters.
        /// </summary>
        /// <param name="readerSettingsToModify">The reader Settings To Modify.</param>
        /// <param name="info">the necessary information of the plates to properly display the UI</param>
        /// <returns>The ReaderSettingsUIWrapper containing the object and method information to get results</returns>
        public virtual ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info)
        {
            return this.GetReaderSettingsUI(readerSettingsToModify);
        }

        /// <summary>
        /// Sets the commands state.
        /// </summary>
        /// <param name="newStatus">New status.</param>
        private void SetCommandsState(ReaderStatus newStatus)
        {
            // Every internal command is enabled only while the reader is Idle.
            bool isEnabled = (newStatus == ReaderStatus.Idle);

            // Update the commands state.
            this.mInternalReaderCommandsList.SetAllIsEnabled(isEnabled);
        }

        /// <summary>
        /// Gets a URI to a graphical image representation of the device to be displayed in SoftMax Pro when reader is connected.
        /// Implying that the resource is actually built into the binary file of the plug-in.
        /// </summary>
        /// <returns>The URI to a resource, not a fully qualified path to a file,
        /// that will be used to draw the device's image in the top left of the application.</returns>
        public virtual Uri GetReaderConnectedImageUri()
        {
            if (this.IsSimulated)
            {
                return new Uri("/SoftMaxPro.ParadigmPlugIn;component/Resources/Paradigm_Simulated.png", UriKind.RelativeOrAbsolute);
            }

            // Initializing, NotReady and Busy still count as connected for the image. Every other
            // status shows the disconnected image.
            switch (this.Status)
            {
                case ReaderStatus.Idle:
                case ReaderStatus.Initializing:
                case ReaderStatus.NotReady:
                case ReaderStatus.Busy:
                    return new Uri("/SoftMaxPro.ParadigmPlugIn;component/Resources/Paradigm_Connected.png", UriKind.RelativeOrAbsolute);
            }

            return new Uri("/SoftMaxPro.ParadigmPlugIn;component/Resources/Paradigm_Disconnected.png", UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Minimum Temperature value supported.
        /// </summary>
        /// <returns>Minimum Temperature value supported.</returns>
        public virtual double GetMinimumTemperature()
        {
            return 15;
        }

        /// <summary>
        /// Maximum Temperature value supported.
        /// </summary>
        /// <returns>Maximum Temperature value supported.</returns>
        public virtual double GetMaximumTemperature()
        {
            return 45;
        }

        /// <summary>
        /// Open/Close the door of the instrument.
        /// </summary>
        public void OpenCloseUpperDrawer()
        {
            Paradigm.OpenCloseUpperDrawer();
            Paradigm.AddCustomCartridges(this.IsSimulated);
        }

        /// <summary>
        /// Opens or the lower drawer.
        /// </summary>
        public void OpenCloseLowerDrawer()
        {
            Paradigm.OpenCloseLowerDrawer();
            Paradigm.AddCustomCartridges(this.IsSimulated);
        }

        /// <summary>
        /// Gets the current instrument status.
        /// </summary>
        /// <returns>Object with the needing instrument status information</returns>
        public InstrumentStatus GetInstrumentStatus()
        {
            return Paradigm.GetInstrumentStatus();
        }

        /// <summary>
        /// Determines whether the reader is of a newer V2.0 type, and if so, has serial number and device type support
        /// </summary>
        /// <returns>The serial number, otherwise empty string</returns>
        public string GetSerialNumber()
        {
            return this.Paradigm.SerialNumber();
        }

        /// <summary>
        /// Determines whether the reader is of a newer V2.0 type, and if so, has serial number and device type support
        /// </summary>
        /// <returns>The device type</returns>
        public uint DeviceType()
        {
            return this.Paradigm.V2ConfigDeviceType();
        }

        /// <summary>
        /// Gets the PIC Version from the reader
        /// </summary>
        /// <returns>The version of the reader's PIC chip, if the reader is a V2 type (has a serial number), otherwise empty string</returns>
        public string GetPICVersion()
        {
            return this.Paradigm.PICVersion();
        }

        /// <summary>
        /// Returns a new version of the reader settings for this instrument
        /// </summary>
        /// <param name="settingsType">The species of reader settings.  Read, Optics, CalibrationStatus</param>
        /// <returns>A base class for the reader settings.</returns>
        public virtual ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            IParadigmSettings newSettings = ParadigmSettings.GenerateSettings();
            // Cartridges are set before methods, because SetMethods looks up methods for the
            // SelectedCartridge that SetCartridges may just have picked.
            this.SetCartridges(newSettings);
            this.SetMethods(newSettings);

            // This is kind of hacky, loading up the settings pane model but we don't actually use it.
            // But has the effect of setting up settings on the actual pane model rather then make
            // changes in settings and not have the pane model updated.
            new ParadigmSettingsPaneViewModel(newSettings, this);
            return newSettings;
        }

        /// <summary>
        /// Gets a boolean value indicating whether a "SimpleRead" can be started given the current state of the plug-in.
        /// </summary>
        public virtual bool CanStartRead 
        {
            get
            {
                return this.Status == ReaderStatus.Idle;
            }
        }

        /// <summary>
        /// Gets the amount of off-instrument space required to setup for the
        /// read described by the settings argument
        /// </summary>
        /// <param name="settings">The settings describing the read.</param>
        /// <returns>The amount of off-instrument space required specified as an IReadSpaceRequirements</returns>
        public virtual IReadSpaceRequirements GetReadSpaceRequirements(ReaderSettingsBase settings)
        {
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether IsOnline.
        /// </summary>
        public virtual bool IsOnline 
        {
            get
            {
                return this.Status != ReaderStatus.Offline;
            }
        }

        /// <summary>
        /// This will be called once after all readers are loaded into memory.
        /// Give the reader one-time opportunities to do something independent of the instrument
        /// and reader selected.
        /// </summary>
        public virtual void OneTimeIntialize()
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets reader settings from the plug-in.
        /// Local copy of settings is modified by the UI when configuring from the instrument side.
        /// </summary>
        /// <returns>Settings that can be queried for display or converted to XML for storage.</returns>
        public ReaderSettingsBase GetReaderSettings()
        {
            return this.mCurrentReaderSettings;
        }

        /// <summary>
        /// Sets the local reader settings.
        /// </summary>
        /// <param name="inReaderSettings">Sets the local settings in right version.</param>
        public virtual void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            // Settings of any other type become null here, so GetReaderSettings then returns null.
            this.mCurrentReaderSettings = inReaderSettings as ParadigmSettings;

            if (this.mCurrentReaderSettings != null)
            {
                this.mCurrentReaderSettings.SetCurrentReaderModel(this);
            }
        }

        /// <summary>
        /// Imports a plate type from a file into the plate library.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>Always false.</returns>
        public bool ImportPlateType(string fileName)
        {
            LabwareUtil.ImportPlateType(fileName, mCurrentReaderSettings.MicroplateGroup, ParadigmFilterMaxReaderSetting.PlateLibrary, (microplate) => true, () => { });
            // The import result is not reported, and the method always returns false.
            return false;
        }

        /// <summary>
        /// Subclasses should convert from the reader settings 5x to the appropriate reader settings.
        /// </summary>
        /// <param name="settings5X">The settings5 X to convert from.</param>
        /// <returns>A specialized reader settings class.</returns>
        public virtual ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X)
        {
            return null;
        }

        /// <summary>
        /// Opens the read pane.
        /// </summary>
        /// <param name="readerSettingsToModify">The reader Settings To Modify.</param>
        /// <returns>
        /// The reader pane.
        /// </returns>
        public ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            ReaderSettingsBase createdReaderSettings = this.NewReaderSettings(readerSettingsToModify.SettingsType);
            ReaderSettingsBase validatedSettings;
            try
            {
                validatedSettings = createdReaderSettings.ExtractValuesFromExistingReaderSettings(readerSettingsToModify);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                validatedSettings = null;
            }

            // If extraction fails or returns null, fresh default settings are used and the
            // incoming values are lost.
            if (validatedSettings == null)
            {
                validatedSettings = this.NewReaderSettings(readerSettingsToModify.SettingsType);
            }

            // This cast assumes that NewReaderSettings produces ParadigmSettings. If it were
            // anything else, settings would be null and the next line would throw.
            var settings = validatedSettings as ParadigmSettings;
            if (settings.SupportedCartridges == null)
            {
                this.SetCartridges(settings);
            }

            this.SetMethods(settings);

            return this.GetSettingsUIWrapper(settings);
        }

        /// <summary>
        /// Returns settings wrapper for the UI
        /// </summary>
        /// <param name="settings">Settings to run in the UI</param>
        /// <returns>Settings wrapper for the UI</returns>
        protected virtual ReaderSettingsUIWrapper GetSettingsUIWrapper(IParadigmSettings settings)
        {
            settings.SetCurrentReaderModel(this);

            object settingsWindow;
            var cartridge = string.Empty;
            bool supportedCartridgeInstalled = Paradigm.IsSelectedCartridgeInInstrument(settings, out cartridge);
            // The edit window opens when the selected cartridge is present or editing without one
            // is allowed. In the second case it opens with an error notice, but only when a
            // cartridge name was returned.
            if (supportedCartridgeInstalled || this.mAllowEditOnMissingCartridge)
            {
                settingsWindow = new SettingsWindow(settings, this, this.mSettingsViewFactory);
                if (!supportedCartridgeInstalled && !string.IsNullOrEmpty(cartridge))
                {
                    var interactionService = InteractionService.Generate();
                    interactionService.NotifyUser(Resources.IncompatibleReaderSettingsEdit, Resources.Error);
                }
            }
            else
            {
                settingsWindow = new SettingsWindowMessage(cartridge, this);
            }

            return new ReaderSettingsUIWrapper(settingsWindow as ISettingsEditor);
        }

        /// <summary>
        /// Asks the IReaderModel if it is of the form of reader that can read using the given reader settings.
        /// </summary>
        /// <param name="readerSettings">The reader settings object.</param>
        /// <returns>
        /// True if the down cast of the readerSettings argument applies to the instrument
        /// that this IreaderModel describes.
        /// </returns>
        public virtual bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
        {
            // The type check is exact, so a subclass of ParadigmSettings is rejected.
            if (readerSettings.GetType() != typeof(ParadigmSettings))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the instrument calibration UI
        /// </summary>
        /// <returns>The pane dialog for calibration.</returns>
        public object GetReaderCalibrationUI()
        {
            return null;
        }

        /// <summary>
        /// Asks the instrument if it can lock the plate transport
        /// </summary>
        /// <returns>A boolean</returns>
        public bool CanLockPlateTransport()
        {
            return Paradigm.CanLockPlateTransport();
        }

        /// <summary>
        /// Shows the Settings dialog.
        /// </summary>
        public void ShowSettingsDialog()
        {
            this.Paradigm.ShowSettingsDialog();
        }

        /// <summary>
        /// Determines whether the current reader has an upper and a lower cartridge drawers.
        /// </summary>
        /// <returns>True if the upper and lower cartridge drawers are both available, false if using just the detection drawer.</returns>
        public bool HasUpperCartridgeDrawer()
        {
            return this.Paradigm.HasUpperCartridgeDrawer();
        }

        /// <summary>
        /// Determines whether the current reader has an lower cartridge drawers.
        /// </summary>
        /// <returns>True if the lower cartridge drawers  available, false if not.</returns>
        public bool HasLowerCartridgeDrawer()
        {
            return this.Paradigm.HasLowerCartridgeDrawer();
        }

        /// <summary>
        /// Sets the communication read timeout to five minutes so robot can be used with Paradigm+Multimode reader. This is only called in the
        /// CalibrationPlateAdapter to allow incubation for up to 5 minutes. This may be called multiple times during a single read and will
        /// not lock the multimode reader even if the multimode reader is connected to the Paradigm.
        /// </summary>
        /// <returns>Bool indicating the success of unlocking the reader</returns>
        public bool UnlockMultiStackModeReader()
        {
            return this.Paradigm.UnlockMultiStackModeReader();
        }

        /// <summary>
        /// Sets the communication read timeout back to 5 seconds so robot can be used with Paradigm+Multimode reader. This is only called in the
        /// CalibrationPlateAdapter to allow incubation for up to 5 minutes. This may be called multiple times during a single read and will
        /// not lock the multimode reader even if the multimode reader is connected to the Paradigm.
        /// </summary>
        /// <returns>Bool indicating the success of locking the reader</returns>
        public bool LockMultiStackModeReader()
        {
            return this.Paradigm.LockMultiStackModeReader();
        }

        /// <summary>
        /// Displays the plate teaching wizard for the Paradigm.
        /// </summary>
        public void DisplayTeachingWizard()
        {
            this.Paradigm.DisplayTeachingWizard();
        }

        /// <summary>
        /// Gets additional information about a Device Exception (if any).
        /// </summary>
        /// <param name="deviceException">The device Exception to use in finding more information.</param>
        /// <returns>The formatted string containing the information found about the exception.</returns>
        public string FormatErrorText(DeviceException deviceException)
        {
            return this.Paradigm.FormatErrorText(deviceException);
        }

        /// <summary>
        /// Determines if the Assay Method can change the read height of the plate using MultimodeSettings.
        /// </summary>
        /// <param name="pdmSettings">IMultimodeSettings.</param>
        /// <param name="method">IDetectMethod.</param>
        /// <returns>True if the Assay Method supports changing the read height of the plate.</returns>
        public bool CanMethodChangeReadHeight(IMultimodeSettings pdmSettings, IDetectMethod method)
        {
            return this.Paradigm.CanMethodChangeReadHeight(pdmSettings, method);
        }

        /// <summary>
        /// Allows firmware to update.
        /// </summary>
        /// <param name="fwType">The Type of FW to update</param>
        /// <param name="fileName">The resource file name containing the FW.</param>
        public void FWUpdate(FWTypes fwType, string fileName)
        {
            this.Paradigm.FWUpdate(fwType, fileName);
        }

        /// <summary>
        /// Determines whether the reader is connected
        /// </summary>
        /// <returns>
        /// True if the reader is connected
        /// </returns>
        public virtual bool IsConnected()
        {
            return Paradigm.IsConnected();
        }

        /// <summary>
        /// Return Version information from Instrument EEPROM
        /// </summary>
        /// <returns>The Versions Information</returns>
        public IEnumerable<string> EEPROMVersionInfo()
        {
            return this.Paradigm.EEPROMVersionInfo();
        }

        /// <summary>
        /// Displays Lock Instrument Dialog
        /// </summary>
        public void ShowLockInstrumentDlg()
        {
            this.Paradigm.ShowLockInstrumentDlg();
        }

        /// <summary>
        /// Calls uninitialize
        /// </summary>
        public void PerformUninitialize()
        {
            this.Uninitialize();
        }

        /// <summary>
        /// Determines whether the plate transport is locked.
        /// </summary>
        /// <returns>True if the transport is locked.</returns>
        public bool IsTransportLocked()
        {
            return this.Paradigm.IsTransportLocked();
        }

        /// <summary>
        /// Determines whether the instrument is in injector mode.
        /// </summary>
        /// <param name="showMessage">Whether a message should be shown.</param>
        /// <returns>True if the instrument is in injector mode.</returns>
        public bool IsInInjectorMode(bool showMessage)
        {
            // The showMessage argument is ignored: a message is always requested.
            return this.Paradigm.IsInInjectmode(true, this.IsAutomated);
        }

        /// <summary>
        /// Gets the cartridge in the given slot of the top keeper.
        /// </summary>
        /// <param name="index">The slot index.</param>
        /// <returns>The cartridge.</returns>
        public Cartridge GetTopKeeperCartridge(int index)
        {
            return this.Paradigm.GetTopKeeperCartridge(index);
        }

        /// <summary>
        /// Gets the cartridge in the given slot of the bottom keeper.
        /// </summary>
        /// <param name="index">The slot index.</param>
        /// <returns>The cartridge.</returns>
        public Cartridge GetBottomKeeperCartridge(int index)
        {
            return this.Paradigm.GetBottomKeeperCartridge(index);
        }

        /// <summary>
        /// Gets the excitation or emission filter carrier of the instrument.
        /// </summary>
        /// <param name="excitation">True for the excitation filters, false for the emission filters.</param>
        /// <param name="refresh">Whether the instrument should be refreshed first.</param>
        /// <returns>The filter carrier or null.</returns>
        public virtual FilterCarrier GetFilterCarrier(bool excitation, bool refresh)
        {
            Fluoro instrument = this.Paradigm.GetInstrument() as Fluoro;
            if (refresh && instrument != null)
            {
                instrument.Refresh();
            }

            // Null is returned when the instrument is not a Fluoro.
            return excitation ? instrument?.Config.ExcitationFilters : instrument?.Config.EmissionFilters;
        }

        /// <summary>
        /// Applies the values of the configuration UI.
        /// </summary>
        /// <param name="configUI">The configuration UI.</param>
        /// <returns>Always true.</returns>
        public bool ApplyReaderConfig(object configUI)
        {
            ConfigUI config = configUI as ConfigUI;
            if (config != null)
            {
                SetAlias(config.SelectedInstrument);
                // The alias is applied first, and setting IsSimulated then raises a status change
                // so the image is refreshed.
                IsSimulated = config.EnableSimulation;
            }

            return true;
        }

        /// <summary>
        /// Sets the run time of a simulated read. Not used by this reader.
        /// </summary>
        /// <param name="runTimeInMilliseconds">The run time in milliseconds.</param>
        public void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return IsSimulated ? "Simulated" : Paradigm.FirmwareVersion;
            }
        }

        /// <summary>
        /// Gets the Paradigm instrument interface.
        /// </summary>
        protected IParadigmReader Paradigm
        {
            get { return mParadigm; }
        }

        /// <summary>
        /// Gets and sets Cartridge.
        /// </summary>
        private string Cartridge { get; set; }

        /// <summary>
        /// Gets Read Method.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the Target Temperature.
        /// </summary>
        /// <param name="parameters">The parameters containing a double parameter for target value.
        /// Value of 0 means turn off. Maximum value is subject to instrument or method limitations.</param>
        /// <returns>True if setting temperature was successful.</returns>
        public CommandResponse SetTemperature(object parameters)
        {
            try
            {
                CommandResponse result = this.ExecuteCommand(DeviceCommand.SetTemperature, parameters);

                // The parameter is unboxed as a double, so other types throw here after the
                // command has already run. The catch then reports failure, even though the
                // temperature may already have been set.
                double targetTemperature = (double)parameters;
                // A target of 0 is reported as temperature control turned off.
                this.OnTemperatureControlChanged(new TemperatureControlChangedEventArgs(targetTemperature != 0, targetTemperature));

                return result;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error: " + ex.Message);
                ExceptionLogger.LogException(ex);
                if (!this.IsAutomated)
                {
                    MessageBox.Show(ex.Message, "Error");
                }

                return new CommandResponse() { Result = CommandResult.Failed, Response = false };
            }
        }

        /// <summary>
        /// Gets the current target temperature for incubation.
        /// </summary>
        /// <returns>A double of the target temperature or 0 if it couldn't get the target temperature.</returns>
        public double GetTargetTemperature()
        {
            CommandResponse result = this.GetTargetTemperature(null);
            if (result == null || result.Response as string == null)
            {
                return 0;
            }

           double parameters = double.Parse(result.Response as string, CultureInfo.InvariantCulture);
           return parameters;
        }

        /// <summary>
        /// Gets or sets the Temperature.
        /// </summary>
        public string Temperature
        {
            get
            {
                // When connected, each read fetches the instrument temperature through the setter,
                // so every get also raises TemperatureChanged. When not connected, the last value
                // is returned, which starts at "25".
                if (IsConnected())
                {
                    Temperature = Paradigm.TempControlCurrentTemperature.ToString("0.0");
                }

                return mTemperatureString;
            }

            protected set
            {
                this.mTemperatureString = value;
                TemperatureChangedEventArgs e = new TemperatureChangedEventArgs(value);
                this.OnTemperatureChanged(e);
            }
        }

        /// <summary>
        /// Gets or sets Drawer Status.  Parameter drawer is not used in single drawer instruments.
        /// </summary>
        public DrawerStatus DrawerStatus
        {
            get
            {
                return Paradigm.IsPlateCarrierInHomePosition() ? DrawerStatus.Closed : DrawerStatus.Open;
            }

            // The setter does nothing, because the drawer state is always derived from the carrier
            // position.
            protected set
            {
            }
        }

        public DrawerStatus UpperDrawerStatus
        {
            get
            {
                return this.mUpperDrawerStatus;
            }

            protected set
            {
                mUpperDrawerStatus = value;
            }
        }

        public DrawerStatus LowerDrawerStatus
        {
            get
            {
                return this.mLowerDrawerStatus;
            }

            protected set
            {
                mLowerDrawerStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        public ReaderStatus Status
        {
            get { return mStatus; }

            set
            {
                // The event arguments take the old value before it is overwritten. The event is
                // raised even when the value does not change.
                StatusChangedEventArgs eventArgs = new StatusChangedEventArgs(value, mStatus);
                this.mStatus = value;
                this.OnStatusChanged(eventArgs);
            }
        }

        /// <summary>
        /// Gets the current reading index string.
        /// </summary>
        protected string UpdateReadIndexString()
        {
            ReaderSettingsBase currentSettings = mCurrentReaderSettings;
            if (currentSettings.ReadType == ReadType.Kinetic)
            {
                // The current index is always shown as 1.
                return string.Format(CultureInfo.CurrentCulture, "Cycle: {0} of {1}", 1, currentSettings.NumberOfTimeSamples);
            }
            else
            {
                return string.Format(CultureInfo.CurrentCulture, "Reading : {0} of {1}", 1, mCurrentRead.GetNumberOfExpectedEvents());
            }
        }

        /// <summary>
        /// Validates the Target Temperature.
        /// </summary>
        /// <param name="parameters">The parameters containing a double for target value.
        /// Value of 0 means turn off. Maximum value is subject to instrument or method limitations.</param>
        /// <returns>True if the parameters are within the correct bounds.</returns>
        public bool ValidateSetTemperatureParameters(object parameters)
        {
            if (parameters is double)
            {
                double temperature = (double)parameters;

                // Exactly 0 means off; any other value must lie within 15 to 45 inclusive. A boxed
                // float or int is not a double, so it is rejected.
                return (temperature == TemperatureValueForOff)
                    || (temperature >= this.GetMinimumTemperature() && temperature <= this.GetMaximumTemperature());
            }

            return false;
        }

        /// <summary>
        /// Start a read with the given set of Read setting and a read block
        /// that corresponds to the read type with which the instrument understands
        /// to point when the classic article reader interface wants to report to subscribers
        /// that the use has requested a read of an article.
        /// </summary>
        /// <param name="readArgs">A block of information describing this read event.</param>
        /// <returns>A command response to indicate if able to possibly start a read.</returns>
        private CommandResponse StartRead(IReadArgsBase readArgs)
        {
            try
            {
                // Shaking is stopped before the read through the F8 key-up shortcut.
                if (Paradigm.IsShaking())
                {
                    System.Windows.Forms.SendKeys.SendWait("{F8}");
                }

                this.Status = ReaderStatus.Initializing;

                // Start the setup phase of the new read.
                this.mCurrentRead = this.Paradigm.SetupNewRead(mCurrentReaderSettings, this);

                // Handlers are attached to each new read object and are never detached from the
                // previous one, so an older read can still raise status changes here.
                this.mCurrentRead.ReadStatusChanged += this.mCurrentRead_ReadStatusChanged;
                this.mCurrentRead.TemperatureChanged += this.mCurrentRead_TemperatureChanged;
                this.mCurrentRead.ConfirmMessage += this.mCurrentRead_ConfirmMessage;

                // This flag is cleared before the read starts, so a "Command canceled" message
                // from an earlier stop is not hidden for this read.
                this.mStopClicked = false;

                // Start reading.
                if (!this.mCurrentRead.StartRead(readArgs))
                {
                    this.Status = ReaderStatus.Idle;

                    //// Return failed command response block.
                    return new CommandResponse() { Result = CommandResult.Failed };
                }
            }
            catch (DeviceException ex)
            {
                ExceptionLogger.LogException(ex);
                if (ex.ExtInfo.Contains("- Reader not connected"))
                {
                    Paradigm?.SilentDisconnect();
                    Status = ReaderStatus.Offline;
                    SmpLogger.Error($"GimliReader exception on StartRead: Disconnect and Offline");
                }
                else
                {
                    this.Status = ReaderStatus.Idle;
                }

                return new CommandResponse() { Result = CommandResult.Failed };
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                this.Status = ReaderStatus.Idle;
                return new CommandResponse() { Result = CommandResult.Failed };
            }

            // This cast requires that the current settings also implement
            // IParadigmFilterMaxReaderSettings.
            var eventArgs = ReadHelper.GetStartReadEventArgs(this.mCurrentReaderSettings, this.mCurrentRead, Paradigm);

            // Report to subscribers.
            this.OnReaderStarted(eventArgs);

            // Return successful command response block.
            return new CommandResponse() { Result = CommandResult.Success };
        }

        /// <summary>
        /// Respond to confirm message event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Reader message event arguments.</param>
        private void mCurrentRead_ConfirmMessage(object sender, ReaderMessageEventArgs e)
        {
            this.OnConfirmReaderMessage(e);
        }

        /// <summary>
        /// Respond to Temperature Changed event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Temperature changed event arguments.</param>
        private void mCurrentRead_TemperatureChanged(object sender, ReaderInterface.TemperatureChangedEventArgs e)
        {
            this.OnTemperatureChanged(e);
        }

        /// <summary>
        /// Respond to IParadigmRead's read completed event.
        /// </summary>
        /// <param name="status">Read completion status.</param>
        /// <param name="message">Read completion message (could be an error message).</param>
        private void mCurrentRead_ReadStatusChanged(ReadStatus status, string message)
        {
            SmpLogger.Trace(TraceEventId.GimliReaderModel, "[Plate/Cuvette] ReadStatus changed to " + status.ToString(), string.Empty);
            // The timer is stopped for every status change and is restarted at the end only when
            // the status is Idle.
            this._tempTime.Stop();
            if (!string.IsNullOrEmpty(message))
            {
                // A "Command canceled" message is hidden only when the user pressed stop. Any
                // other message is passed on.
                if (!mStopClicked || !message.Contains("Command canceled"))
                {
                    if (message.Contains("FT_IO_ERROR") || message.Contains("Device is not controlled") || message.Contains("Reader not connected"))
                    {
                        message = Nordanix.ResourceReader.Resources.Text.GetText("InstrumentNotFound");
                        // A connection-loss message switches the reader to Offline. The Failed
                        // case below then skips the Busy and Idle steps and only completes the
                        // read.
                        this.Status = ReaderStatus.Offline;
                    }
                    if (!this.IsAutomated)
                    {
                        this.OnReaderMessage(new ReaderErrorMessageEventArgs(message));
                        if (status == ReadStatus.Failed)
                        {
                            // The last error is recorded only when the reader is not automated.
                            this.LastErrorMessage = message;
                        }
                    }
                }
            }

            switch (status)
            {
                case ReadStatus.NotStarted:
                    this.Status = ReaderStatus.Idle;
                    break;

                case ReadStatus.Initializing:
                    this.Status = ReaderStatus.Initializing;
                    break;

                case ReadStatus.Started:
                    this.Status = ReaderStatus.NotReady;
                    break;

                case ReadStatus.Failed:
                    if (this.Status != ReaderStatus.Offline)
                    {
                        // Busy is set before the completion event and Idle after it, so
                        // subscribers see a Busy to Idle transition around the failed read.
                        this.Status = ReaderStatus.Busy;
                        this.OnReadCompleted(null);
                        this.Status = ReaderStatus.Idle;
                    }
                    else
                    {
                        this.OnReadCompleted(null);
                    }
                    break;

                case ReadStatus.Stopping:
                    this.Status = ReaderStatus.Busy;
                    break;

                case ReadStatus.Completed:
                    // For a completed read, Idle is set before ReadCompleted is raised. For a
                    // failed read, the order is the reverse.
                    this.Status = ReaderStatus.Idle;
                    this.OnReadCompleted(null);
                    break;
            }

            if (this.Status == ReaderStatus.Idle)
            {
                // Restart the temp timer once the reader is idle again.
                this._tempTime.Start();
            }
        }

        /// <summary>
        /// Stop the read if there's one active.
        /// </summary>
        private void StopRead()
        {
            if (this.mCurrentRead == null)
            {
                return;
            }

            // The flag is set before the stop request, so the cancel message that the stop
            // produces is hidden.
            this.mStopClicked = true;
            this.mCurrentRead.StopRead();
        }

        /// <summary>
        /// Finds the valid methods (based on parameters, without guarantee of position of optics drive, that takes additional time)
        /// </summary>
        /// <returns>An array of the measure techs or null</returns>
        private MeasureTech[] FindValidMethods()
        {
            return Paradigm.ValidMethodsList();
        }

        /// <summary>
        /// Sends the reader message.
        /// </summary>
        /// <param name="args">The args.</param>
        public void SendMessage(ChangeNameEventMessage args)
        {
            // pass the message up to the reader collection manager
            // which will pass the message up to SMP
            this.OnReaderMessage(args);
        }

        /// <summary>
        /// Sends the reader message.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void SendMessage(string msg)
        {
            // pass the message up to the reader collection manager
            // which will pass the message up to SMP
            ReaderMessageEventArgs eventArgs = new ReaderMessageEventArgs(msg);
            this.OnReaderMessage(eventArgs);
        }

        /// <summary>
        /// Sets the cartridges.
        /// </summary>
        /// <param name="paradigmSettings">The paradigm settings.</param>
        protected void SetCartridges(IParadigmSettings paradigmSettings)
        {
            // we want to always have the supported cartridges, from the device, but we don't want to stomp selected cartridges from a read experiment
            paradigmSettings.SupportedCartridges = this.Paradigm.GetCartridgeNames();
            // The first supported cartridge is chosen only when none is selected. A selection
            // loaded from a saved experiment is kept, even when the instrument no longer lists it.
            if (paradigmSettings.SelectedCartridge == null && paradigmSettings.SupportedCartridges != null && paradigmSettings.SupportedCartridges.Length > 0)
            {
                paradigmSettings.SelectedCartridge = paradigmSettings.SupportedCartridges[0];
            }
        }

        /// <summary>
        /// Sets the methods.
        /// </summary>
        /// <param name="paradigmSettings">The paradigm settings.</param>
        protected void SetMethods(IParadigmSettings paradigmSettings)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            var uniqueMeasureTechList = new List<MeasureTech>();
            // Duplicates are removed by techniques, and the Where clause sees the list as it
            // grows, because LINQ evaluates lazily.
            foreach (var cartridge in MethodProvider.GetProviders(this.Paradigm.GetVisibleCartridgePool()).Where(mp => !uniqueMeasureTechList.Contains(mp.Technique)))
            {
                uniqueMeasureTechList.Add(cartridge.Technique);
            }

            paradigmSettings.ParadigmReader = this.Paradigm;
            paradigmSettings.SupportedMethods = uniqueMeasureTechList.ToArray();
            // Elapsed.Milliseconds is only the milliseconds part of the elapsed time (0 to 999),
            // not the total, so a run of 1.2 s logs as 200 ms.
            Trace.WriteLine("Settings GetProviders: " + watch.Elapsed.Milliseconds.ToString("0 ms"));
            watch.Stop();

            foreach (var methodProvider in this.Paradigm.GetMethodsFromSelectedCartridge(paradigmSettings.SelectedCartridge))
            {
                // When the selected method is still offered by the selected cartridge, it is kept,
                // and only a missing detect method is filled in.
                if (methodProvider.Technique == paradigmSettings.SelectedMethod)
                {
                    if (paradigmSettings.DetectMethod == null)
                    {
                        paradigmSettings.DetectMethod = this.Paradigm.GetDetectMethod(paradigmSettings.SelectedCartridge, paradigmSettings.SelectedMethod);
                    }

                    return;
                }
            }

            if (paradigmSettings.SupportedMethods != null && paradigmSettings.SupportedMethods.Length > 0)
            {
                MeasureTech selectedTech;
                paradigmSettings.DetectMethod = this.GetDefaultMethodForTheSelectedCartridge(paradigmSettings.SelectedCartridge, paradigmSettings.SupportedMethods, out selectedTech);

                // IsLoadedFromDisk is cleared only for the SetMethod call and then restored, so
                // SetMethod treats the change as a fresh selection.
                var temp = paradigmSettings.IsLoadedFromDisk;
                paradigmSettings.IsLoadedFromDisk = false;
                paradigmSettings.SetMethod(selectedTech);
                paradigmSettings.IsLoadedFromDisk = temp;
            }
        }

        /// <summary>
        /// Gets the default method for the selected cartridge.
        /// </summary>
        /// <param name="cartridgeName">Name of the cartridge.</param>
        /// <param name="supportedTechs">The supported techs.</param>
        /// <param name="selectedTech">The selected tech.</param>
        /// <returns>An IDetectMethod.</returns>
        private IDetectMethod GetDefaultMethodForTheSelectedCartridge(string cartridgeName, MeasureTech[] supportedTechs, out MeasureTech selectedTech)
        {
            // If no technique yields a detect method, selectedTech stays the first entry and null
            // is returned. The caller requires that the array be non-empty.
            selectedTech = supportedTechs[0];
            foreach (var tech in supportedTechs)
            {
                var temp = Paradigm.GetDetectMethod(cartridgeName, tech);
                if (temp != null)
                {
                    selectedTech = tech;
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the Alias for the plugin
        /// </summary>
        /// <param name="instrumentInfo">The InstrumentInfo object</param>
        public void SetAlias(InstrumentInfo instrumentInfo)
        {
            if (instrumentInfo != null)
            {
                mInstrumentName = instrumentInfo.Name;
            }
        }

        /// <summary>
        /// Gets the name of the Gimmli Instrument.
        /// </summary>
        public string CurrentInstrument => mInstrumentName;

        /// <summary>
        /// Handle the event and pass it along to the instance.
        /// </summary>
        /// <param name="e">The event to be handled.</param>
        public void DataReadyEvent(DataReadyEventArgs e)
        {
            SmpLogger.Trace(TraceEventId.DataPathFactory_DataPathEvents, "[ParadigmPlugIn.DataReadyEvent]", "Pushing data from PlugIn to SMP");
            this.OnDataReady(e);
        }

        /// <summary>
        /// Subscribes to info panel key events.
        /// </summary>
        private void SubscribeKeyboardEvents()
        {
            // The flag keeps the handlers from being attached twice. Without a main window nothing
            // is attached, and the flag stays false, so a later call can try again.
            if (!mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
            {
                mKeyboardEventsSubscribed = true;
                Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;
                Application.Current.MainWindow.KeyUp += MainWindow_KeyUp;
            }
        }

        /// <summary>
        /// Unsubscribe from Info panel key events.
        /// </summary>
        private void UnsubscribeKeyboardEvents()
        {
            if (mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
            {
                mKeyboardEventsSubscribed = false;
                Application.Current.MainWindow.KeyDown -= MainWindow_KeyDown;
                Application.Current.MainWindow.KeyUp -= MainWindow_KeyUp;
            }
        }

        /// <summary>
        /// Reacts to keys down.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl, Alt and Shift held together reveal the hidden command. That check comes first,
            // so a function key pressed with all three does not start its action.
            if (IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice) && IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(constChatWindowShortcut, true);
            }
            else if (IsSupportedFunctionKey(e.Key))
            {
                StartActionForShortcut(e.Key.ToString());
            }

            // Handled stays false so that the main window still processes the key.
            e.Handled = false;
        }

        /// <summary>
        /// Reacts to keys up.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void MainWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (IsSupportedFunctionKey(e.Key))
            {
                EndActionForShortcut(e.Key.ToString());
            }

            // Releasing any key while any one of the three modifiers is up hides the command
            // again.
            if (!IsCtrlKeyDown(e.KeyboardDevice)
                    || !IsShiftKeyDown(e.KeyboardDevice)
                    || !IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(constChatWindowShortcut, false);
            }

            e.Handled = false;
        }

        /// <summary>
        /// Start action for UI elements
        /// </summary>
        /// <param name="shortcut">Special keyboard shortcut</param>
        protected virtual void StartActionForShortcut(string shortcut)
        {
            if (mInternalReaderCommandsList != null)
            {
                mInternalReaderCommandsList.StartAction(shortcut);
            }
        }

        /// <summary>
        /// Finish action for UI elements
        /// </summary>
        /// <param name="shortcut">Special keyboard shortcut</param>
        protected virtual void EndActionForShortcut(string shortcut)
        {
            if (mInternalReaderCommandsList != null)
            {
                mInternalReaderCommandsList.EndAction(shortcut);
            }
        }

        /// <summary>
        /// Find out if special key is down
        /// </summary>
        /// <param name="key">Keyboard key</param>
        /// <returns>True if special key is down</returns>
        protected static bool IsSupportedFunctionKey(Key key)
        {
            // Key values are compared as enum values, so the range F8 to F12 inclusive relies on
            // the function keys being in order in the Key enum.
            return Key.F12 >= key && key >= Key.F8;
        }

        /// <summary>
        /// Determines whether Control Key is Down in the given KeyBoardDevice.
        /// </summary>
        /// <param name="keyBoardDevice">The key board device.</param>
        /// <returns>
        ///   <c>true</c> if [is control key is down] [the specified key board device]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsCtrlKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftCtrl) || keyBoardDevice.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Determines whether Shift Key is Down in the given KeyBoardDevice.
        /// </summary>
        /// <param name="keyBoardDevice">The key board device.</param>
        /// <returns>
        ///   <c>true</c> if [is control key is down] [the specified key board device]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsShiftKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftShift) || keyBoardDevice.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        /// Determines whether Alt Key is Down in the given KeyBoardDevice.
        /// </summary>
        /// <param name="keyBoardDevice">The key board device.</param>
        /// <returns>
        ///   <c>true</c> if [is control key is down] [the specified key board device]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsAltKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftAlt) || keyBoardDevice.IsKeyDown(Key.RightAlt);
        }

        /// <summary>
        /// Sets the new value for the isVisible property.
        /// </summary>
        /// <param name="shortcut">Which of the command's shortcut's is to be changed</param>
        /// <param name="isVisible">The value of the new isVisible property.</param>
        private void SetIsVisibleForShortcut(string shortcut, bool isVisible)
        {
            if (mInternalReaderCommandsList != null)
            {
                mInternalReaderCommandsList.SetIsVisibleForShortcut(shortcut, isVisible);
            }
        }

        /// <summary>
        /// Is it possible to raise an event with a reader to foreground (e.g. Settings UI is opened)
        /// </summary>
        private bool ForegroundActivityWithReaderIsPossible
        {
            get
            {
                if (ForegroundActivityWithReader == null)
                {
                    return false;
                }

                try
                {
                    // A failure while reading IsVisible counts as no foreground activity, so timer
                    // ticks go ahead.
                    return ForegroundActivityWithReader.IsVisible;
                }
                catch
                {
                    return false;
                }
            }
        }

        #region interface events and methods

        /// <summary>
        /// This event fires whenever an individual Reader starts a read.
        /// </summary>
        public event EventHandler<StartReadEventArgs> ReaderStarted;

        /// <summary>
        /// This event fires whenever an individual Reader completes a read either successfully or with errors.
        /// </summary>
        public event EventHandler ReadCompleted;

        /// <summary>
        /// This event does not serve any purpose in the current version.
        /// </summary>
        public event EventHandler<DataReadyEventArgs> DataReady;

        /// <summary>
        /// This event fires whenever the status of a reader plug-in object changes.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// This event fires whenever the Reader's temperature changes.
        /// </summary>
        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;

        /// <summary>
        /// This event fires whenever the Reader's temperature control changes.
        /// </summary>
        public event EventHandler<TemperatureControlChangedEventArgs> TemperatureControlChanged;

        /// <summary>
        /// This event fires during a read and provides latest message from reader.
        /// </summary>
        public event EventHandler<ReaderMessageEventArgs> ReaderMessage;

        /// <summary>
        /// This event fires during a read and provides latest message needing confirmation from reader.
        /// </summary>
        public event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;

        /// <summary>
        /// This event allows the reader to communicate a ReaderModelChanged through
        /// SMP so that the app will update its cache of reader models.
        /// </summary>
        public event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;

        public event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;

        public event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;

        /// <summary>
        /// Tells SMP what kind of instruments it supports.
        /// In an automated world, any device querying this list will know
        /// what types of readers it's capable of connecting to (it should then
        /// create objects of this type) and thus be able to control this reader
        /// in the desired automated environment as well as connect to this reader.
        /// This method is used by any device which will connect to this plug-in in
        /// terms of SmpManager rather than in terms of connecting to the PlugIn itself.
        /// </summary>
        /// <returns>An enumerated collection of IInstrumentDescriptor interfaces where
        /// each type reported is a type of device that the plug-in supports.
        /// Plug-ins that handle instruments that contact SoftMax Pro should have one of these per instrument type.
        /// Standalone plug-ins may only have one ReaderDesciptor per plug-in.</returns>
        public virtual IEnumerable<IInstrumentDescriptor> GetSupportedDevices()
        {
            InstrumentDescriptor seriesDescriptor = new InstrumentDescriptor(GetName(), GetDisplayName(), GetFamilyName());
            List<IInstrumentDescriptor> descriptors = new List<IInstrumentDescriptor>()
                {
                    seriesDescriptor
                };

            return descriptors;
        }

        /// <summary>
        /// Disconnects from the instrument. CLOSES THE COM PORT
        /// ONLY CALLED FROM THE AUTOMATED API LAYER
        /// </summary>
        public void UninitializeDevice()
        {
            this.Uninitialize();
        }

        /// <summary>
        /// Gets the communication port.
        /// </summary>
        public string CommPort
        {
            get { return this.mCommunicationPort; }
        }

        /// <summary>
        /// Gets last error message from the reader
        /// </summary>
        public string LastErrorMessage { get; protected set; }

        /// <summary>
        /// Gets reader UNIQUE name
        /// </summary>
        /// <returns>Reader unique name</returns>
        public string GetUniqueName()
        {
            return "ParadigmInstrument";
        }

        /// <summary>
        /// Raises the ReaderStarted event
        /// </summary>
        /// <param name="e">The StartReadEventArgs with details of the read.</param>
        protected virtual void OnReaderStarted(StartReadEventArgs e)
        {
            if (this.ReaderStarted != null)
            {
                this.ReaderStarted(this, e);
            }
        }

        /// <summary>
        /// Raises the DataReady event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnDataReady(DataReadyEventArgs e)
        {
            if (this.DataReady != null)
            {
                this.DataReady(this, e);
            }
        }

        /// <summary>
        /// Raises the ReadCompleted event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnReadCompleted(EventArgs e)
        {
            if (this.ReadCompleted != null)
            {
                this.ReadCompleted(this, e);
            }
            // The read object is told the read completed after subscribers have been notified.
            mCurrentRead?.OnReadCompleted();
        }

        /// <summary>
        /// Raises the StatusChanged event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnStatusChanged(StatusChangedEventArgs e)
        {
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, e);
            }

            // The command state follows the new status even when nobody listens to StatusChanged.
            this.SetCommandsState(e.NewReaderStatus);
        }

        /// <summary>
        /// Raises the ConfirmReaderMessage event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnConfirmReaderMessage(ReaderMessageEventArgs e)
        {
            if (this.ConfirmReaderMessage != null)
            {
                this.ConfirmReaderMessage(this, e);
            }
        }

        /// <summary>
        /// Raises the ReaderMessage event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnReaderMessage(ReaderMessageEventArgs e)
        {
            if (this.ReaderMessage != null)
            {
                this.ReaderMessage(this, e);
            }
        }

        /// <summary>
        /// Raises the TemperatureChanged event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnTemperatureChanged(TemperatureChangedEventArgs e)
        {
            if (this.TemperatureChanged != null)
            {
                // BeginInvoke runs the handlers on the thread pool; each subscriber is started
                // separately, so any number of handlers may subscribe.
                foreach (EventHandler<TemperatureChangedEventArgs> handler in this.TemperatureChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Raises the DiagnosticsModeChanged event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnDiagnosticsModeChanges(DiagnosticsModeEventArgs e)
        {
            if (this.DiagnosticsModeChanged != null)
            {
                foreach (EventHandler<DiagnosticsModeEventArgs> handler in this.DiagnosticsModeChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Raises the ReaderModelChanged event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnReaderModelChanged(ReaderModelChangedEventArgs e)
        {
            if (this.ReaderModelChanged != null)
            {
                foreach (EventHandler<ReaderModelChangedEventArgs> handler in this.ReaderModelChanged.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// Raises the CalibrationComplete event
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnCalibrationComplete(CalibrationCompleteEventArgs e)
        {
            if (this.CalibrationCompleteEvent != null)
            {
                foreach (EventHandler<CalibrationCompleteEventArgs> handler in this.CalibrationCompleteEvent.GetInvocationList())
                    handler.BeginInvoke(this, e, null, null);
            }
        }

        /// <summary>
        /// This event fires whenever the Reader's temperature control changes.
        /// </summary>
        /// <param name="e">EventArgs of the event.</param>
        protected virtual void OnTemperatureControlChanged(TemperatureControlChangedEventArgs e)
        {
            EventHandler<TemperatureControlChangedEventArgs> handler = this.TemperatureControlChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region public enumerations
        /// <summary>
        /// Defines the various methods that the
        /// WellScanPattern can have. Values
        /// include Vertical, Horizontal, and Well.
        /// Well is not currently used.
        /// </summary>
        public enum WellScanPattern : int
        {
            /// <summary>
            /// Move vertically for each wavelength (slower only to be used for Cy5.5)
            /// </summary>
            Vertical = 0,

            /// <summary>
            /// Move horizontally for each wavelength (faster is the preferred move)
            /// </summary>
            Horizontal = 1,

            /// <summary>
            /// Move well by well (deprecated in favor of Vertical and Horizontal)
            /// </summary>
            Well = 2
        }
        #endregion

        #region private delegate and methods
        /// <summary>
        /// Runs an async open/close drawer without waiting for it to run.
        /// </summary>
        /// <param name="oldStatus">
        /// The old Status.
        /// </param>
        private delegate void OpenCloseDrawer(ReaderStatus oldStatus);
        #endregion
    }
}
