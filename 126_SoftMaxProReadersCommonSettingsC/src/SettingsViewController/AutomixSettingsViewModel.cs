/*
 * Exposes the shake and mix settings to a WPF view as bindable properties. Each property reads and
 * writes the IAutomixSettings object that the constructor takes from the editor's settings. The
 * editor view model passed in is shared: the constructor sets its help content, IsError sends it
 * the error state and a navigation name, and RefreshSettingsLegend asks it to rebuild its summary.
 * Setters on the shake flags and the mix type raise change notices for the derived IsShakeEnabled
 * and IsMixDiameterEnabled, so the view re-reads enabled state. IsSettingValuesInError checks the
 * current values against the minimum and maximum bounds held by the settings themselves.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class AutomixSettingsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Owning editor view model. This class writes its HelpParameterSuite,
        /// ErrorNavigationObjectName and IsError, and calls its RefreshSettingsSummary.
        /// </summary>
        private readonly ISettingsEditorViewModel _mViewModel;
        /// <summary>
        /// Backing settings object. Every mix property reads and writes it directly, so there is no
        /// local copy to keep in step.
        /// </summary>
        private readonly IAutomixSettings _mSettings;


        public AutomixSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = model.Settings.GetAutomixSettings();
            // The items must exist before the view binds. UpdateIsMixedDiameterEnabled then seeds
            // the diameter-enabled flag from the stored mix type; after that, the
            // MixTypeSelectedItem setter keeps the flag current.
            CreateAutomixItems();
            UpdateIsMixedDiameterEnabled();

            // The kinetic-reads shake option is set to Visible or Hidden only for
            // ISpectraMaxLSettings. For any other settings type the field keeps its default, which
            // for Visibility is Visible.
            if (model.Settings is ISpectraMaxLSettings)
            {
                var settings = model.Settings as ISpectraMaxLSettings;
                // Hidden, not Collapsed, so the option's layout space stays reserved when the read
                // type is not Kinetic.
                IsShakeBetweenKineticReadsVisible = settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ? Visibility.Visible : Visibility.Hidden;
            }
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }

        #region Properties

        #region Mixed
 
        /// <summary>
        /// Bounds are formatted with the invariant culture, so any decimal part always uses '.'
        /// whatever the user's locale.
        /// </summary>
        public string MinimumMixDuration
        {
            get
            {
                return _mSettings.MinimumMixDuration.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumMixDuration
        {
            get
            {
                return _mSettings.MaximumMixDuration.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MinimumMixSpeed
        {
            get
            {
                return _mSettings.MinimumMixSpeed.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumMixSpeed
        {
            get
            {
                return _mSettings.MaximumMixSpeed.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MinimumMixDiameter
        {
            get
            {
                return _mSettings.MinimumMixDiameter.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumMixDiameter
        {
            get
            {
                return _mSettings.MaximumMixDiameter.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Recomputes whether the diameter applies before announcing the change; ConventionalMix
        /// turns the diameter field off and any other type turns it on.
        /// </summary>
        public AutomixType MixTypeSelectedItem
        {
            get
            {
                return _mSettings.MixType;
            }
            set
            {
                _mSettings.MixType = value;
                UpdateIsMixedDiameterEnabled();
                OnPropertyChanged("MixTypeSelectedItem");
            }
        }

        /// <summary>
        /// Keyed by enum name, so a combo box can show the key and bind the value. The same
        /// instance is returned on every get.
        /// </summary>
        public Dictionary<string, AutomixType> AutomixItems
        {
            get
            {
                return _mAutomixItems;
            }
        }

        public int MixSpeed
        {
            get
            {
                return _mSettings.MixSpeed;
            }
            set
            {
                _mSettings.MixSpeed = value;
                OnPropertyChanged("MixSpeed");
            }
        }

        /// <summary>
        /// Derived and read-only: true when either shake option is on. Both shake setters raise its
        /// change notice, because nothing else would.
        /// </summary>
        public bool IsShakeEnabled
        {
            get
            {
                return ShakeBeforeRead || ShakeBetweenKineticReads;
            }
        }

        public int MixDiameter
        {
            get
            {
                return _mSettings.MixDiameter;
            }
            set
            {
                _mSettings.MixDiameter = value;
                OnPropertyChanged("MixDiameter");
            }
        }

        public double MixDurationInSeconds
        {
            get
            {
                return _mSettings.MixDuration;
            }
            set
            {
                _mSettings.MixDuration = value;
                OnPropertyChanged("MixDurationInSeconds");
            }
        }

        /// <summary>
        /// The getter combines the stored flag with IsShakeEnabled, so with MicroTiterMix but both
        /// shake options off it still returns false. The setter stores only the flag, and on false
        /// it also re-announces MixDiameter.
        /// </summary>
        public bool IsMixDiameterEnabled
        {
            get
            {
                return _mIsMixDiameterEnabled && IsShakeEnabled;
            }
            set
            {
                _mIsMixDiameterEnabled = value;
                OnPropertyChanged("IsMixDiameterEnabled");
                if (!value)
                {
                    OnPropertyChanged("MixDiameter");
                }
            }
        }

        /// <summary>
        /// Toggling this changes IsShakeEnabled and therefore IsMixDiameterEnabled, so both are
        /// announced. On false, duration, diameter and speed are re-announced as well, making bound
        /// controls re-read them.
        /// </summary>
        public bool ShakeBeforeRead
        {
            get
            {
                return _mSettings.ShakeBeforeRead;
            }
            set
            {
                _mSettings.ShakeBeforeRead = value;
                OnPropertyChanged("ShakeBeforeRead");
                OnPropertyChanged("IsShakeEnabled");
                OnPropertyChanged("IsMixDiameterEnabled");              
                if (!value)
                {
                    OnPropertyChanged("MixDurationInSeconds");
                    OnPropertyChanged("MixDiameter");
                    OnPropertyChanged("MixSpeed");
                }
            }
        }

        /// <summary>
        /// Writes ShakeBeforeKineticReads on the settings. Unlike ShakeBeforeRead, clearing it does
        /// not re-announce the mix values.
        /// </summary>
        public bool ShakeBetweenKineticReads
        {
            get
            {
                return _mSettings.ShakeBeforeKineticReads;
            }
            set
            {
                _mSettings.ShakeBeforeKineticReads = value;
                OnPropertyChanged("ShakeBetweenKineticReads");
                OnPropertyChanged("IsShakeEnabled");
                OnPropertyChanged("IsMixDiameterEnabled");
            }
        }

        public Visibility IsShakeBetweenKineticReadsVisible
        {
            get
            {
                return _mIsShakeBetweenKineticReadsVisible;
            }
            set
            {
                _mIsShakeBetweenKineticReadsVisible = value;
                OnPropertyChanged("IsShakeBetweenKineticReadsVisible");
            }
        }

        #region Mixed State Members
        private bool _mIsMixDiameterEnabled;
        private Visibility _mIsShakeBetweenKineticReadsVisible;
        #endregion

        private Dictionary<string, AutomixType> _mAutomixItems;

        #endregion

        /// <summary>
        /// Returns false with an empty message whenever ShakeBeforeRead is off, whatever the stored
        /// values. Otherwise duration and speed must lie inside their inclusive bounds: a duration
        /// of 5 with bounds 1 to 10 passes, and 11 fails. Diameter is checked only while
        /// IsMixDiameterEnabled holds. Any failure yields the same resource message, which does not
        /// say which value failed.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            if (!_mSettings.ShakeBeforeRead)
            {
                return false;
            }

            var isError = _mSettings.MixDuration < _mSettings.MinimumMixDuration || _mSettings.MixDuration > _mSettings.MaximumMixDuration ||
                          _mSettings.MixSpeed < _mSettings.MinimumMixSpeed || _mSettings.MixSpeed > _mSettings.MaximumMixSpeed;

            if (IsMixDiameterEnabled)
            {
                isError = isError || _mSettings.MixDiameter < _mSettings.MinimumMixDiameter || _mSettings.MixDiameter > _mSettings.MaximumMixDiameter;
            }

            if(isError)
            {
                errorString = Properties.Resources.AutomixSettingsError;
            }
            return isError;
        }

        private bool mIsError;
        /// <summary>
        /// Every set, true or false, overwrites the editor's ErrorNavigationObjectName with this
        /// tab's name and copies the flag to the editor's IsError.
        /// </summary>
        public bool IsError
        {
            get
            {
                return this.mIsError;
            }

            set
            {
                this.mIsError = value;
                this._mViewModel.ErrorNavigationObjectName = AutomixSettingsUI.NavigationName;
                this._mViewModel.IsError = this.mIsError;
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Four entries, one per listed AutomixType. Dictionary.Add throws on a duplicate key, so
        /// each enum name must be distinct.
        /// </summary>
        private void CreateAutomixItems()
        {
            _mAutomixItems = new Dictionary<string, AutomixType>();
            _mAutomixItems.Add(AutomixType.ConventionalMix.ToString(), AutomixType.ConventionalMix);
            _mAutomixItems.Add(AutomixType.MicroTiterMix.ToString(), AutomixType.MicroTiterMix);
            _mAutomixItems.Add(AutomixType.MixInCuvette.ToString(), AutomixType.MixInCuvette);
            _mAutomixItems.Add(AutomixType.MixInSample.ToString(), AutomixType.MixInSample);
        }

        /// <summary>
        /// Goes through the IsMixDiameterEnabled setter, so the view is notified of the change.
        /// </summary>
        private void UpdateIsMixedDiameterEnabled()
        {
            IsMixDiameterEnabled = _mSettings.MixType != AutomixType.ConventionalMix;
        }

        #endregion
        /// <summary>
        /// Asks the editor to rebuild its settings summary; nothing in this class calls it.
        /// </summary>
        public void RefreshSettingsLegend()
        {
            _mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Help content looked up by tab and resource names; fetched once in the constructor.
        /// </summary>
        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("ShakeTab", "_Shake");
        }
    }
}
