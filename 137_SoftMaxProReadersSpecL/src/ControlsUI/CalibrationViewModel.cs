/*
 * Drives an instrument calibration dialog through three states: idle, a one-second dark-adaptation
 * countdown, and a calibration running on the reader. The OK/Stop entry point either saves typed
 * PMT values for the chosen custom calibration set, or runs a pre-check and starts the countdown.
 * When the countdown reaches zero, the reader calibration starts with a completion callback and a
 * status subscription. The callback refreshes the last-calibration times and sends an audit event.
 * The two state flags feed IsCloseEnabled and the status visibility, and both flag setters and
 * SetStatusLabel clear the status text, so anything written to CalibrationStatus must come after
 * them.
 */
using System.Timers;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecL.Properties;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    public class CalibrationViewModel : NotifyPropertyChanged
    {
        #region Private class variables

        /// <summary>
        /// Dark-adapt seconds read once from NVRAM. This value seeds DarkAdapt and is always used
        /// for the internal LED countdown, whatever DarkAdapt later holds.
        /// </summary>
        private readonly int _calLedDarkAdaptTime;
        private bool _isAutoSelected;
        private SpectraMaxLModel _reader;
        
        private SpecLHardwareInfo _hardwareInfo;

        private SpecLHardwareProperties _hardwareProperties;
        
        private bool _isInternalLedMethod;

        private bool _isCalibrationRunning;

        private bool _isDarkAdapting;
        /// <summary>
        /// Created on the first countdown and reused afterwards; System.Timers.Timer raises Elapsed
        /// on a thread-pool thread, so DarkAdaptTicks runs off the UI thread.
        /// </summary>
        private Timer _darkAdaptTickTimer;

        private string _calButtonText;
        private string _statusLabel;
        private string _calibrationStatus;

        /// <summary>
        /// Seconds remaining in the countdown, decremented once per tick.
        /// </summary>
        private int _mDarkAdaptTimeLeft;
        private int _selectedCustomCalibration;
        private int _mDarkAdapt;

        private string _mLastCalibrationInternalLeds;
        private string _mLastCalibrationCustom;

        private string _mCustomPmtAValue;
        private string _mCustomPmtBValue;
        private string _mCustomPmtCValue;
        private string _mCustomPmtDValue;
        private string _mCustomPmtEValue;
        private string _mCustomPmtFValue;

        private string _mUserInstructions;

        /// <summary>
        /// Starts as Success and is changed in this class only to Aborted; SendAuditTrail reads it
        /// when the dialog closes.
        /// </summary>
        private CalibrationResultEnum CalibrationResult
        {
            get;
            set;
        } = CalibrationResultEnum.Success;

        #endregion

        public CalibrationViewModel(SpectraMaxLModel reader, SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties, double usernum0, double usernum1)
        {
            _reader = reader;
            _hardwareInfo = hardwareInfo;
            _hardwareProperties = hardwareProperties;

            // Must be read before InitializeValues, which copies it into DarkAdapt.
            _calLedDarkAdaptTime = (int)hardwareProperties.GetPropertyValue(SpecLNvramEnum.darkadapt);

            OnHardwareInfoChanged();
            // Setting SelectedCustomCalibration in here loads the first custom set's PMT values,
            // so _hardwareProperties must already be assigned.
            InitializeValues(usernum0, usernum1, _calLedDarkAdaptTime);
            
            CalButtonText = Resources.Ok;
        }

        #region Properties & PropertyChanged Notification


        #region Dialog Level
        

        /// <summary>
        /// Private, so only the dependent IsCloseEnabled and CalibrationStatusVisibility are
        /// notified; setting it true also replaces the status label and clears the status text.
        /// </summary>
        private bool IsCalibrationRunning
        {
            get
            {
                return _isCalibrationRunning;
            }
            set
            {
                _isCalibrationRunning = value;
                if(_isCalibrationRunning)
                {
                    SetStatusLabel(Resources.StatusLabelCalibrationRead);
                }
                OnPropertyChanged("IsCloseEnabled");
                OnPropertyChanged("CalibrationStatusVisibility");
            }
        }

        /// <summary>
        /// Clears CalibrationStatus so text from the previous phase does not linger under the new
        /// label.
        /// </summary>
        private void SetStatusLabel(string statusLabel)
        {
            StatusLabel = statusLabel;
            CalibrationStatus = "";
        }


        /// <summary>
        /// Same pattern as IsCalibrationRunning: true switches the label to dark adapting and
        /// clears the status text, and both derived properties are re-notified.
        /// </summary>
        public bool IsDarkAdapting
        {
            get
            {
                return _isDarkAdapting;
            }
            set
            {
                _isDarkAdapting = value;
                if(_isDarkAdapting)
                {
                    SetStatusLabel(Resources.StatusLabelDarkAdapting);
                }
                OnPropertyChanged("IsCloseEnabled");
                OnPropertyChanged("CalibrationStatusVisibility");
            }
        }

        /// <summary>
        /// Could mean OK or Stop based on situation for calibration. e.g . User clicks OK on normal condition. Or User clicks OK for Darkadapting, that means to stop
        /// </summary>
        public bool OkStopButtonClicked()
        {
            // A second press during the countdown acts as Stop: the timer halts, the button reads
            // OK again, the abort message is shown and the result becomes Aborted.
            if(IsDarkAdapting)
            {
                StopDarkAdapt();
                DisplayCalibrationAbortedMessage();
                return false;
            }
            
            // A press during the reader's calibration asks the reader to stop and records an
            // abort.
            if(IsCalibrationRunning)
            {
                StopCalibration();
                DisplayCalibrationAbortedMessage();
                return false;
            }

            // Both the internal LED method and automatic custom calibration go through the
            // countdown; manual entry skips it. PreCalibrateCheck receives true when custom
            // calibration is requested.
            if(IsInternalLedMethod || IsAutoSelected)
            {
                if(!_reader.PreCalibrateCheck(!IsInternalLedMethod))
                {
                    // A failed pre-check leaves everything idle and the dialog open.
                    return false;
                }
                CalButtonText = Resources.Stop;
                StartDarkAdaptTimer();
            }
            else
            {
                // Manual entry writes the typed values and returns true, so the dialog closes.
                SaveManualSetCustomCalibration();
                return true;
            }

            // After the countdown starts, false keeps the dialog open so its progress can be shown
            // and stopped.
            return false;
        }

        private void StartDarkAdaptTimer()
        {
            if(_darkAdaptTickTimer == null)
            {
                // The 1000 ms interval makes each Elapsed event subtract one second.
                _darkAdaptTickTimer = new Timer(1000);
                _darkAdaptTickTimer.Elapsed += DarkAdaptTicks;
            }

            // Example: with the internal LED method and an NVRAM value of 30, the status shows 30,
            // then 29 after the first tick, and calibration starts on the thirtieth tick.
            // Otherwise the user-editable DarkAdapt value is used.
            _mDarkAdaptTimeLeft = IsInternalLedMethod ? _calLedDarkAdaptTime : DarkAdapt;
            _darkAdaptTickTimer.Start();
            // Set before CalibrationStatus because this setter clears the status text.
            IsDarkAdapting = true;
            CalibrationStatus = _mDarkAdaptTimeLeft.ToString();
        }

        private void StopDarkAdapt()
        {
            _darkAdaptTickTimer.Stop();
            IsDarkAdapting = false;

            // Also clears the running flag so both state flags are false and the dialog can close.
            IsCalibrationRunning = false;
            CalButtonText = Resources.Ok;
        }

        private void DisplayCalibrationAbortedMessage()
        {
            var caption = "SpectraMax L Calibration";
            MessageBox.Show("The calibration has been aborted.", caption, MessageBoxButton.OK, MessageBoxImage.Information);
            // Recording Aborted makes SendAuditTrail send an aborted audit event when the dialog
            // later closes.
            CalibrationResult = CalibrationResultEnum.Aborted;
        }

        void StopCalibration()
        {
            // Asks the reader to stop, then returns the dialog to idle so it can be closed.
            _reader.StopCalibration();
            IsCalibrationRunning = false;
            CalButtonText = Resources.Ok;
        }

        private void DarkAdaptTicks(object sender, ElapsedEventArgs e)
        {
            // Runs once per second on the timer's thread.
            _mDarkAdaptTimeLeft--;
            CalibrationStatus = _mDarkAdaptTimeLeft.ToString();

            // Also covers a start value of zero or less: the first tick goes to zero or below and
            // calibration starts at once.
            if(_mDarkAdaptTimeLeft<=0)
            {   // call has time'd out , so do the actual calibration since this may take a while and we do not want to wait it out.
                
                // Stopping first prevents further ticks from starting calibration again; it also
                // resets the flags that are set again below.
                StopDarkAdapt();

                OperationCallback callBack = CalibrationCompleted;
                // The first argument is true for custom calibration; CalibrationCompleted is
                // called back when the reader finishes.
                _reader.DoCalibration(!IsInternalLedMethod, SelectedCustomCalibration, 0, callBack);
                _reader.StatusChanged += OnReaderStatusChanged;
                
                // Set after StopDarkAdapt cleared it; because this setter clears the status text,
                // Running is written after it.
                IsCalibrationRunning = true;
                CalibrationStatus = Resources.Running;
                CalButtonText = Resources.Stop;
            }

        }

        private void OnReaderStatusChanged( object sender, StatusChangedEventArgs e )
        {
            // Reader status text is shown only for the internal LED method; custom runs keep the
            // Running text.
            if(_isInternalLedMethod)
            {
                CalibrationStatus = e.ReadStatusString;
            }
        }

        /// <summary>
        /// called when calibration operation is completed
        /// </summary>
        private void CalibrationCompleted( object obj )
        {
            CalButtonText = Resources.Ok;
            IsCalibrationRunning = false;
            SetStatusLabel(Resources.CalibrationCompleted);

            // Pairs with the subscription made in DarkAdaptTicks, so a later run does not attach a
            // second handler.
            _reader.StatusChanged -= OnReaderStatusChanged;

            double internalLedTime;
            double customTime;
            // Re-reads both calibration times from the reader so the display reflects this run.
            _reader.GetCalibrationTime(out internalLedTime, out customTime);
            LastCalibrationInternalLeds = GetDateTimeString(internalLedTime);
            LastCalibrationCustom = GetDateTimeString(customTime);

            //Selected custom calibration changed
            //based on manual or auto, we need to display nvram values again after the regular calibration
            if(!IsInternalLedMethod && IsAutoSelected)
            {
                SelectedCustomCalibrationChanged();
            }
            // Reports success to the audit event; CalibrationResult is left unchanged.
            OnCalibrationComplete(Resources.CalibrationSuccessful);
        }

        internal void SendAuditTrail()
        {
            // Nothing is sent for Success because a completed run has already reported itself in
            // CalibrationCompleted. Once an abort has been recorded, closing sends the aborted
            // result even if a later run succeeded.
            if(CalibrationResult == CalibrationResultEnum.Success)
            {
                return;
            }

            OnCalibrationComplete(Resources.CalibrationAborted);
        }

        private void OnCalibrationComplete(string result)
        {
            // Fixed three-element payload; only the third entry varies, carrying the result text.
            string[] auditData = new string[3];
            auditData[0] = "True";
            auditData[1] = "False";
            auditData[2] = result;

            _reader.FireOnCalibrationComplete(new CalibrationCompleteEventArgs(auditData));
        }

        private void InitializeValues(double usernum0, double usernum1, int darkAdapt)
        {
            // The IsAutoSelected setter also fills UserInstructions, and SelectedCustomCalibration
            // = 1 loads the custcala values into the six PMT fields.
            IsAutoSelected = true;
            IsInternalLedMethod = true;
            SelectedCustomCalibration = 1;
            DarkAdapt = darkAdapt;
            LastCalibrationInternalLeds = GetDateTimeString(usernum0);
            LastCalibrationCustom = GetDateTimeString(usernum1);
        }

        private string GetDateTimeString(double usernum)
        {
            // Exactly -1.0 yields the not-applicable text; any other number, for example 0.0, goes
            // to the helper for formatting.
            if(usernum != -1.0)
            {
                return SpecLCalibrationHelper.GetDateTimeStringFromUserNumber(usernum, true);
            }
            return Resources.NotApplicable;
        }

        #endregion



        public string CalButtonText
        {
            get { return _calButtonText; }
            set
            {
                _calButtonText = value;
                OnPropertyChanged("CalButtonText");
            }
        }

        /// <summary>
        /// Read by the dialog's Closing handler; false while either state flag is set.
        /// </summary>
        public bool IsCloseEnabled
        {
            get
            {
                return !IsCalibrationRunning && !IsDarkAdapting;
            }
        }

        public Visibility CalibrationStatusVisibility
        {
            get
            {
                // Visible while busy; otherwise Hidden, which keeps the space in the layout.
                if (IsDarkAdapting || IsCalibrationRunning)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        public Visibility DarkAdaptTimeVisibility
        {
            get
            {    
                // Collapsed rather than Hidden for manual entry, so the dark-adapt field takes no
                // space.
                if (!IsAutoSelected)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string StatusLabel
        {
            get { return _statusLabel; }
            set
            {
                _statusLabel = value;
                OnPropertyChanged("StatusLabel");
            }
        }

        public string CalibrationStatus
        {
            get { return _calibrationStatus; }
            set
            {
                _calibrationStatus = value;
                OnPropertyChanged("CalibrationStatus");
            }
        }

        public int[] AvailableCustomCalibrations
        {
            // Returns a new array on each read; 1 selects custcala and every other value selects
            // custcalb.
            get { return new[] { 1,  2}; }
        }

        public int SelectedCustomCalibration
        {
            get { return _selectedCustomCalibration; }
            set
            {
                _selectedCustomCalibration = value;
                OnPropertyChanged("SelectedCustomCalibration");
                // Every assignment, even of the same number, reloads the six PMT text fields from
                // the in-memory properties, replacing anything typed.
                SelectedCustomCalibrationChanged();
            }
        }

        public int DarkAdapt
        {
            get { return _mDarkAdapt; }
            set
            {
                _mDarkAdapt = value;
                OnPropertyChanged("DarkAdapt");
            }
        }

        public bool IsInternalLedMethod
        {
            get { return _isInternalLedMethod; }
            set
            {
                _isInternalLedMethod = value;
                OnPropertyChanged("IsInternalLedMethod");
            }
        }

        public string LastCalibrationInternalLeds
        {
            get { return _mLastCalibrationInternalLeds; }
            set
            {
                _mLastCalibrationInternalLeds = value; 
                OnPropertyChanged("LastCalibrationInternalLeds");
            }
        }
        public string LastCalibrationCustom
        {
            get { return _mLastCalibrationCustom; }
            set
            {
                _mLastCalibrationCustom = value;
                OnPropertyChanged("LastCalibrationCustom");
            }
        }

        public bool IsAutoSelected
        {
            get { return _isAutoSelected; }
            set
            {
                _isAutoSelected = value;
                
                OnPropertyChanged("IsAutoSelected");
                // DarkAdaptTimeVisibility depends on this flag, so it is re-notified here.
                OnPropertyChanged("DarkAdaptTimeVisibility");

                UpdateUserInstruction();
            }
        }
    
        public bool CustomPmtAEnabled
        {
            // Indexes 0 through 5 map to A through F here, in SelectedCustomCalibrationChanged and
            // in SaveManualSetCustomCalibration.
            get { return _hardwareInfo.HasPmt(0); }
        }
        public bool CustomPmtBEnabled
        {
            get { return _hardwareInfo.HasPmt(1); }
        }
        public bool CustomPmtCEnabled
        {
            get { return _hardwareInfo.HasPmt(2); }
        }
        public bool CustomPmtDEnabled
        {
            get { return _hardwareInfo.HasPmt(3); }
        }
        public bool CustomPmtEEnabled
        {
            get { return _hardwareInfo.HasPmt(4); }
        }
        public bool CustomPmtFEnabled
        {
            get { return _hardwareInfo.HasPmt(5); }
        }

        public string CustomPmtAValue
        {
            get { return _mCustomPmtAValue; }
            set
            {
                _mCustomPmtAValue = value;
                OnPropertyChanged("CustomPmtAValue");
            }
        }

        public string CustomPmtBValue
        {
            get { return _mCustomPmtBValue; }
            set
            {
                _mCustomPmtBValue = value;
                OnPropertyChanged("CustomPmtBValue");
            }
        }

        public string CustomPmtCValue
        {
            get { return _mCustomPmtCValue; }
            set
            {
                _mCustomPmtCValue = value;
                OnPropertyChanged("CustomPmtCValue");
            }
        }

        public string CustomPmtDValue
        {
            get { return _mCustomPmtDValue; }
            set
            {
                _mCustomPmtDValue = value;
                OnPropertyChanged("CustomPmtDValue");
            }
        }

        public string CustomPmtEValue
        {
            get { return _mCustomPmtEValue; }
            set
            {
                _mCustomPmtEValue = value;
                OnPropertyChanged("CustomPmtEValue");
            }
        }

        public string CustomPmtFValue
        {
            get { return _mCustomPmtFValue; }
            set
            {
                _mCustomPmtFValue = value;
                OnPropertyChanged("CustomPmtFValue");
            }
        }

        public string UserInstructions
        {
            get
            {
                return _mUserInstructions;
            }
            set
            {
                _mUserInstructions = value;
                OnPropertyChanged("UserInstructions");
            }
        }

        private void UpdateUserInstruction()
        {
            UserInstructions = IsAutoSelected ? Resources.UserInstructionAuto : Resources.UserInstructionsManual ;
        }

        #endregion

        private enum CalibrationResultEnum
        {
            CommandError,

            UnknownError,

            Timeout,

            Success,

            ErrorCount,

            Wavelength,

            Canceled, 

            Aborted, 
        }

        #region Private Methods

        private void SelectedCustomCalibrationChanged()
        {
            // 1 maps to custcala and anything else to custcalb, matching
            // SaveManualSetCustomCalibration.
            SpecLNvramEnum selectedCustomCalibration = (SelectedCustomCalibration == 1) ? SpecLNvramEnum.custcala : SpecLNvramEnum.custcalb;
            double pmta = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 0);
            double pmtb = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 1);
            double pmtc = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 2);
            double pmtd = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 3);
            double pmte = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 4);
            double pmtf = _hardwareProperties.GetPmtPropertyValue(selectedCustomCalibration, 5);

            // Ten decimal places, so 0.5 becomes "0.5000000000". Values are read for all six PMTs,
            // present or not. Formatting uses the current culture, as does double.TryParse when
            // saving, so the text round-trips.
            CustomPmtAValue = string.Format("{0:0.0000000000}", pmta);
            CustomPmtBValue = string.Format("{0:0.0000000000}", pmtb);
            CustomPmtCValue = string.Format("{0:0.0000000000}", pmtc);
            CustomPmtDValue = string.Format("{0:0.0000000000}", pmtd);
            CustomPmtEValue = string.Format("{0:0.0000000000}", pmte);
            CustomPmtFValue = string.Format("{0:0.0000000000}", pmtf);
        }


        private void SaveManualSetCustomCalibration()
        {
            SpecLNvramEnum selectedCustomCalibration = (SelectedCustomCalibration == 1) ? SpecLNvramEnum.custcala : SpecLNvramEnum.custcalb;
            double tempValue;
            // A PMT that is absent, or whose text does not parse as a double, is skipped silently
            // and keeps its stored value.
            if (CustomPmtAEnabled && double.TryParse(CustomPmtAValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 0, tempValue);
            }
            if (CustomPmtBEnabled && double.TryParse(CustomPmtBValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 1, tempValue);
            }
            if (CustomPmtCEnabled && double.TryParse(CustomPmtCValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 2, tempValue);
            }
            if (CustomPmtDEnabled && double.TryParse(CustomPmtDValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 3, tempValue);
            }
            if (CustomPmtEEnabled && double.TryParse(CustomPmtEValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 4, tempValue);
            }
            if (CustomPmtFEnabled && double.TryParse(CustomPmtFValue, out tempValue))
            {
                SavePmtCustomCalibration(selectedCustomCalibration, 5, tempValue);
            }
        }


        private void SavePmtCustomCalibration(SpecLNvramEnum custCalEnum, int pmtIndex, double value)
        {
            // The in-memory copy is updated before the instrument write, so later reloads through
            // SelectedCustomCalibrationChanged show the new value.
            _hardwareProperties.SetPmtPropertyValue(custCalEnum, pmtIndex, value);
            _reader.SavePmtNvramValueToInstrument(pmtIndex, custCalEnum, value);
        }

        private void OnHardwareInfoChanged()
        {
            // The six flags are computed from _hardwareInfo on each read, so notifying them makes
            // bound controls re-read HasPmt.
            OnPropertyChanged("CustomPmtAEnabled");
            OnPropertyChanged("CustomPmtBEnabled");
            OnPropertyChanged("CustomPmtCEnabled");
            OnPropertyChanged("CustomPmtDEnabled");
            OnPropertyChanged("CustomPmtEEnabled");
            OnPropertyChanged("CustomPmtFEnabled");
        }
        #endregion
    }
}
