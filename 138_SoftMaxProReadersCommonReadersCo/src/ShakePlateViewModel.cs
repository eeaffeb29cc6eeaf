/*
 * Backs a shake-plate dialog. It loads the reader's stored shake settings and lets the user pick a
 * mix type, duration, orbit diameter and speed. It can start or stop a shake and store the
 * settings back. Several setters cascade: choosing Linear resets the other fields, opening the
 * drawer clamps the diameter to 4, and each diameter change recomputes MaximumMixSpeed.
 * ShakeOperationRunning drives the button label and the exit button; it is set after a successful
 * start and cleared by the reader's completion callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using System.Threading;
using SoftMaxPro.Readers.CommonReadersControls.Properties;
using SoftMaxPro.Readers.ReaderUI;
namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class ShakePlateViewModel : InstrumentViewModelBase
    {
        /// <summary>
        /// Diameter limits. The closed-drawer value also seeds MaximumMixSpeed and the default
        /// Linear speed.
        /// </summary>
        private const int MaximumMixDiameterWithDrawerClosed = 30;
        private const int MaximumMixDiameterWithDrawerOpen = 4;
        private bool _fromWashBottle = false;
        private bool _emptyAfterWash = false;
        private bool _isError = false;
        private bool _isExitButtonEnabled;
        private string _shakeButtonLabel;
        private bool _mShakeWithDrawerClosed;                //!< Skaking with the machine's drawer closed.
        private Dictionary<string, AutomixType> _mMixTypeItems;
        private AutomixType _mMixTypeSelectedItem;         //!< Selected item of the combo box that sets the mixing type.
        private string _mMixDurationString;                     //!< [Text box] Duration of the mixing, in seconds.
        private int _mMixDiameter;                            //!< [Text box] Diameter of the orbital trajectory of the microplate
        //! reach when mixing is in \e Orbital mode.
        private int _mMixSpeed;                               //!< [Text box] Speed of rotation of the microplate in \e Orbital
        //! mixing mode.
        private bool _shakeOperationRunning;

        public ShakePlateViewModel(ReaderModelBase reader)
            : base(reader)
        {
            InitializeValues();
        }

        /// <summary>
        /// The order matters. The mix type is applied before duration, diameter and speed, because
        /// selecting Linear resets those three, so the stored values assigned afterwards win. The
        /// drawer flag is set before the stored diameter, so its clamp acts on the old diameter and
        /// the stored one is taken as is.
        /// </summary>
        private void InitializeValues()
        {
            IsExitButtonEnabled = true;
            ShakeOperationRunning = false;
            MaximumMixSpeed = MaximumMixDiameterWithDrawerClosed;
            CreateMixTypeItems();

            // Get the previous setting
            if (!(Reader is IReaderOperationsControl readerOperationsControl))
                return;

            bool shakeWithDrawerClosed;
            double duration;
            int diameter, speed;
            AutomixType currentMixtype;
            // If the reader lacks the interface or GetShakeSettings returns false, the defaults
            // stay. OnMixTypeChanged then never runs, so IsTextBoxesEnabled stays false.
            if (!readerOperationsControl.GetShakeSettings(out shakeWithDrawerClosed,
                                                             out currentMixtype,
                                                             out duration,
                                                             out diameter,
                                                             out speed))
                return;

            ShakeWithDrawerClosed = shakeWithDrawerClosed;
            MixTypeSelectedItem = currentMixtype;
            // Formats with at most one decimal place in the user's culture, so 30 gives "30" and
            // 7.5 gives "7.5"; GetMixDuration parses it back with that same culture.
            MixDurationString = duration.ToString("#0.#", CultureInfo.CurrentCulture);
            MixDiameter = diameter;
            MixSpeed = speed;
        }

        public bool IsError
        {
            get { return _isError; }
            set
            {
                _isError = value;
                OnPropertyChanged("IsError");
            }
        }

        /// <summary>
        /// Auto-property with no notification of its own; OnMixTypeChanged raises one after setting
        /// it.
        /// </summary>
        public bool IsTextBoxesEnabled { get; set; }

        /// <summary>
        /// Also has no notification of its own; CalculateMaxSpeed raises it.
        /// </summary>
        public int MaximumMixSpeed { get; set; }

        /// <summary>
        /// 30 with the drawer closed and 4 with it open; no change notification is raised for it
        /// when the drawer flag changes.
        /// </summary>
        public int MaximimMixDiameter
        {
            get
            {
                return ShakeWithDrawerClosed ? MaximumMixDiameterWithDrawerClosed : MaximumMixDiameterWithDrawerOpen;
            }
        }

        public bool IsExitButtonEnabled
        {
            get { return _isExitButtonEnabled; }
            set
            {
                _isExitButtonEnabled = value;
                OnPropertyChanged("IsExitButtonEnabled");
            }
        }

        public string ShakeButtonLabel
        {
            get
            {
                return _shakeButtonLabel;
            }
            set
            {
                _shakeButtonLabel = value;
                OnPropertyChanged("ShakeButtonLabel");
            }
        }

        public bool ShakeWithDrawerClosed
        {
            get { return _mShakeWithDrawerClosed; }
            set
            {
                _mShakeWithDrawerClosed = value;
                OnPropertyChanged("ShakeWithDrawerClosed");

                // Opening the drawer clamps the diameter, so 10 becomes 4, and that assignment
                // recomputes MaximumMixSpeed to 500. Closing the drawer leaves the diameter as it
                // is.
                if (_mShakeWithDrawerClosed)
                    return;

                if (MixDiameter > MaximumMixDiameterWithDrawerOpen)
                    MixDiameter = MaximumMixDiameterWithDrawerOpen;
            }
        }

        public Dictionary<string, AutomixType> MixTypeItems
        {
            get { return _mMixTypeItems; }
        }

        /// <summary>
        /// The keys are the enum names, so a bound list shows the four types by name.
        /// </summary>
        private void CreateMixTypeItems()
        {
            _mMixTypeItems = new Dictionary<string, AutomixType>();
            _mMixTypeItems.Add(AutomixType.Linear.ToString(), AutomixType.Linear);
            _mMixTypeItems.Add(AutomixType.Double.ToString(), AutomixType.Double);
            _mMixTypeItems.Add(AutomixType.Orbital.ToString(), AutomixType.Orbital);
            _mMixTypeItems.Add(AutomixType.Reciprocal.ToString(), AutomixType.Reciprocal);
        }

        public AutomixType MixTypeSelectedItem
        {
            get { return _mMixTypeSelectedItem; }
            set
            {
                _mMixTypeSelectedItem = value;
                OnPropertyChanged("MixTypeSelectedItem");
                OnMixTypeChanged();
            }
        }
        public double MixDuration
        {
            get { return GetMixDuration(); }
        }
        /// <summary>
        /// Parsed with the current culture; text that does not parse, or null, counts as 0 seconds.
        /// </summary>
        private double GetMixDuration()
        {
            double duration;
            if (!double.TryParse(MixDurationString, out duration))
                return 0;
            return duration;
        }
        public string MixDurationString
        {
            get { return _mMixDurationString; }
            set
            {
                _mMixDurationString = value;
                OnPropertyChanged("MixDurationString");
            }
        }
        public int MixDiameter
        {
            get { return _mMixDiameter; }
            set
            {
                _mMixDiameter = value;
                OnPropertyChanged("MixDiameter");
                // Keeps the speed limit in step with the orbit size.
                CalculateMaxSpeed();
            }
        }
        public int MixSpeed
        {
            get { return _mMixSpeed; }
            set
            {
                _mMixSpeed = value;
                OnPropertyChanged("MixSpeed");
            }
        }

        /// <summary>
        /// One button serves both actions. While a shake runs, it asks the reader to stop and
        /// returns. ShakeOperationRunning is cleared later by ShakeCompleted, not here.
        /// </summary>
        public void PerformShake()
        {
            if (ShakeOperationRunning)
            {
                StopShake();
                return;
            }

            OperationCallback callback = ShakeCompleted;
            // The reader takes a drawer-open flag, hence the negation. A reader without the
            // interface gives a null response, and nothing changes.
            var response = (Reader as IReaderOperationsControl)?.PerformShake(MixTypeSelectedItem,
                                                !ShakeWithDrawerClosed,
                                                callback,
                                                MixDuration,
                                                MixDiameter,
                                                MixSpeed);

            if (response?.Result == CommandResult.Success)
                ShakeOperationRunning = true;
        }

        /// <summary>
        /// Has no notification of its own; the label and exit-button setters raise theirs.
        /// </summary>
        public bool ShakeOperationRunning {
            get {
                return _shakeOperationRunning;
            }
            set {
                _shakeOperationRunning = value;
                ShakeButtonLabel = _shakeOperationRunning ? "Stop" : "Shake";
                IsExitButtonEnabled = !_shakeOperationRunning;
            }
        }

        public void ShakeCompleted(Object obj)
        {
            // Waits one second on whichever thread invoked the callback before releasing the
            // button state.
            Thread.Sleep(1000);
            ShakeOperationRunning = false;
        }

        public void StopShake()
        {
            (Reader as IReaderOperationsControl)?.StopShake();
        }

        public void SetValuesToDefault()
        {
            // Goes through the setter, so OnMixTypeChanged also resets duration, diameter and
            // speed.
            MixTypeSelectedItem = AutomixType.Linear;
        }

        /// <summary>
        /// The confirmation appears after the call even when the reader lacks the interface and
        /// nothing was stored.
        /// </summary>
        public void PersistValues()
        {
            (Reader as IReaderOperationsControl)?.SetShakeSettings(ShakeWithDrawerClosed,
                                                        MixTypeSelectedItem,
                                                        MixDuration,
                                                        MixDiameter,
                                                        MixSpeed);
            MessageBox.Show(Resources.SettingsRetainedMessage, Resources.ShakePlateDialog, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void CalculateMaxSpeed()
        {
            // The maximum speed is the square root of 1,000,000 divided by the diameter,
            // truncated: diameter 10 gives 316, 30 gives 182 and 4 gives 500.
            var value = Math.Sqrt(1000000.0 / _mMixDiameter);
            MaximumMixSpeed = (int)value;
            OnPropertyChanged("MaximumMixSpeed");
        }

        /// <summary>
        /// Only Linear locks the text boxes and forces fixed values: 30 seconds, diameter 10 with
        /// the drawer closed or 4 with it open, and speed 30, taken from the closed-drawer diameter
        /// constant.
        /// </summary>
        private void OnMixTypeChanged()
        {
            IsTextBoxesEnabled = (MixTypeSelectedItem != AutomixType.Linear);
            OnPropertyChanged("IsTextBoxesEnabled");

            if (MixTypeSelectedItem != AutomixType.Linear)
                return;

            MixDurationString = "30";
            MixDiameter = ShakeWithDrawerClosed ? 10 : MaximumMixDiameterWithDrawerOpen;
            MixSpeed = MaximumMixDiameterWithDrawerClosed;
        }
    }
}
