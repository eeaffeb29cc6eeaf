/*
 * Connects the host's reader framework to an instrument driver object kept in _mFilterMax.
 * Initialize builds a fresh driver and sets Status from it. After that, the host sends
 * DeviceCommand values through ExecuteCommand, which handles drawers, temperature, reads and
 * automation. The toolbar commands built by CreateInternalCommandsList call back into this same
 * model. Every status change goes through the Status setter, which enables the toolbar commands
 * only in Ready. A UI timer polls temperature while idle; it is stopped around reads, drawer moves
 * and dialogs and restarted once Ready returns. Read progress arrives through
 * MCurrentReadReadStatusChanged, which maps read states onto reader states.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Nordanix.Controls;
using Nordanix.Controls.InteractionServices;
using Nordanix.Utilities;
using Apex.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.DeviceInterface;
using GALRARIX.ExceptionLogging;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.UserInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.ReadersCommon;
using ResourceReader = Nordanix.ResourceReader;
using MessageBox = System.Windows.MessageBox;
using System.Linq;
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;
using Application = System.Windows.Application;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using SoftMaxPro.FilterMaxPlugIn.SettingsUI;
using System.Windows.Input;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// Concrete subclasses supply GetVersion. Its value is passed to every driver Initialize call
    /// and, through GetCompatibleVersion, written into new settings as ReaderParameters.
    /// </summary>
    public abstract class FilterMaxReaderModel : ReaderModelBase, IDataReady
    {
        /// <summary>
        /// Drives temperature polling. A Windows Forms timer raises Tick on the UI message loop.
        /// The constructor sets the interval to 10 s, and TempTimeTick widens it to 90 s after a
        /// failed query.
        /// </summary>
        private readonly System.Windows.Forms.Timer _tempTime = new System.Windows.Forms.Timer();
        /// <summary>
        /// Held by TempTimeTick while it queries the temperature and raises the change event.
        /// </summary>
        private readonly object _mReaderLock = new object();

        /// <summary>
        /// One list instance serves the whole lifetime. CreateInternalCommandsList empties and
        /// refills it, so the reference returned by GetCommandsList and GetCommandsList command
        /// stays current after a rebuild.
        /// </summary>
        private readonly InternalReaderCommandsList
            _mInternalReaderCommandsList = new InternalReaderCommandsList();

        /// <summary>
        /// Written only through IsSimulated, whose setter also recomputes Status.
        /// </summary>
        private bool _mIsSimulated;
        /// <summary>
        /// The slider states are tracked here rather than read from the instrument.
        /// OpenOrCloseExcitationSlider and OpenOrCloseEmissionSlider flip them after each eject or
        /// load call returns.
        /// </summary>
        private DrawerStatus _mUpperDrawerStatus = DrawerStatus.Closed;
        private DrawerStatus _mLowerDrawerStatus = DrawerStatus.Closed;
        /// <summary>
        /// Replaced by a new driver on every full Initialize. ExecuteCommand refuses every command
        /// except GoOffline while this is null.
        /// </summary>
        private IFilterMaxReader _mFilterMax;
        /// <summary>
        /// Set by StartRead for each new read; StopRead forwards to it when it is not null.
        /// </summary>
        private IFilterMaxRead _mCurrentRead;
        /// <summary>
        /// Backing field for Status. It is assigned only inside the Status setter, so every change
        /// raises OnStatusChanged.
        /// </summary>
        private ReaderStatus _mStatus = ReaderStatus.Reading;
        /// <summary>
        /// Cached temperature text. Temperature returns it when no connected driver is available,
        /// and sets it to empty when the driver is connected but has no temperature control.
        /// </summary>
        private string _mTemperatureString = "25";
        /// <summary>
        /// Returned by CurrentInstrument until SetAlias receives a non-null InstrumentInfo.
        /// </summary>
        private string _mInstrumentName = "SpectraMax FilterMax";
        /// <summary>
        /// Stored by a full Initialize and handed back by Uninitialize. When simulation is turned
        /// off, an empty value or the Offline status name forces Status to Offline.
        /// </summary>
        private string _mCommunicationPort = string.Empty;
        /// <summary>
        /// Set only while the temperature dialog is open. TempTimeTick checks it before stopping
        /// the timer, so the timer keeps ticking but each tick does nothing.
        /// </summary>
        private bool _readerIsBusyButDontShowTheStateOnToolbarButtons = false;
        /// <summary>
        /// When true, error message boxes are suppressed and TempTimeTick stops polling.
        /// </summary>
        private bool _mAutomated = false;

        /// <summary>
        /// Tag placed on the hidden Instrument settings command. The keyboard handlers look the
        /// command up by this same string to show or hide it.
        /// </summary>
        private const string ConstChatWindowShortcut = "CtrlAltShiftSpace";

        /// <summary>
        /// Settings used by StartRead for the next read. SetReaderSettings casts with as, so any
        /// other settings type leaves this null.
        /// </summary>
        protected FilterMaxSettings MCurrentReaderSettings;

        /// <summary>
        /// The resolve handler is attached before the driver is created, so any CommServerProxy
        /// load needed while building the driver can already be answered. The timer is configured
        /// here but not started; a full Initialize starts it.
        /// </summary>
        protected FilterMaxReaderModel()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // _mAutomated is always false at this point. Automation is switched later through
            // DeviceCommand.SetIsInAutomationMode.
            _mFilterMax = new FilterMaxReader(_mAutomated);
            // Builds the toolbar commands against the initial driver, so GetCommandsList has
            // content even before Initialize runs.
            CreateInternalCommandsList();
            _tempTime.Tick += TempTimeTick;
            _tempTime.Disposed += TempTimeDisposed;
            // 10000 ms, so one temperature poll every 10 seconds.
            _tempTime.Interval = 10000;
        }

        private void TempTimeDisposed(object sender, EventArgs e)
        {
            _tempTime.Stop();
        }


        /// <summary>
        /// Stops itself during the query and restarts in finally, so each interval counts from the
        /// end of the previous query. The early returns after Stop leave the timer stopped until
        /// Initialize, a drawer toggle, the temperature dialog or a read ending in Ready starts it
        /// again.
        /// </summary>
        void TempTimeTick(object sender, EventArgs e)
        {
            // Returns before Stop, so the timer stays running while the temperature dialog owns
            // the instrument.
            if (_readerIsBusyButDontShowTheStateOnToolbarButtons)
                return;

            _tempTime.Stop();
            if (IsAutomated || IsSimulated || Status != ReaderStatus.Ready)
                return;

            lock (_mReaderLock)
            {
                try
                {
                    // When temperature control is installed, reading Temperature already raises
                    // TemperatureChanged through its protected setter. This call raises it again
                    // with the same text, and it also raises the event when only the cached string
                    // was returned.
                    var tempArgs = new TemperatureChangedEventArgs(Temperature);

                    OnTemperatureChanged(tempArgs);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Temperatur Timer: " + ex.Message);
                    // Interval is set only here and in the constructor, so after the first failure
                    // polling continues every 90 seconds for the life of this object.
                    _tempTime.Interval = 90000;
                }
                finally
                {
                    _tempTime.Start();
                }
            }
        }

        /// <summary>
        /// Stops polling and saves AppSetting when the object is finalized.
        /// </summary>
        ~FilterMaxReaderModel()
        {
            _tempTime.Stop();
            AppSetting.Save();
        }

        #region Implementation of IReaderModel
        /// <summary>
        /// get/set value to determine if plugin is using simulation mode.
        /// </summary>
        public override bool IsSimulated
        {
            get
            {
                return _mIsSimulated;
            }
            set
            {
                _mIsSimulated = value;
                // Simulation always forces Ready. Otherwise Status becomes Offline when no real
                // port is stored, or keeps its value. Example: port "COM3" in Ready, then
                // IsSimulated=false leaves Ready, but the setter still raises a status change.
                Status = (_mIsSimulated
                                ? ReaderStatus.Ready
                                : (String.IsNullOrEmpty(_mCommunicationPort) || _mCommunicationPort == ReaderStatus.Offline.ToString()
                                    ? ReaderStatus.Offline
                                    : Status));
            }
        }

        /// <summary>
        /// Called when an assembly can't be resolved. Used to load the CommServerProxy dll.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Assembly display names look like "Name, Version=..., Culture=...". Only the text
            // before the first comma is compared, ignoring case, so any version of CommServerProxy
            // matches.
            int comma = args.Name.IndexOf(',');
            string fileName = comma >= 0 ? args.Name.Substring(0, comma) : args.Name;
            if (fileName.ToLower().Equals("commserverproxy"))
                return LoadCommServerProxy();
            // Null tells the runtime this handler cannot supply the assembly, so other handlers or
            // the normal load failure apply.
            return null;
        }

        private static Assembly LoadCommServerProxy()
        {
            try
            {
                // Looks only next to the file of the executing plug-in assembly. A missing file or
                // any load exception gives null, and exceptions are logged.
                string newPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CommServerProxy.dll";
                if (File.Exists(newPath))
                    return Assembly.LoadFrom(newPath);
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.Error, "[LoadCommServerProxy] failed due to:", ex.Message);
            }
            return null;
        }

        ///<summary>Shutdown the reader plugin. When called the plugin should stop all access to the reader and gracefully close all ports to the device if any exists.</summary>
        ///<returns>If the Uninitialize was successful the device will be show with the correct port numbers or an empty string if no port is connected.</returns>
        public override string Uninitialize()
        {
            // Polling is stopped before the driver is shut down so a tick cannot query a closed
            // port. The stored port name is returned unchanged for the host to display.
            _tempTime.Stop();
            if (_mFilterMax != null)
                _mFilterMax.Uninitialize();

            UnsubscribeKeyboardEvents();
            Status = ReaderStatus.Offline;
            return _mCommunicationPort;
        }

        internal CommandResponse GetTemperature(object parameters)
        {
            // Goes through ExecuteCommand, so a null driver yields an Error response instead of an
            // exception.
            return (ExecuteCommand(DeviceCommand.GetTemperature, parameters));
        }

        internal CommandResponse GetTargetTemperature(object parameters)
        {
            // With no driver, the response comes back with Response unset and the default Result.
            CommandResponse response = new CommandResponse();
            if (_mFilterMax != null)
            {
                response.Response = _mFilterMax.GetTargetTemperatureString();
            }
            return response;          
        }

        ///<summary>Determine if any of the serial ports have a device connected to it.</summary>
        ///<param name="connectedDevices">Object containing information about what devices are connected to the serial ports.</param>
        ///<returns>If a device is found returns true else false.</returns>
        public override bool IsDeviceConnected(out ConnectedDevice[] connectedDevices)
        {
            List<FilterMaxVersion> versions;
            List<ConnectedDevice> devices = new List<ConnectedDevice>();
            List<string> comPortList;
            // The detector fills port names and versions as lists paired by index. Entry i of each
            // describes the same device, which the Select below relies on.
            bool result = FiltermaxDetector.IsConnected(out comPortList, out versions);
            if (result)
            {
                // Example: ports ["COM3","COM7"] with versions [F5, F3] give two entries, each
                // with its own model name from GetModelName.
                devices.AddRange(comPortList.Select((t, i) => new ConnectedDeviceInfo {mCommunication = t, mReaderModel = FiltermaxDetector.GetModelName(versions[i])}));
            }
            // When nothing is found the array is empty rather than null.
            connectedDevices = devices.ToArray();
            return (result);
        }

        ///<summary>Initialize function Initialize the plugin status and prepare it to use the serial port.</summary>
        ///<param name="communicationName">Id of the target serial port.</param>
        ///<returns>Return true if all are correct.</returns>
        public override bool Initialize(string communicationName)
        {
            bool returnVal;
            try
            {
                
                // Looks at the immediate caller's assembly name. A caller whose name contains
                // "viewcontroller" only clears the manager's current port when the driver is
                // disconnected, and gets true without any change to driver or Status.
                if(Assembly.GetCallingAssembly().GetName().Name.ToLower().Contains("viewcontroller")) // Called by the UI only to check valid serial port, dont change the status
                {
                    if (_mFilterMax !=null && !_mFilterMax.IsConnected())
                        ReaderManager.Instance.CurrentComPortName = "";
  
                    return true;
                }
               
              
                // Status goes to Offline before the attempt. If creating or initializing the
                // driver throws, it stays Offline and false is returned.
                Status = ReaderStatus.Offline;
                // A fresh driver each time, built with the current automation flag, so nothing
                // from a previous port carries over.
                _mFilterMax = new FilterMaxReader(_mAutomated); //new code allways create a new instance
                Status = _mFilterMax.Initialize(communicationName, GetVersion());
                // Rebuilt after the driver changes, because the incubator button depends on
                // whether this driver reports temperature control.
                CreateInternalCommandsList();
                _mCommunicationPort = communicationName;
                // Polling starts only after a full initialization; the constructor never starts
                // it.
                _tempTime.Start();
                returnVal = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error on Connect: " + ex.Message);
                ExceptionLogger.LogException(ex);
                returnVal = false;
            }

            return returnVal;
        }

        ///<summary>Initialize function operates the same as the string version but provides the 
        ///quick reference to the com port.  This could be faster because the it doesn't have to be
        ///to deterime what serial port the device is attached to.</summary>
        ///<param name="communication">Object referance to the targeted serial port.</param>
        ///<returns>Return true if all are correct.</returns>
        public override bool Initialize(Communication communication)
        {
            // Uses only the port name and follows the same caller check and full path as the
            // string overload.
            return Initialize(communication.Name);
        }

        ///<summary>Return the model name of the reader.</summary>
        public static string GetModelName()
        {
            return ("FilterMax");
        }

        /// <summary>
        /// Reduces the subclass version to the two settings families. F5_81_FP and F5 give F5,
        /// DTX800 and F3 give F3, and None or any other value gives F5. NewReaderSettings and
        /// GetReaderSettingsUI store the result as ReaderParameters.
        /// </summary>
        private FilterMaxVersion GetCompatibleVersion()
        {
            switch (GetVersion())
            {
                case FilterMaxVersion.F5_81_FP:
                case FilterMaxVersion.F5:
                    {
                        return FilterMaxVersion.F5;
                    }
                case FilterMaxVersion.DTX800:
                case FilterMaxVersion.F3:
                    {
                        return FilterMaxVersion.F3;
                    }
                case FilterMaxVersion.None:
                {
                    return FilterMaxVersion.F5;
                }
            }
            return FilterMaxVersion.F5;
        }

        protected abstract FilterMaxVersion GetVersion();

        ///<summary>Get Display name for UI.</summary>
        public static string GetDisplayName()
        {
            return GetModelName();
        }

        public bool IsAutomated
        {
            get { return _mAutomated; }
        }
        ///<summary>Get the physical Reader Plugin Assembly.</summary>
        public override Assembly ReaderAssembly
        {
            get { return Assembly.GetExecutingAssembly(); }
        }
        ///<summary>Unique readname name.</summary>
        public override string GetName()
        {
            return GetModelName();
        }

        ///<summary>Get the family name.</summary>
        public override string GetFamilyName()
        {
            return (Properties.Resources.FilterMaxReaderModel_FilterMax);
        }

        ///<summary>Display name of the reader.</summary>
        public override string DisplayName()
        {
            return GetModelName();
        }

        public override IEnumerable<IReaderSettingsFactory> GetSettingsFactories()
        {
            // Only one settings type, FilterMaxSettings, is offered to the host.
            var settingsFactories = new List<IReaderSettingsFactory>
                                        {
                                            new BasicReaderSettingsFactory<FilterMaxSettings>()
                                        };
            return settingsFactories;
        }

        ///<summary>Command the reader does something then returns the status.</summary>
        ///<param name="command">Enum variable that holds the a reader commands.</param>
        ///<param name="parameters">Contains information required by to perform the requested task.</param>
        ///<returns>Return response received from the reader.</returns>
        ///<see cref="DeviceCommand"/>
        public override CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            // GoOffline passes this guard even when no driver exists; every other command returns
            // Error without touching anything.
            if (command != DeviceCommand.GoOffline && _mFilterMax == null)
            {
                CommandResponse response = new CommandResponse();
                response.Result = CommandResult.Error;
                return response;
            }

            // Captured so CloseDrawer and OpenOrCloseDrawer can restore the status that held
            // before the move.
            var oldStatus = Status;
            CommandResponse temp;
            CommandResponse tReturnValue = new CommandResponse() { Result = CommandResult.Success };
            switch (command)
            {
                case DeviceCommand.StartRead:
                    // Polling is paused for the read; MCurrentReadReadStatusChanged restarts it
                    // once a status update leaves the reader in Ready.
                    _tempTime.Stop();
                    Trace.WriteLine("StartRead clicked. TempTimer stopped!");
                    return (StartRead());
                case DeviceCommand.StopRead:
                    StopRead();   
                    break;
                case DeviceCommand.GoOffline:
                    // Skipped when already Offline or simulated. Otherwise the driver is
                    // reinitialized with the Offline resource string as its port name, the
                    // commands are rebuilt, and the sliders are reloaded.
                    if (Status != ReaderStatus.Offline && !IsSimulated)
                    {
                        Status = ReaderStatus.Offline;
                        _mFilterMax.Initialize(Properties.Resources.Offline, GetVersion());
                        CreateInternalCommandsList();
                        _mFilterMax.LoadFilterSliders();
                    }
                    break;
                case DeviceCommand.OpenDrawer:
                    try
                    {
                        Status = ReaderStatus.Moving;
                        // A string parameter is split on spaces; a non-string gives an empty
                        // array. Example: "Open 2 5 true" calls OpenDrawer(2, 5, true), while null
                        // or a single word uses the plain OpenDrawer().
                        string[] position = parameters is string ? ((string)parameters).Split(new Char[] { ' ' }) : new string[0];
                        if (position.Length > 1)
                            _mFilterMax.OpenDrawer(int.Parse(position[1]), int.Parse(position[2]), bool.Parse(position[3]));
                        else
                            _mFilterMax.OpenDrawer();
                    }
                    catch (Exception ex)
                    {
                        if (!IsAutomated)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        SmpLogger.Trace(TraceEventId.Error, "[Open/Close] Open Drawer.", ex.Message);
                    }
                    finally
                    {
                        // Ends in Ready whatever the status was before, unlike the two close
                        // paths, which restore oldStatus.
                        Status = ReaderStatus.Ready;
                    }
                    break;
                case DeviceCommand.CloseDrawer:
                    try
                    {
                        Status = ReaderStatus.Moving;
                        _mFilterMax.CloseDrawer();
                    }
                    catch (Exception ex)
                    {
                        if (!IsAutomated)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        SmpLogger.Trace(TraceEventId.Error, "[Open/Close] Open Drawer.", ex.Message);
                    }
                    // Restored whether the close succeeded or failed; errors are shown only when
                    // not automated, and are always logged.
                    Status = oldStatus;
                    break;
                case DeviceCommand.OpenOrCloseDrawer:
                    try
                    {
                        Status = ReaderStatus.Moving;
                        // The choice comes from DrawerStatus, which asks the driver whether the
                        // plate carrier is at home. Home means closed, so the drawer is opened.
                        if (DrawerStatus == DrawerStatus.Open)
                        {
                            _mFilterMax.CloseDrawer();
                        }
                        else
                        {
                            _mFilterMax.OpenDrawer();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!IsAutomated)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        SmpLogger.Trace(TraceEventId.Error, "[Open/Close] Open Drawer.", ex.Message);
                    }
                    Status = oldStatus;
                    // Only this drawer command restarts polling, so a toolbar toggle resumes
                    // temperature updates.
                    _tempTime.Start();
                    break;
                case DeviceCommand.GetCommandsList:
                    // Returns the live list object, not a copy.
                    tReturnValue.Response = _mInternalReaderCommandsList;
                    break;
                case DeviceCommand.GetTemperature:
                    tReturnValue.Response = Temperature;
                    break;
                case DeviceCommand.SetTemperature:
                    // Without temperature control the command fails with Response false and no
                    // instrument call.
                    if (_mFilterMax.IsTempControlInstalled())
                    {
                        // Splits on either "," or "." so both decimal separators are accepted.
                        // Example: "37.5" gives 37 + 5/10 = 37.5, and "37,25" gives 37 + 25/100 =
                        // 37.25. Parse exceptions escape to the caller; SetTemperature catches
                        // them.
                        var splitTemp = parameters.ToString().Split(new[] { ",", "."}, StringSplitOptions.None);
                        float targetTemperature = float.Parse(splitTemp[0]);
                        if (splitTemp.Length > 1) targetTemperature += float.Parse(splitTemp[1]) / (float)Math.Pow(10, splitTemp[1].Length);
                        _mFilterMax.SetTargetTemperature(targetTemperature);
                        tReturnValue.Response = targetTemperature;
                    }
                    else
                    {
                        temp = new CommandResponse();
                        temp.Response = false;
                        temp.Result = CommandResult.Error;
                        return temp;
                    }
                    break;
                case DeviceCommand.DisableTempControl:
                    // Reports Success with Response false and sends nothing to the instrument.
                    tReturnValue.Response = false;
                    return tReturnValue;
                case DeviceCommand.SetIsInAutomationMode:
                    // parameters must be a boxed bool or the cast throws. The model flag and the
                    // driver flag are kept equal, and the ejection position is set to the opposite
                    // of the driver's flag.
                    _mAutomated = (bool)parameters;
                    _mFilterMax.IsAutomated = (bool)parameters;
                    FilterMax.SetEjectionPosition(!FilterMax.IsAutomated);
                    break;
                case DeviceCommand.Abort:
                    // Abort always reports Error and does not touch the current read; stopping a
                    // read goes through StopRead.
                    temp = new CommandResponse();
                    temp.Response = false;
                    temp.Result = CommandResult.Error;
                    return temp;
            }

            return tReturnValue;
        }


        /// <summary>
        /// The down and up executors become CommandStart and CommandStop, and the click executor
        /// becomes CommandExecute. Every caller passes the same URI for both images and null for
        /// down and up.
        /// </summary>
        private static InternalReaderCommand CreateNewReaderCommand(string name, string caption, ButtonSize size, object commandClick, object commandDown, object commandUp, int position, double width, string smallImageUri, string largeImageUri)
        {
            var result = new InternalReaderCommand(name, caption)
               {
                   LargeImage = smallImageUri,
                   SmallImage = largeImageUri,
                   ButtonSize = size,
                   CommandExecute = commandClick,
                   CommandStop = commandUp,
                   CommandStart = commandDown,
                   CommandPosition = position,
                   Width = width
               };
            return result;
        }

        /// <summary>
        /// Runs the modal temperature dialog with polling stopped and the busy flag set, so ticks
        /// skip the instrument. finally undoes both even if the dialog throws, and the result is
        /// always Success.
        /// </summary>
        private CommandResponse TemperatureControl(object parameters)
        {
            try
            {
                _tempTime.Stop();
                _readerIsBusyButDontShowTheStateOnToolbarButtons = true;
                var tempInfoUI = new TemperatureControlViewModel(this);
                var temperatureWindow = new TemperatureControlDialog(tempInfoUI)
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                };
                temperatureWindow.ShowDialog();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error: " + e.Message);
                ExceptionLogger.LogException(e);
            }
            finally
            {
                _readerIsBusyButDontShowTheStateOnToolbarButtons = false;
                _tempTime.Start();
            }
            return new CommandResponse { Result = CommandResult.Success };
        }

        private CommandResponse InstrumentInfo(object parameters)
        {
            // Monitor locks are re-entrant, so this keeps other threads out while the dialog is
            // open but does not block a second call on the same thread.
            lock (mInfoUiLock)
            {
                try
                {
                    // Busy disables every toolbar command through OnStatusChanged while the dialog
                    // is up. finally returns to Ready whatever the earlier status was.
                    Status = ReaderStatus.Busy;
                    if (!IsSimulated)
                    {
                        // For a real instrument, sliders are refreshed before the dialog and the
                        // driver is refreshed again after it closes. Simulation skips both.
                        FilterMax.RefreshAndLoadSliders();
                    }
                    var tempInfoUI = new FilterMaxInfoViewModel(this);
                    var instrumentInfoWindow = new InstrumentInfoUI(tempInfoUI)
                    {
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                        Title = Properties.Resources.Instrument_Information
                    }; 
                    instrumentInfoWindow.ShowDialog();
                    if (!IsSimulated) FilterMax.Refresh();
                }
                catch (Exception e)
                {
                    Trace.WriteLine("InstrumentInfoUI: " + e.Message);
                }
                finally
                {
                    Status = ReaderStatus.Ready;
                }
            }
            return new CommandResponse { Result = CommandResult.Success };
        }

        public CommandResponse OpenOrCloseDrawer(object parameters)
        {
            // The toolbar parameter is ignored; the toggle decides the direction from the plate
            // carrier position.
            return ExecuteCommand(DeviceCommand.OpenOrCloseDrawer, null);
        }

        public CommandResponse OpenOrCloseExcitationSlider(object parameters)
        {
            // The first call ejects, because the field starts Closed. If the driver call throws,
            // the field is not flipped and the exception reaches the caller.
            if (_mUpperDrawerStatus == DrawerStatus.Closed)
            {
                _mFilterMax.EjectExcitationFilters();
                UpperDrawerStatus = DrawerStatus.Open;
            }
            else
            {
                _mFilterMax.LoadExcitationFilters();
                UpperDrawerStatus = DrawerStatus.Closed;
            }
            return new CommandResponse { Response = _mUpperDrawerStatus };
        }

        public CommandResponse OpenOrCloseEmissionSlider(object parameters)
        {

            // Same toggle as the excitation slider, using the lower state field and the emission
            // filter calls.
            if (_mLowerDrawerStatus == DrawerStatus.Closed)
            {
                _mFilterMax.EjectEmissionFilters();
                LowerDrawerStatus = DrawerStatus.Open;
            }
            else
            {

                _mFilterMax.LoadEmissionFilters();
                LowerDrawerStatus = DrawerStatus.Closed;
            }
            return new CommandResponse { Response = _mLowerDrawerStatus };
        }
    
        public override IInternalReaderCommandsList GetCommandsList()
        {
            // Called on every request, but the subscription flag attaches the key handlers only
            // once.
            SubscribeKeyboardEvents(); 
            return _mInternalReaderCommandsList;
        }
        protected CommandResponse OpenInstrumentSettings(object parameters)
        {
            // Target of the hidden Instrument command, which the Ctrl+Alt+Shift handlers make
            // visible.
            FilterMax.ShowSettingsDialog();
            return new CommandResponse { Result = CommandResult.Success };
        }

        protected virtual void CreateInternalCommandsList()
        {
            // Emptied first, so a rebuild replaces the commands instead of adding them again.
            _mInternalReaderCommandsList.GetCommandsList().Clear();
            CommandExecutor executor;

            // Order added: the hidden settings command, a separator, the incubator button when
            // temperature control exists, the drawer toggle, and the info button.
            const string setInstrumentCommandId = "OpenSettings";
            const string setInstrumentCommandLabel = "Instrument";
            const ButtonSize setInstrumentSize = ButtonSize.Small;
            InternalReaderCommand command;
            command = CreateNewReaderCommand(setInstrumentCommandId, setInstrumentCommandLabel, setInstrumentSize, new CommandExecutor { Execute = OpenInstrumentSettings }, null, null, (int)DrawerPosition.Right, 0, "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png", "/SoftMaxPro.ReadersCommon;component/Resources/Settings.png");
            command.Shortcut = ConstChatWindowShortcut;
            // Starts hidden; MainWindowKeyDown shows it while all three modifiers are held, and
            // MainWindowKeyUp hides it again.
            command.IsVisible = false;
            _mInternalReaderCommandsList.AddInternalCommand(command);

            var separator = new InternalReaderSeparator("Separator1") { CommandPosition = 0, Group = CommandGroup.Instrument };
            _mInternalReaderCommandsList.AddInternalCommand(separator);

            // Depends on the current driver, which is why every place that replaces or
            // reinitializes the driver rebuilds this list.
            if (_mFilterMax.IsTempControlInstalled())
            {
                const string incubator = "Incubator";
                string incubatorLabel = ReadersCommon.Properties.Resources.Incubator;
                const ButtonSize incubatorSize = ButtonSize.Large;

                executor = new CommandExecutor
                {
                    Execute = TemperatureControl,
                };
                command = CreateNewReaderCommand(incubator, incubatorLabel, incubatorSize, executor, null, null, (int)DrawerPosition.Left, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png", "/SoftMaxPro.ReadersCommon;component/Resources/Incubator.png");
                command.Group = CommandGroup.Instrument;
                command.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.Incubator, ReadersCommon.Properties.Resources.IncubatorToolTipContent);
                _mInternalReaderCommandsList.AddInternalCommand(command);
            }

            const string openCloseCommandId = "InternalDrawer";
            string openClosecommandLabel = Properties.Resources.DrawerOpen;
            const ButtonSize openCloseSize = ButtonSize.Large;

            executor = new CommandExecutor
            {
                Execute = OpenOrCloseDrawer,
            };
            command = CreateNewReaderCommand(openCloseCommandId, openClosecommandLabel, openCloseSize, executor, null, null, (int)DrawerPosition.Left, 90, "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png", "/SoftMaxPro.ReadersCommon;component/Resources/Open-Close.png");
            command.Group = CommandGroup.Instrument;
            command.ToolTip = new CommandToolTip(ReadersCommon.Properties.Resources.DrawerOpen, ReadersCommon.Properties.Resources.OpenCloseDrawerToolTipContent);
            _mInternalReaderCommandsList.AddInternalCommand(command);

            const string instrumentInfoCommandId = "Info";
            string instrumentInfoCommandLabel = Properties.Resources.InstrumentInfo;
            const ButtonSize instrumentInfoSize = ButtonSize.Small;

            executor = new CommandExecutor
            {
                Execute = InstrumentInfo,
            };
            command = CreateNewReaderCommand(instrumentInfoCommandId, instrumentInfoCommandLabel, instrumentInfoSize, executor, null, null, (int)DrawerPosition.Left, 0, "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png", "/SoftMaxPro.ParadigmPlugIn;component/Resources/Info.png");
            command.ToolTip = new CommandToolTip(ParadigmPlugIn.Properties.Resources.InstrumentInfo, ParadigmPlugIn.Properties.Resources.InstrumentInfoToolTipContent);
            _mInternalReaderCommandsList.AddInternalCommand(command);

            // New commands start enabled only if the reader is already Ready; later changes come
            // through SetCommandsState.
            _mInternalReaderCommandsList.SetAllIsEnabled(Status == ReaderStatus.Ready);
        }

        public override object GetReaderConfigUI()
        {
            // Creates ConfigUI by reflection from this plug-in's assembly, passing this model as
            // the single constructor argument.
            return
                ReaderAssembly.CreateInstance(typeof(ConfigUI).FullName, false, BindingFlags.CreateInstance, null,
                          new object[] { this }, null, null);
        }
        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            // The base handler runs first, then every command is enabled for Ready and disabled
            // for any other status.
            base.OnStatusChanged(e);
            SetCommandsState(e.NewReaderStatus);
        }
        private void SetCommandsState(ReaderStatus newStatus)
        {
            bool state = newStatus == ReaderStatus.Ready;
            _mInternalReaderCommandsList.SetAllIsEnabled(state);
        }

        public override Uri GetReaderConnectedImageUri()
        {
              // Simulation always shows the gray image. Ready, Reading, Busy and Moving show the
              // on image, and any other status, such as Offline, shows off.
              if (IsSimulated)
                return new Uri(@"/SoftMaxPro.FilterMaxPlugIn;component/Resources/FilterMax_gray.png", UriKind.RelativeOrAbsolute);
            switch (Status)
            {
                case ReaderStatus.Ready:
                case ReaderStatus.Reading:
                case ReaderStatus.Busy:
                case ReaderStatus.Moving:
                    return new Uri(@"/SoftMaxPro.FilterMaxPlugIn;component/Resources/FilterMax_on.png", UriKind.RelativeOrAbsolute);
            }
            return new Uri(@"/SoftMaxPro.FilterMaxPlugIn;component/Resources/FilterMax_off.png", UriKind.RelativeOrAbsolute);
        }

        public override double GetMinimumTemperature()
        {
            // Lower bound of 15 used by ValidateSetTemperatureParameters; the maximum of 45 is its
            // upper bound.
            return 15;
        }
        public override double GetMaximumTemperature()
        {
            return 45;
        }

        public override ReaderSettingsBase NewReaderSettings(SettingsType settingsType)
        {
            // settingsType is not used; every request produces FilterMaxSettings bound to the
            // current driver by SetMethods.
            FilterMaxSettings settings = new FilterMaxSettings();
            SetMethods(settings);
            settings.ReaderParameters = GetCompatibleVersion().ToString();
            // The pane view model is constructed with the settings and this model, and the
            // reference is not kept here.
            new FilterMaxSettingsPaneViewModel(settings, this);
            return settings;
        }

        public override ReaderSettingsBase GetReaderSettings()
        {
            return (MCurrentReaderSettings);
        }

        public override void SetReaderSettings(ReaderSettingsBase inReaderSettings)
        {
            MCurrentReaderSettings = inReaderSettings as FilterMaxSettings;
        }

        public override ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify)
        {
            // A fresh settings object is built first so values can be copied into one already
            // bound to this driver.
            ReaderSettingsBase settingsBase = NewReaderSettings(readerSettingsToModify.SettingsType);


            ReaderSettingsBase newSettings;
            try
            {
                newSettings = settingsBase.ExtractValuesFromExistingReaderSettings(readerSettingsToModify);
            }
            catch
            {
                // Any exception during extraction is treated like a null result and leads to the
                // fallback below.
                newSettings = null;
            }
            if (newSettings == null)
            {
                // Conversion errors, if recorded, are sent as a reader message. Then an unbound
                // default FilterMaxSettings replaces the failed result.
                if (!string.IsNullOrEmpty((settingsBase as FilterMaxSettings).GetConvertErrors))
                    OnReaderMessage(
                        new ReaderMessageEventArgs("Error converting protocol:\r\n" + (settingsBase as FilterMaxSettings).GetConvertErrors));
                newSettings = new FilterMaxSettings();
            }

            FilterMaxSettings filtermaxSettings = newSettings as FilterMaxSettings;
            // Bound again because newSettings may be a different instance from settingsBase.
            SetMethods(filtermaxSettings);
            filtermaxSettings.ReaderParameters = GetCompatibleVersion().ToString();

            var settingsWindow = GetSettingsUIWindow(newSettings, filtermaxSettings);

            // The window must implement ISettingsEditor or this cast throws.
            ReaderSettingsUIWrapper result = new ReaderSettingsUIWrapper((ISettingsEditor)settingsWindow);
            return result;
        }

        private object GetSettingsUIWindow(ReaderSettingsBase settingsToModify, IParadigmFilterMaxReaderSettings filtermaxSettings)
        {
            object settingsWindow;
            List<int> unDefinedSlides;
            // The full editor is used only when every slide the settings select is known to the
            // driver. Otherwise a message window is shown instead.
            if (_mFilterMax.AreSelectedSlidesDefined(filtermaxSettings, out unDefinedSlides))
                settingsWindow = new SettingsWindow(settingsToModify as FilterMaxSettings, this);
            else
            {
                // Both carrier pools empty gives the generic no-slides message. Otherwise the
                // message lists the slide ids collected in unDefinedSlides.
                if(_mFilterMax.DirectAccess.Config.EmCarrierPool.Count == 0 && _mFilterMax.DirectAccess.Config.ExCarrierPool.Count == 0)
                {
                    settingsWindow = new SettingsWindowMessage(Properties.Resources.NoFilterSlidesDefined, this);
                }
                else
                {
                    settingsWindow = new SettingsWindowMessage(_mFilterMax.GetSlidesUndefinedMessage(unDefinedSlides), this);
                }
            }

            return settingsWindow;
        }

        public override bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
        {
            // True only when the runtime type is exactly FilterMaxSettings; subclasses are
            // rejected.
            return !(readerSettings.GetType() != typeof(FilterMaxSettings));
        }

        public override object GetReaderCalibrationUI()
        {
            return null;
        }

        public override bool ApplyReaderConfig(object configUi)
        {
            ConfigUI settingsUi = configUi as ConfigUI;
            if (settingsUi != null)
            {
                // The alias is set first, then IsSimulated, whose setter recomputes Status. Any
                // object that is not a ConfigUI is ignored, yet true is still returned.
                SetAlias(settingsUi.SelectedInstrument);
                IsSimulated = settingsUi.EnableSimulation;
            }
            return true;
        }

        public override void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {
        }

        public override string FirmwareVersion
        {
            get
            {
                // In simulation the driver is not asked for its firmware version.
                if (IsSimulated)
                    return "Simulated";
                return _mFilterMax.FirmwareVersion;
            }
        }

        public override ReaderStatus Status
        {
            get { return _mStatus; }
            protected set
            {
                // The arguments are built before the field is overwritten, so they carry both new
                // and old status. The event is raised even when the value does not change.
                var args = new StatusChangedEventArgs(value, _mStatus);
                _mStatus = value;
                OnStatusChanged(args);
            }
        }

        public IFilterMaxReader FilterMax
        {
            get
            {
                return (_mFilterMax);
            }
        }

        internal CommandResponse SetTemperature(object parameters)
        {
            try
            {
                // Any exception from ExecuteCommand, such as a failed number parse, is reported
                // (as a message box unless automated) and turned into an Error response.
                return (ExecuteCommand(DeviceCommand.SetTemperature, parameters));
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error: " + e.Message);
                if(!IsAutomated)
                    MessageBox.Show(e.Message, "Error");
            }
            return new CommandResponse() { Result = CommandResult.Error };
        }

        public string Cartridge { get; set; }

        public string Method { get; set; }

        public override string Temperature
        {
            get
            {
                // Only a connected driver is queried. Without one, the cached string is returned,
                // which starts as "25".
                if (_mFilterMax != null && _mFilterMax.IsConnected())
                {
                    if (_mFilterMax.IsTempControlInstalled())
                        Temperature = _mFilterMax.TempControlCurrentTemperature.ToString("0.0");
                    else _mTemperatureString = string.Empty;
                }
                return _mTemperatureString;
            }
            protected set
            {
                _mTemperatureString = value;
                var temperatureArgs = new TemperatureChangedEventArgs(value);
                OnTemperatureChanged(temperatureArgs);
            }
        }

        internal bool ValidateSetTemperatureParameters(object parameters)
        {
            // Only a boxed double is accepted, so a boxed int 37 returns false. 0 is always valid,
            // and other values must lie in 15..45 inclusive: 10.0 fails and 37.0 passes.
            if (parameters is double)
            {
                double temp = (double)parameters;
                return ((temp == 0) || ((temp >= GetMinimumTemperature()) && (temp <= GetMaximumTemperature())));
            }
            return false;
        }

        public override DrawerStatus DrawerStatus
        {
            // Read from the driver on every access. The setter ignores its value, so the base
            // class cannot overwrite this state.
            get { return FilterMax.IsPlateCarrierInHomePosition() ? DrawerStatus.Closed : DrawerStatus.Open;}
            protected set { }
        }

        public DrawerStatus UpperDrawerStatus
        {
            get { return _mUpperDrawerStatus; }
            protected set { _mUpperDrawerStatus = value; }
        }

        public DrawerStatus LowerDrawerStatus
        {
            get { return _mLowerDrawerStatus; }
            protected set{ _mLowerDrawerStatus = value; }
        }

        public string SerialNumber()
        {
            return _mFilterMax.SerialNumber();
        }

        public bool AreExcitationFiltersInserted()
        {
            return (_mFilterMax.AreExcitationSlidersPresent());
        }

        public bool AreEmissionFiltersInserted()
        {
            return (_mFilterMax.AreExcitationFiltersInserted());
        }

        public int ExcitationFilterID()
        {
            return (_mFilterMax.ExcitationFilterID());
        }

        public int EmissionFilterID()
        {
            return (_mFilterMax.EmissionFilterID());
        }

        public uint DeviceType()
        {
            // Forwards the device type from the driver's V2 configuration.
            return (_mFilterMax.V2ConfigDeviceType());
        }

        public string PICVersion()
        {
            return (_mFilterMax.PICVersion());
        }

        private CommandResponse StartRead()
        {
            try
            {
                // Reading is set before the read is built, which disables the toolbar while the
                // read is being set up.
                Status = ReaderStatus.Reading;
                // The model passes itself as the IDataReady sink, so the read's data notifications
                // come back through DataReadyEvent.
                _mCurrentRead = _mFilterMax.SetupNewRead(MCurrentReaderSettings, this);
                // Handlers are attached to each new read object, so status and temperature updates
                // from the current read reach this model.
                _mCurrentRead.ReadStatusChanged += MCurrentReadReadStatusChanged;
                _mCurrentRead.TemperatureChanged += MCurrentReadTemperatureChanged;
                // A read that refuses to start returns the reader to Ready and reports Error
                // without raising ReaderStarted.
                if (!_mCurrentRead.StartRead(null))
                {
                    Status = ReaderStatus.Ready;
                    return (new CommandResponse { Result = CommandResult.Error });
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Reading failed: " + e.Message);
                ExceptionLogger.LogException(e);
                if (!IsAutomated)
                {
                    // Outside automation the user is notified through the interaction service; the
                    // error is always logged, and the status goes back to Ready.
                    var test = InteractionService.Generate();
                    test.NotifyUser(e.Message, ResourceReader.Resources.Text.GetText("Error"));
                }
                Status = ReaderStatus.Ready;
                return (new CommandResponse { Result = CommandResult.Error });
            }
            // ReaderStarted is raised only after the read has actually started.
            var args = ReadHelper.GetStartReadEventArgs(MCurrentReaderSettings, _mCurrentRead, _mFilterMax);
            OnReaderStarted(args);
            return(new CommandResponse { Result = CommandResult.Success });
        }

        private void MCurrentReadTemperatureChanged(object sender, TemperatureChangedEventArgs e)
        {
            OnTemperatureChanged(e);
        }

        private void MCurrentReadReadStatusChanged(ReadStatus status, string message)
        {
            // Every read state change is logged, whatever its kind.
            SmpLogger.Trace(TraceEventId.Error, "[Plate/Cuvette] ReadStatus changed to " + status.ToString(), "");
            // Stopped on every state change; only the final check in this method restarts it, when
            // the status ends in Ready.
            _tempTime.Stop();
            // Messages containing "Command canceled" are not shown. Other non-empty messages are
            // shown unless automated, after instrument-missing texts are replaced by the localized
            // not-found message and Status is set Offline.
            if (!String.IsNullOrEmpty(message) && !message.Contains("Command canceled"))
            {
                if (message =="FT_IO_ERROR" || message.StartsWith("Device is not controlled"))
                {
                    message = ResourceReader.Resources.Text.GetText("InstrumentNotFound");
                    Status = ReaderStatus.Offline;
                }
                if(!IsAutomated)
                    MessageBox.Show(message, "SoftMax Pro", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            switch (status)
            {
                // Failed and Aborted go to Ready, and only Aborted also signals completion with
                // null. Computing maps to Reading, Loading to Moving, and Reading to Busy.
                case ReadStatus.Failed:
                    Status = ReaderStatus.Ready;
                    break;
                case ReadStatus.Computing:
                    Status = ReaderStatus.Reading;
                    break;
                case ReadStatus.Aborted:
                    Status = ReaderStatus.Ready;
                    OnReadCompleted(null);
                    break;
                case ReadStatus.Loading:
                    Status = ReaderStatus.Moving;
                    break;
                case ReadStatus.Reading:
                    Status = ReaderStatus.Busy;
                    break;
                // Any other state is treated as completion: Moving while ReadCompleted is raised,
                // then Ready.
                default:
                    Status = ReaderStatus.Moving;
                    OnReadCompleted(null);
                    Status = ReaderStatus.Ready;
                    break;
            }
            // Polling resumes only when the read left the reader in Ready.
            if (Status == ReaderStatus.Ready)
            {
                _tempTime.Start();
            }
        }

        private void StopRead()
        {
            // Before any read has been set up there is nothing to stop.
            if (_mCurrentRead == null)
                return;
 
            _mCurrentRead.StopRead();
        }

        #endregion

        /// <summary>
        /// Public method for sending the message.
        /// </summary>
        /// <param name="msg"></param>
        public void SendMessage(String msg)
        {
            // Wraps the text so the host receives it as a reader message event.
            var readerMsg = new ReaderMessageEventArgs(msg);
            OnReaderMessage(readerMsg);
        }

        private void SetMethods(IParadigmFilterMaxReaderSettings filtermaxSettings)
        {
            // Binds the settings to the current driver and its technique list. With no techniques,
            // nothing else is changed.
            filtermaxSettings.ParadigmReader = FilterMax;
            filtermaxSettings.SupportedMethods = FilterMax.GetAllTechniques();
            if (filtermaxSettings.SupportedMethods == null || filtermaxSettings.SupportedMethods.Length == 0)
                return;

            // The selected method is kept when any driver method has that measurement technique.
            // Otherwise the first cartridge method is chosen.
            if (_mFilterMax.GetAllMethods().Any(selMeth => selMeth.MeasTech == filtermaxSettings.SelectedMethod))
            {
                return;
            }
            MeasureTech technology;
            filtermaxSettings.DetectMethod = _mFilterMax.GetFirstCartridgeMethod(filtermaxSettings.SupportedMethods, out technology);

            bool currentState = filtermaxSettings.IsLoadedFromDisk;
            // IsLoadedFromDisk is cleared only for the SetMethod call and then restored to its
            // previous value.
            filtermaxSettings.IsLoadedFromDisk = false;


            filtermaxSettings.SetMethod(technology);

            filtermaxSettings.IsLoadedFromDisk = currentState;
        }

        /// <summary>
        /// Sets the Name for this reader
        /// </summary>
        /// <param name="instrumentInfo"></param>
        public void SetAlias(InstrumentInfo instrumentInfo)
        {
            // A null InstrumentInfo leaves the current name unchanged.
            if (instrumentInfo != null)
                _mInstrumentName = instrumentInfo.Name;
        }

        /// <summary>
        /// Returns the Name of this reader
        /// </summary>
        public string CurrentInstrument
        {
            get { return (_mInstrumentName); }
        }

        /// <summary>
        /// Forwards the data ready notification of the current read.
        /// </summary>
        /// <param name="e"></param>
        public void DataReadyEvent(DataReadyEventArgs e)
        {
            // IDataReady implementation; the current read reaches it because StartRead passes this
            // model to SetupNewRead.
            OnDataReady(e);
        }
        #region Add internal Chat window
        /// <summary>
        /// Guards against attaching the key handlers twice and lets Uninitialize detach only what
        /// was attached.
        /// </summary>
        private bool _mKeyboardEventsSubscribed;
        private readonly object mInfoUiLock = new object();

        private void SubscribeKeyboardEvents()
        {
            // If there is no application or main window yet, nothing is attached and the flag
            // stays false, so the next GetCommandsList call tries again.
            if (!_mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
            {
                _mKeyboardEventsSubscribed = true;
                Application.Current.MainWindow.KeyDown += MainWindowKeyDown;
                Application.Current.MainWindow.KeyUp += MainWindowKeyUp;
            }
        }

        private void UnsubscribeKeyboardEvents()
        {
            // Does nothing when the main window is gone, which also leaves the flag set.
            if (_mKeyboardEventsSubscribed && Application.Current != null && Application.Current.MainWindow != null)
            {
                _mKeyboardEventsSubscribed = false;
                Application.Current.MainWindow.KeyDown -= MainWindowKeyDown;
                Application.Current.MainWindow.KeyUp -= MainWindowKeyUp;
            }
        }

        private void MainWindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any key pressed while Ctrl, Shift and Alt are all down shows the hidden command.
            // Handled stays false so the key still reaches other handlers.
            if (IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice) && IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(ConstChatWindowShortcut, true);
            }
            e.Handled = false;
        }

        private void MainWindowKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The command is hidden as soon as any one of the three modifiers is released.
            if (!IsCtrlKeyDown(e.KeyboardDevice) || !IsShiftKeyDown(e.KeyboardDevice) || !IsAltKeyDown(e.KeyboardDevice))
            {
                SetIsVisibleForShortcut(ConstChatWindowShortcut, false);
            }
            e.Handled = false;
        }

        private static bool IsCtrlKeyDown(System.Windows.Input.KeyboardDevice keyBoardDevice)
        {
            // Either the left or the right key counts; the Shift and Alt checks below follow the
            // same rule.
            return (keyBoardDevice.IsKeyDown(Key.LeftCtrl) || keyBoardDevice.IsKeyDown(Key.RightCtrl));
        }

        private static bool IsShiftKeyDown(System.Windows.Input.KeyboardDevice keyBoardDevice)
        {
            return (keyBoardDevice.IsKeyDown(Key.LeftShift) || keyBoardDevice.IsKeyDown(Key.RightShift));
        }

        private static bool IsAltKeyDown(System.Windows.Input.KeyboardDevice keyBoardDevice)
        {
            return (keyBoardDevice.IsKeyDown(Key.LeftAlt) || keyBoardDevice.IsKeyDown(Key.RightAlt));
        }

        private void SetIsVisibleForShortcut(string shortcut, bool isVisible)
        {
            // Delegates to the list, which shows or hides every command tagged with this shortcut
            // string.
            if (_mInternalReaderCommandsList != null) _mInternalReaderCommandsList.SetIsVisibleForShortcut(shortcut, isVisible);
        }

        #endregion Add internal Chat window
    }

}
