/*
 * Connects the injector options of a settings object to WPF bindings. The volume, delay, speed,
 * shake, baseline-read and on/off values are read from and written to IInjectorSettings, never
 * copied. Setters write the value first, raise the change notice, then have the owning editor
 * recheck timing and redraw its summary. Labels and the delay-enabled flag are kept only in this
 * class. Validation is left to the settings object.
 */
using System;
using System.Windows;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    /// <summary>
    /// InjectorSettingsViewModel is the ViewModel class for the injector settings.
    /// </summary>
    public class InjectorSettingsViewModel : NotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Raised only when OnInjectorSettingsChanged is called.
        /// </summary>
        public event EventHandler InjectorSettingsChanged;

        /// <summary>
        /// Owning editor: it receives the help suite, summary and timing refreshes, navigation
        /// checks and baseline-read change notices.
        /// </summary>
        private readonly ISettingsEditorViewModel _mViewModel;
        /// <summary>
        /// Holds the real injector values; the value properties below pass straight through to it.
        /// </summary>
        private readonly IInjectorSettings _mSettings;

        /// <summary>
        /// The three labels and the delay-enabled flag exist only here; the settings object never
        /// sees them.
        /// </summary>
        private string _minjectorNameLabel;
        private string _minjectorVolumeLabel;
        private string _minjectorDelayLabel;
        private bool _mIsInjectorDelayEnabled;
        private string _mErrorMessage;

        #endregion Members

        /// <summary>
        /// InjectorSettingsViewModel ctor - wiring the model to the view
        /// </summary>
        public InjectorSettingsViewModel(ISettingsEditorViewModel model, IInjectorSettings settings)
        {
            _mViewModel = model;
            _mSettings = settings;
            // Building this view model also switches the editor's context help to the
            // injection-and-delay tab.
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// The limits below are strings read straight from the settings object; no change notice is
        /// raised for them in this class.
        /// </summary>
        public string MinimumInjectorVolume
        {
            get { return _mSettings.MinimumInjectorVolume; }
        }

        public string MaximumInjectorVolume
        {
            get { return _mSettings.MaximumInjectorVolume; }
        }

        public string MinimumInjectorDelay
        {
            get { return _mSettings.MinimumInjectorDelay; }
        }

        public string MaximumInjectorDelay
        {
            get { return _mSettings.MaximumInjectorDelay; }
        }

        public string MinimumInjectorSpeed
        {
            get { return _mSettings.MinimumInjectorSpeed; }
        }

        public string MaximumInjectorSpeed
        {
            get { return _mSettings.MaximumInjectorSpeed; }
        }

        public string MinimumShakeTime
        {
            get { return _mSettings.MinimumShakeTime; }
        }

        public string MaximumShakeTime
        {
            get { return _mSettings.MaximumShakeTime; }
        }

        public string MinimumNumberOfBaselineReads
        {
            get { return _mSettings.MinimumNumberOfBaselineReads; }
        }

        public string MaximumNumberOfBaselineReads
        {
            get { return _mSettings.MaximumNumberOfBaselineReads; }
        }

        //Injector Name
        public string InjectorNameLabel
        {
            get { return _minjectorNameLabel; }
            set
            {
                _minjectorNameLabel = value;
                OnPropertyChanged("InjectorNameLabel");
            }
        }

        public string InjectorVolumeLabel
        {
            get { return _minjectorVolumeLabel; }
            set
            {
                _minjectorVolumeLabel = value;
                OnPropertyChanged("InjectorVolumeLabel");
            }
        }

        public string InjectorDelayLabel
        {
            get { return _minjectorDelayLabel; }
            set
            {
                _minjectorDelayLabel = value;
                OnPropertyChanged("InjectorDelayLabel");
            }
        }

        public bool IsInjectorDelayEnabled
        {
            get { return _mIsInjectorDelayEnabled; }
            set
            {
                _mIsInjectorDelayEnabled = value;
                OnPropertyChanged("IsInjectorDelayEnabled");
            }
        }

        //Injector enabled checkbox value
        public bool DoInjection
        {
            get { return _mSettings.DoInjection; }

            set
            {
                // The settings are written before the notice so that a binding that reads the
                // getter again sees the new value.
                _mSettings.DoInjection = value;

                // notify other properties:
                OnPropertyChanged("DoInjection");
                RefreshSettingsLegend();
                // Only the on/off switch also asks the editor to recheck its navigation list.
                _mViewModel.CheckAndUpdateNavigationList();
            }
        }

        //InjectorVolume
        public int InjectionVolume
        {
            // The bound name InjectionVolume maps onto the settings member InjectorVolume.
            get { return _mSettings.InjectorVolume; }

            set
            {
                _mSettings.InjectorVolume = value;

                // notify other properties:
                OnPropertyChanged("InjectionVolume");
                RefreshSettingsLegend();
            }
        }

        //InjectorDelay
        public double InjectionDelay
        {
            get { return _mSettings.InjectionDelay; }

            set
            {
                _mSettings.InjectionDelay = value;

                // notify other properties:
                OnPropertyChanged("InjectionDelay");
                RefreshSettingsLegend();
            }
        }

        //Injector Speed
        public int InjectionSpeed
        {
            get { return _mSettings.InjectionSpeed; }

            set
            {
                _mSettings.InjectionSpeed = value;

                // notify other properties:
                OnPropertyChanged("InjectionSpeed");
                RefreshSettingsLegend();
            }
        }

        //Injector Shake
        public int InjectionShake
        {
            // The bound name InjectionShake maps onto the settings member ShakeTime.
            get { return _mSettings.ShakeTime; }

            set
            {
                _mSettings.ShakeTime = value;

                // notify other properties:
                OnPropertyChanged("InjectionShake");
                RefreshSettingsLegend();
            }
        }

        //Baseline Reads
        public int NumberBaselineReads
        {
            get { return _mSettings.NumberBaselineReads; }

            set
            {
                _mSettings.NumberBaselineReads = value;

                // notify other properties:
                OnPropertyChanged("NumberBaselineReads");
                // Unlike the other setters, this one does not run the timing check or summary
                // refresh itself; it passes this view model to the editor's OnSettingsChanged
                // instead.
                _mViewModel.OnSettingsChanged(this);
                OnPropertyChanged("InjectionDelay");        // notify that the injection delay may be updated
            }
        }

        public Visibility NumberBaselineReadsVisibility
        {
            get 
            { 
                // Worked out each time it is read; no notice for it is raised in this class.
                if (!_mSettings.IsBaselineReadsAvailable)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _mErrorMessage;
            }

            set
            {
                _mErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
                
            }
        }

        /// <summary>
        /// Check if all user settings have valid values:
        /// </summary>
        /// <returns>
        /// returns true if any property for this settings has a wrong value; if all are OK, return false.
        /// </returns>
        public bool IsSettingValuesInError(out string errorString)
        {
            // The result and the message both come from the settings object, with no extra checks
            // here.
            return _mSettings.IsSettingsInError(out errorString);
        }

        /// <summary>
        /// A plain stored flag: setting IsError here raises no notice and does not reach the
        /// editor.
        /// </summary>
        private bool mIsError;

        /// <summary>
        /// Property to notify if these settings are in error state
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
            }
        }

        /// <summary>
        /// Refresh the settings legend
        /// </summary>
        public void RefreshSettingsLegend()
        {
            // The timing check runs before the summary is redrawn.
            _mViewModel.CheckTimingIsInError();
            _mViewModel.RefreshSettingsSummary();
        }

        private ParameterSuite GetHelpInformation()
        {
            // Finds the help for the tab named "InjectionAndDelayTab" with the
            // "_InjectionAndDelay" key.
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("InjectionAndDelayTab", "_InjectionAndDelay");
        }

        public void OnInjectorSettingsChanged()
        {
            // The null check keeps a raise with no subscribers from throwing.
            if (InjectorSettingsChanged != null)
                InjectorSettingsChanged(this, EventArgs.Empty);
        }
    }
}
