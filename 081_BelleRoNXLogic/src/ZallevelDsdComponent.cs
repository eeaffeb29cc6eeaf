/*
 * Connects a ZallevelDsdManager to the application as a logic component and exposes its
 * calibration, filter and illumination state as parameters and commands. Initialize creates the
 * manager, registers it as the background handler, builds the commands and status parameters,
 * loads persisted values and subscribes to camera changes. Shutdown undoes the subscriptions and
 * releases the timer. While the calibration is valid, a timer refreshes the status text, with each
 * tick posted back through AppContext. When the active camera changes, the confocal and widefield
 * commands are rebound to the protocol's ZallevelProcessingModeEnum parameter, if there is one. A
 * second class implements the same interfaces with inert members.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.ComponentModel.Composition.Hosting;
using BelleRo.Acquisition;
using BelleRo.CacheManager;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.PersistentStorage;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Holds one ZallevelDsdManager created in Initialize. Most IZallevelDsdComponent members read
    /// from or forward to it, so they rely on Initialize having run.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ZallevelDsdComponent : ParameterSuite, IZallevelDsdComponent, ILogicComponent, IDisposable
    {
        #region ILogicComponent implementation
        public string UniqueId
        {
            get { return "BelleRoComponent.ZallevelDsdComponent"; }
        }

        /// <summary>
        /// Set to true at the end of Initialize and to false in Shutdown. Both methods check it, so
        /// a second Initialize, or a Shutdown without Initialize, throws.
        /// </summary>
        public bool IsComponentActive
        {
            get; private set;
        }

        public ParameterSuite ConfigurationSettings
        {
            get { return null; } // This component has no settings
        }

        public string ConfigurationSettingsPropertyName
        {
            get { return ApplicationLogic.ZallevelSettings; }
        }

        #endregion

        public ZallevelDsdComponent()
            : base("ZallevelDsdComponent")
        {
        }

        /// <summary>
        /// Must run once before members that use the manager. The two status parameters are filled
        /// directly after creation, so they hold values before any change of the manager's
        /// calibration state triggers their handlers.
        /// </summary>
        public void Initialize(CompositionContainer container)
        {
            s_log.Info("AcquisitionComponent: Initialization");
            if (IsComponentActive)
            {
                throw new LogicFailureException("The ZallevelDsdComponent should not be initialized multiple times.");
            }

            Clear();

            _zallevelDsdManager = new ZallevelDsdManager();
            // Background correction may be absent, in which case the manager is not registered as
            // its handler.
            if(ApplicationLogic.Acquisition.BackgroundCorrection != null) 
                ApplicationLogic.Acquisition.BackgroundCorrection.SetBackgroundHandler(_zallevelDsdManager);

            ZallevelAcquireCalibration = CommandParameter.Create(this, "ZallevelAcquireCalibration", UserStrings.ZallevelAcquireCalibrationDisplayName, UserStrings.ZallevelAcquireCalibrationDescription, _CalibrateAlignment);
            // The calibrate command is modifiable only as far as the manager's CanCalibrateNow
            // allows.
            ZallevelAcquireCalibration.AddModifiableDependencyOn(_zallevelDsdManager.CanCalibrateNow);

            ZallevelSetProcessingModeToConfocal = CommandParameter.Create(this, "ZallevelSetProcessingModeToConfocal", UserStrings.ZallevelSetProcessingModeToConfocalDisplayName, UserStrings.ZallevelSetProcessingModeToConfocalDescription, _SetProcessingModeToConfocal);

            ZallevelSetProcessingModeToWidefield = CommandParameter.Create(this, "ZallevelSetProcessingModeToWidefield", UserStrings.ZallevelSetProcessingModeToWidefieldDisplayName, UserStrings.ZallevelSetProcessingModeToWidefieldDescription, _SetProcessingModeToWidefield);

            CalibrationStatus = ValueParameter<CalibrationState>.Create(this, "CalibrationStatus", UserStrings.ZallevelCalibrationStatusDisplayName, UserStrings.ZallevelCalibrationStatusDescription, CalibrationState.Unknown);
            CalibrationStatusText = ValueParameter<string>.Create(this, "CalibrationStatusText", UserStrings.ZallevelCalibrationStatusDisplayName, UserStrings.ZallevelCalibrationStatusDescription, string.Empty);
            // Both status parameters track the manager's calibration state and are refreshed by
            // their handlers whenever that state changes.
            CalibrationStatus.AddDependencyOn(_zallevelDsdManager.CurrentCalibrationState, _HandleStatusWhenCalibrationStateChanged);
            CalibrationStatusText.AddDependencyOn(_zallevelDsdManager.CurrentCalibrationState, _HandleStatusTextWhenCalibrationStateChanged);

            _UpdateCalibrationState();
            _UpdateCalibrationStateText();

            // Both illumination names persist, with "< None >" as the default. The
            // IlluminationSetting properties below resolve these names back into settings.
            BackgroundCorrectionIlluminationSettingName = 
                ValueParameter<String>.Create(this, "BackgroundCorrectionIlluminationSettingName", string.Empty, string.Empty, Facets.Persistent | Facets.Optional, "< None >");
            _CalibrationIlluminationSettingName = ValueParameter<String>.Create(this, "CalibrationIlluminationSettingName", string.Empty, string.Empty, Facets.Persistent | Facets.Optional, "< None >");

            // Persisted values are loaded only when UemStorage is initialized; otherwise the
            // defaults above remain.
            if (UemStorage.IsInitialized) UemStorage.LoadAndTrackConfiguration(this, true);

            // Created with no due time, so it does not fire until _UpdateCalibrationStateText
            // schedules it. The call above ran while this field was still null and therefore did
            // not schedule it.
            _timerToUpdateCalibrationStateText = new Timer(_HandleTimerToUpdateCalibrationStateText);

            _SubscribeToEvents();

            // Set last, so an exception earlier in Initialize leaves the component inactive.
            IsComponentActive = true;
        }

        /// <summary>
        /// Only the active-camera event is subscribed here. The handler for that event makes the
        /// per-camera subscription to the processing-mode parameter.
        /// </summary>
        private void _SubscribeToEvents()
        {
            AcquisitionManager.ActiveCameraChanged += _HandleActiveCameraChangedEvent;
        }

        private void _UnsubscribeFromEvents()
        {
            AcquisitionManager.ActiveCameraChanged -= _HandleActiveCameraChangedEvent;
        }

        /// <summary>
        /// _processingModeEnumParameter remembers the exact instance that was subscribed.
        /// Unsubscribing therefore detaches from it even if the active protocol now yields a
        /// different parameter.
        /// </summary>
        private void _SubscribeToProcessingModeEnumParameter()
        {
            if (_ZallevelProcessingModeEnumParameter != null)
            {
                // Subscribe
                _processingModeEnumParameter = _ZallevelProcessingModeEnumParameter;
                _processingModeEnumParameter.ValuePropertyChanged += _HandleProcessingModeValuePropertyChanged;
            }
        }

        /// <summary>
        /// Does nothing when nothing is subscribed. Otherwise it detaches the handler and forgets
        /// the instance, so a second call does not detach again.
        /// </summary>
        private void _UnsubscribeFromProcessingModeEnumParameter()
        {
            if (_processingModeEnumParameter != null)
            {
                // Unsubscribe
                _processingModeEnumParameter.ValuePropertyChanged -= _HandleProcessingModeValuePropertyChanged;
                _processingModeEnumParameter = null;
            }
        }

        /// <summary>
        /// Looks the entry up again on every read from the active protocol's camera settings, and
        /// returns null when no entry with that id exists.
        /// </summary>
        private ProtocolCameraParameter _ZallevelProcessingModeEnumParameter
        {
            get
            {
                var cameraSettings = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol.ChannelSeries.CameraSettingsCollection;
                if (cameraSettings.ContainsId("ZallevelProcessingModeEnum"))
                {
                    return cameraSettings["ZallevelProcessingModeEnum"].CameraParameter;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Rebinds everything tied to the previous camera in this order: drop the old subscription,
        /// set whether the mode commands can be modified, replace their dependencies, then
        /// subscribe to the parameter found now.
        /// </summary>
        void _HandleActiveCameraChangedEvent(object sender, EventArgs e)
        {
            _UnsubscribeFromProcessingModeEnumParameter();

            var processingModeParam = _ZallevelProcessingModeEnumParameter;
            // The two mode commands are only modifiable when the active protocol's camera settings
            // hold an ZallevelProcessingModeEnum entry.
            bool visible_enabled = (processingModeParam != null);
            ZallevelSetProcessingModeToConfocal.SetIsModifiable(visible_enabled);
            ZallevelSetProcessingModeToWidefield.SetIsModifiable(visible_enabled);

            DynamicEnumParameter dynamicEnumParam = null;
            // The parameter's value is followed as a dependency only when it is a
            // DynamicEnumParameter; any other value leaves the commands without a dependency.
            if (processingModeParam != null && processingModeParam.Value != null)
                dynamicEnumParam = processingModeParam.Value as DynamicEnumParameter;

            // Stale dependencies from the previous camera are removed; with no dynamic enum value
            // there is nothing new to follow.
            ZallevelSetProcessingModeToConfocal.ClearAllDependencies();
            ZallevelSetProcessingModeToWidefield.ClearAllDependencies();
            if (dynamicEnumParam != null)
            {
                ZallevelSetProcessingModeToConfocal.AddModifiableDependencyOn(dynamicEnumParam);
                ZallevelSetProcessingModeToWidefield.AddModifiableDependencyOn(dynamicEnumParam);
            }

            _SubscribeToProcessingModeEnumParameter();
        }

        /// <summary>
        /// Hides the command for the mode already selected. Value 0 leaves only the widefield
        /// command visible, value 1 leaves only the confocal one, and any other value shows both.
        /// Sender and arguments are unused, which is why PostInitialize can call it with nulls.
        /// </summary>
        void _HandleProcessingModeValuePropertyChanged(Object sender, ValuePropertyChangedEventArgs e)
        {
            var param = _ZallevelProcessingModeEnumParameter;
            if(param != null)
            {
                var modeVal = Convert.ToInt32(param.Value.GetValueAsObject(), CultureInfo.InvariantCulture);
                ZallevelSetProcessingModeToConfocal.SetIsVisible(modeVal != _ZallevelProcessingConfocalMode);
                ZallevelSetProcessingModeToWidefield.SetIsVisible(modeVal != _ZallevelProcessingWidefieldMode);
            }
        }

        /// <summary>
        /// Points the manager at the fixed alignment file in the camera configuration folder, which
        /// is the same path a successful calibration saves to.
        /// </summary>
        public void ApplyConfiguration()
        {
            _zallevelDsdManager.SetLastCalibrationFile(_GenerateAlignmentFilePath());
        }

        public void UpdateConfiguration()
        {
        }

        /// <summary>
        /// Reverses the subscriptions made by Initialize and releases the timer; the manager and
        /// parameters remain. Throws if the component is not active.
        /// </summary>
        public void Shutdown()
        {
            if (!IsComponentActive)
            {
                throw new LogicFailureException("Cannot shutdown the Zallevel DSD component when it hasn't been initialized");
            }

            _UnsubscribeFromProcessingModeEnumParameter();
            _UnsubscribeFromEvents();

            if (_timerToUpdateCalibrationStateText != null)
                _timerToUpdateCalibrationStateText.Dispose();
            // Cleared so that any later call to _UpdateCalibrationStateText skips rescheduling.
            _timerToUpdateCalibrationStateText = null;

            IsComponentActive = false;
        }

        /// <summary>
        /// The &amp;&amp; chain calls SelectDsdChannel first. The user is asked only when that
        /// returns true, the calibrate command can execute, and the stored calibration is older
        /// than the threshold; the dialog's default answer is No.
        /// </summary>
        public void PostInitialize()
        {
            if(_zallevelDsdManager.SelectDsdChannel() && ZallevelAcquireCalibration.CanExecute(null) && _IsCurrentCalibrationOld)
            {
                string prompt = String.Format(CultureInfo.CurrentUICulture, UserStrings.ZallevelOldCalibrationPromptFormat, _CurrentCalibrationAge);
                DialogResult dresult = QueryUser.DisplayYesNoDialog(prompt, DialogResult.No);
                if (dresult == DialogResult.Yes)
                    ZallevelAcquireCalibration.Execute(null);
            }

            // Applies the visibility rule to the current mode once at startup, without waiting for
            // a value-change event.
            _HandleProcessingModeValuePropertyChanged(null, null);
        }

        /// <summary>
        /// False when no calibration time is known. Otherwise true only when the age strictly
        /// exceeds s_calibrationAgeThreshold: 25 hours gives true, exactly 24 hours gives false.
        /// </summary>
        private bool _IsCurrentCalibrationOld
        {
            get
            {
                DateTime? calibrationTime = _zallevelDsdManager.CurrentCalibrationTime;
                if (calibrationTime != null)
                {
                    TimeSpan age = DateTime.Now - calibrationTime.Value;
                    return age > s_calibrationAgeThreshold;
                }
                else return false;
            }
        }

        /// <summary>
        /// Readable age of the calibration for the startup prompt, or an empty string when no time
        /// is known.
        /// </summary>
        private string _CurrentCalibrationAge
        {
            get
            {
                DateTime? calibrationTime = _zallevelDsdManager.CurrentCalibrationTime;
                if (calibrationTime != null)
                {
                    TimeSpan age = DateTime.Now - calibrationTime.Value;
                    return TimeSpanAsText.GetTimeSpanAsDuration(age);
                }
                else return String.Empty;
            }
        }

        public void PreShutdown()
        {
        }
        #region IZallevelDsdComponent methods and parameters
        /// <summary>
        /// Set only inside the callbacks passed by _CalibrateAlignment: true when the manager
        /// starts calibrating, false after completion whatever the outcome.
        /// </summary>
        public bool IsCalibrating
        {
            get;
            private set;
        }

        public CommandParameter ZallevelAcquireCalibration
        { get; private set; }

        public CommandParameter ZallevelSetProcessingModeToConfocal
        { get; private set; }

        public CommandParameter ZallevelSetProcessingModeToWidefield
        { get; private set; }

        public ValueParameter<string> BackgroundCorrectionIlluminationSettingName { get; private set; }

        /// <summary>
        /// Stored by name rather than by reference. The getter resolves the saved name through the
        /// acquisition manager and falls back to the None setting when no setting has that name.
        /// </summary>
        public IlluminationSetting BackgroundCorrectionIlluminationSetting
        {
            get
            {
                AcquisitionManager acqManager = AcquisitionManager.Manager;
                IlluminationSetting setting = acqManager.GetIlluminationSettingByName(BackgroundCorrectionIlluminationSettingName.GetValue());
                return setting ?? acqManager.GetIlluminationSettingByName(CommonString.IlluminationSettingNoneName);
            }
            set
            {
                // The comparison uses the resolved getter, so assigning the setting it already
                // returns neither rewrites the name nor raises the change event.
                if (BackgroundCorrectionIlluminationSetting != value)
                {
                    if (value != null)
                    {
                        string nameToSave = value.Name.GetValue();
                        BackgroundCorrectionIlluminationSettingName.SetValue(nameToSave);
                    }
                    else
                    {
                        // Null is saved as the None name, which the getter then resolves to the
                        // None setting.
                        BackgroundCorrectionIlluminationSettingName.SetValue(CommonString.IlluminationSettingNoneName);
                    }
                    RaisePropertyChangedEvent("BackgroundCorrectionIlluminationSetting");
                }
            }
        }

        /// <summary>
        /// Backing name for CalibrationIlluminationSetting; unlike the background-correction name,
        /// it is not exposed publicly.
        /// </summary>
        private ValueParameter<string> _CalibrationIlluminationSettingName { get; set; }

        /// <summary>
        /// Uses the same name-based storage and None fallback as
        /// BackgroundCorrectionIlluminationSetting. _CalibrateAlignment passes this setting to the
        /// manager.
        /// </summary>
        public IlluminationSetting CalibrationIlluminationSetting
        {
            get
            {
                AcquisitionManager acqManager = AcquisitionManager.Manager;
                IlluminationSetting setting = acqManager.GetIlluminationSettingByName(_CalibrationIlluminationSettingName.GetValue());
                return setting ?? acqManager.GetIlluminationSettingByName(CommonString.IlluminationSettingNoneName);
            }
            set
            {
                if (CalibrationIlluminationSetting != value)
                {
                    if (value != null)
                    {
                        string nameToSave = value.Name.GetValue();
                        _CalibrationIlluminationSettingName.SetValue(nameToSave);
                    }
                    else
                    {
                        _CalibrationIlluminationSettingName.SetValue(CommonString.IlluminationSettingNoneName);
                    }
                    RaisePropertyChangedEvent("CalibrationIlluminationSetting");
                }
            }
        }

        public ValueParameter<CalibrationState> CalibrationStatus { get; private set; }
        public ValueParameter<string> CalibrationStatusText { get; private set; }

        /// <summary>
        /// These three properties return the manager's own objects, so they depend on Initialize
        /// having created the manager.
        /// </summary>
        public ValueParameter<bool> IsInChangeFilterMode
        {
            get { return _zallevelDsdManager.IsInChangeFilterMode; }
        }

        public StateAccessParameter IsAvailableNow
        {
            get { return _zallevelDsdManager.IsAvailableNow; }
        }

        public DynamicEnumParameter ZallevelDsdFilterSet
        {
            get { return _zallevelDsdManager.ZallevelDsdFilterSet; }
        }

        /// <summary>
        /// Both file methods delegate to the manager; LoadCalibrationFile returns the manager's
        /// success flag.
        /// </summary>
        public bool CanLoadCalibrationFile(string path)
        {
            return _zallevelDsdManager.CanLoadCalibrationFile(path);
        }

        public bool LoadCalibrationFile(string path)
        {
            return _zallevelDsdManager.LoadCalibrationFile(path);
        }
        #endregion

        #region event handling methods
        void _HandleStatusWhenCalibrationStateChanged(Facets obj)
        {
            _UpdateCalibrationState();
        }

        void _HandleStatusTextWhenCalibrationStateChanged(Facets obj)
        {
            _UpdateCalibrationStateText();
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so the update is posted through
        /// AppContext.BeginInvoke and runs asynchronously rather than inside the callback.
        /// </summary>
        void _HandleTimerToUpdateCalibrationStateText(object state)
        {
            Action action = _UpdateCalibrationStateText;
            AppContext.BeginInvoke(action);
        }
        #endregion

        #region Private methods
        void _UpdateCalibrationState()
        {
            CalibrationStatus.SetValue(_zallevelDsdManager.CurrentCalibrationState.GetValue());
        }

        /// <summary>
        /// Builds the text from the manager's state, then reschedules the timer. While the
        /// calibration is valid, the timer ticks every second during the first minute and every
        /// minute after that, so the displayed age stays current; in any other state the timer is
        /// stopped.
        /// </summary>
        void _UpdateCalibrationStateText()
        {
            string newStateText = string.Empty;
            TimeSpan? timeSinceLastCalibration = null;
            // A state not listed below leaves the text empty.
            switch (_zallevelDsdManager.CurrentCalibrationState.GetValue())
            {
                case CalibrationState.Unknown:
                    newStateText = UserStrings.ZallevelCalibrationStatusUnknown;
                    break;
                case CalibrationState.Invalid:
                    newStateText = UserStrings.ZallevelCalibrationStatusInvalid;
                    break;
                case CalibrationState.Valid:
                    var currentCalibrationTime = _zallevelDsdManager.CurrentCalibrationTime;
                    if (currentCalibrationTime != null)
                    {
                        // The elapsed time is also kept for choosing the timer interval below.
                        timeSinceLastCalibration = DateTime.Now - currentCalibrationTime.Value;
                        newStateText = String.Format(CultureInfo.CurrentCulture, UserStrings.ZallevelCalibrationStatusValidFormat, TimeSpanAsText.GetTimeSpanAsDuration(timeSinceLastCalibration.Value));
                    }
                    else
                    {
                        newStateText = UserStrings.ZallevelCalibrationStatusValid;
                    }
                    break;
            }

            CalibrationStatusText.SetValue(newStateText);

            // Null before Initialize and after Shutdown or Dispose; in those cases only the text
            // is updated.
            if (_timerToUpdateCalibrationStateText != null)
            {
                if (_zallevelDsdManager.CurrentCalibrationState.GetValue() == CalibrationState.Valid)
                {
                    int updateInterval;
                    if (timeSinceLastCalibration != null)
                    {
                        // For example, 30 s since calibration gives 1000 ms and 5 minutes gives
                        // 60000 ms. The interval is recomputed on every tick, so the switch to
                        // minutes happens on the first tick after 60 s.
                        updateInterval = (timeSinceLastCalibration.Value.TotalSeconds < 60.0) ? 1000 : 60000;
                    }
                    else
                    {
                        updateInterval = 1000;
                    }
                    // Change sets both due time and period, so the countdown restarts on every
                    // update.
                    _timerToUpdateCalibrationStateText.Change(updateInterval, updateInterval);
                }
                else
                {
                    _timerToUpdateCalibrationStateText.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Starts a calibration with CalibrationIlluminationSetting. The completion callback saves
        /// the alignment only on success, but always refreshes the status text and clears
        /// IsCalibrating.
        /// </summary>
        void _CalibrateAlignment(object obj)
        {
            _zallevelDsdManager.CalibrateAlignment(CalibrationIlluminationSetting, () => { IsCalibrating = true; }, 
                (success) => {
                    if(success)
                    {
                        string fullName = _GenerateAlignmentFilePath();
                        _SaveAlignment(fullName);
                    }
                    _UpdateCalibrationStateText();
                    IsCalibrating = false;
                });
        }

        /// <summary>
        /// Does nothing unless the protocol has the mode entry, its value is a
        /// DynamicEnumParameter, and that parameter is modifiable and available. When all hold, it
        /// sets the value to the confocal constant 0.
        /// </summary>
        void _SetProcessingModeToConfocal(object obj)
        {
            var param = _ZallevelProcessingModeEnumParameter;
            if (param != null)
            {
                var value = param.Value;
                var dynamicEnumParam = value as DynamicEnumParameter;
                if (dynamicEnumParam != null && dynamicEnumParam.GetIsModifiable() && dynamicEnumParam.GetIsAvailable())
                {
                    dynamicEnumParam.SetValue(_ZallevelProcessingConfocalMode);
                }
            }
        }

        /// <summary>
        /// Uses the same guards as the confocal command, and sets the value to the widefield
        /// constant 1.
        /// </summary>
        void _SetProcessingModeToWidefield(object obj)
        {
            var param = _ZallevelProcessingModeEnumParameter;
            if (param != null)
            {
                var value = param.Value;
                var dynamicEnumParam = value as DynamicEnumParameter;
                if (dynamicEnumParam != null && dynamicEnumParam.GetIsModifiable() && dynamicEnumParam.GetIsAvailable())
                {
                    dynamicEnumParam.SetValue(_ZallevelProcessingWidefieldMode);
                }
            }
        }

        /// <summary>
        /// Fixed file name inside the camera configuration folder; both ApplyConfiguration and a
        /// successful calibration use this path.
        /// </summary>
        static string _GenerateAlignmentFilePath()
        {
            return Path.Combine(AcquisitionManager.CameraConfigurationFolderPath, _AlignmentFileName);
        }

        /// <summary>
        /// Saving is skipped when the static CanSaveCalibrationFile on ZallevelDsdManager reports
        /// false; that check does not depend on this instance.
        /// </summary>
        void _SaveAlignment(string fullName)
        {
            if (ZallevelDsdManager.CanSaveCalibrationFile)
                _zallevelDsdManager.SaveCalibrationFile(fullName);
        }
        #endregion
        #region IDisposable Implementation

        /// <summary>
        /// Dispose of the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of the object
        /// </summary>
        ~ZallevelDsdComponent()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose of the object
        /// </summary>
        /// <param name="isDisposing">True if called from Dispose method and false if called via destructor</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Only the timer is released here. Event subscriptions are removed by Shutdown.
            if (isDisposing && _timerToUpdateCalibrationStateText != null)
            {
                _timerToUpdateCalibrationStateText.Dispose();
                _timerToUpdateCalibrationStateText = null;
            }
        }
        #endregion
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ZallevelDsdComponent));
        /// <summary>
        /// Values written to and compared with the processing-mode parameter: 0 for confocal, 1 for
        /// widefield.
        /// </summary>
        private const int _ZallevelProcessingConfocalMode = 0;
        private const int _ZallevelProcessingWidefieldMode = 1;
        private const string _AlignmentFileName = "ZallevelCalibration.Alignment";

        private ZallevelDsdManager _zallevelDsdManager;
        /// <summary>
        /// The parameter instance currently subscribed, or null. It is kept separately from the
        /// live lookup so that the correct instance can be unsubscribed.
        /// </summary>
        private ProtocolCameraParameter _processingModeEnumParameter;
        /// <summary>
        /// One day (1 day, 0 hours, 0 minutes, 0 seconds); calibrations older than this trigger the
        /// startup prompt.
        /// </summary>
        static readonly TimeSpan s_calibrationAgeThreshold = new TimeSpan(1, 0, 0, 0);
        /// <summary>
        /// Created in Initialize and set to null by Shutdown or Dispose; only
        /// _UpdateCalibrationStateText schedules it.
        /// </summary>
        Timer _timerToUpdateCalibrationStateText;
    }

    /// <summary>
    /// Implements the same interfaces without behavior. Its commands run empty actions, its flags
    /// return false, and its file methods return false for every path.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ZallevelDsdComponentStub : ParameterSuite, IZallevelDsdComponent, ILogicComponent
    {
        public ZallevelDsdComponentStub() : base("ZallevelDsdComponent")
        {
            // IsAvailableNow is created and immediately made unmodifiable.
            IsAvailableNow = StateAccessParameter.Create(this, "IsAvailableNow");
            IsAvailableNow.SetIsModifiable(false);

            CalibrationStatus = ValueParameter<CalibrationState>.Create(this, "CalibrationStatus", string.Empty, string.Empty, CalibrationState.Unknown);
            CalibrationStatusText = ValueParameter<string>.Create(this, "CalibrationStatusText", string.Empty, string.Empty, string.Empty);
            IsInChangeFilterMode = ValueParameter<bool>.Create(this, "IsInChangeFilterMode", string.Empty, string.Empty, Facets.Persistent, false);
            BackgroundCorrectionIlluminationSettingName = ValueParameter<String>.Create(this, "BackgroundCorrectionIlluminationSettingName", string.Empty, string.Empty, Facets.Persistent, "< None >");
            // A one-entry enum with index 0 selected. Unlike the other parameters here, it is
            // created with null in place of this.
            ZallevelDsdFilterSet = DynamicEnumParameter.Create(null, "ZallevelDsdFilterSet", string.Empty, string.Empty, new List<string> { "placeholder" }, 0);

            // The commands can be executed, but their actions are empty.
            ZallevelAcquireCalibration = CommandParameter.Create(this, "ZallevelAcquireCalibration", string.Empty, string.Empty, _ => { });
            ZallevelSetProcessingModeToConfocal = CommandParameter.Create(this, "ZallevelSetProcessingModeToConfocal", string.Empty, string.Empty, _ => { });
            ZallevelSetProcessingModeToWidefield = CommandParameter.Create(this, "ZallevelSetProcessingModeToWidefield", string.Empty, string.Empty, _ => { });
        }

        #region ILogicComponent implementation
        public string UniqueId
        {
            get { return "BelleRoComponent.ZallevelDsdComponentStub"; }
        }

        public bool IsComponentActive
        {
            get { return false; }
        }

        public ParameterSuite ConfigurationSettings
        {
            get { return null; } // This component has no settings
        }

        public string ConfigurationSettingsPropertyName
        {
            get { return ApplicationLogic.ZallevelSettings; }
        }

        #endregion

        /// <summary>
        /// All lifecycle methods are empty, so the stub needs no setup and holds nothing to
        /// release.
        /// </summary>
        public void Initialize(CompositionContainer container)
        {
        }

        public void ApplyConfiguration()
        {
        }

        public void UpdateConfiguration()
        {
        }

        public void Shutdown()
        {
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        #region IZallevelDsdComponent Implementation

        /// <summary>
        /// True if the Zallevel DSD is available to take pictures.
        /// </summary>
        public bool IsInitialized
        {
            get { return false; }
        }

        public StateAccessParameter IsAvailableNow { get; private set; }

        /// <summary>
        /// True if the Zallevel DSD is currently calibrating now.
        /// </summary>
        public bool IsCalibrating
        {
            get { return false; }
        }

        /// <summary>
        /// The calibration status of the Zallevel DSD.
        /// </summary>
        public ValueParameter<CalibrationState> CalibrationStatus { get; private set; }

        public ValueParameter<string> CalibrationStatusText { get; private set; }

        public ValueParameter<bool> IsInChangeFilterMode { get; private set; }

        public ValueParameter<String> BackgroundCorrectionIlluminationSettingName { get; private set; }

        /// <summary>
        /// Plain auto-properties store whatever is assigned, with no name lookup, no None fallback
        /// and no change event.
        /// </summary>
        public IlluminationSetting BackgroundCorrectionIlluminationSetting { get; set; }

        public IlluminationSetting CalibrationIlluminationSetting { get; set; }

        public DynamicEnumParameter ZallevelDsdFilterSet { get; private set; }
        /// <summary>
        /// Instructs the Zallevel DSD feature of BelleRo to calibrate the current hardware setup.
        /// </summary>
        public CommandParameter ZallevelAcquireCalibration { get; private set; }

        /// <summary>
        /// The command that sets the zallevel processing mode to Confocal.
        /// </summary>
        public CommandParameter ZallevelSetProcessingModeToConfocal { get; private set; }

        /// <summary>
        /// The command that sets the zallevel processing mode to Widefield.
        /// </summary>
        public CommandParameter ZallevelSetProcessingModeToWidefield { get; private set; }

        /// <summary>
        /// Checks whether the alignment file at the user supplied path can be loaded.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool CanLoadCalibrationFile(string path)
        {
            return false;
        }

        /// <summary>
        /// Loads in alignment file from user supplied path.
        /// Returns flag if it was successful or not.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool LoadCalibrationFile(string path)
        {
            return false;
        }

        #endregion

    }
}
