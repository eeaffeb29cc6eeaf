using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class LmbSensitivitySettingsViewModel : MaxlineSensitivitySettingsViewModel
    {
        private readonly IMultimodeSettings mMultimodeSettings;

        private readonly MaxlineSettingsPaneViewModel mViewModel;

        private readonly LmbSensitivitySettings mPmtSettings;

        private readonly IAttenuation mAttenuation;

        private string mReadingHeightString;
        private string mIntegrationTimeSecondString;
        private string mExcitationTimeString;
        private string mMeasurementDelayString;
        private string mMeasurementDelaySecondString;
        private string mIntegrationTimeString;

        public LmbSensitivitySettingsViewModel(MaxlineSettingsPaneViewModel settingsPaneViewModel) : base(settingsPaneViewModel)
        {
            // The constructor assumes the settings implement IMultimodeSettings and hold
            // LmbSensitivitySettings; otherwise the next line or later accesses throw.
            mMultimodeSettings = settingsPaneViewModel.Settings as IMultimodeSettings;
            mPmtSettings = mMultimodeSettings.SensitivitySettings as LmbSensitivitySettings;

            // Record the settings pane view model
            mViewModel = settingsPaneViewModel;

            // Get the attenuation from the detect method
            if (mMultimodeSettings.DetectMethod?.PmtGain != null)
            {
                mAttenuation = mMultimodeSettings.DetectMethod.PmtGain.Attenuation;
            }

            // Tell the settings that the soft is allows reading from bottom
            mPmtSettings.IsReadFromBottomSupported = IsReadFromBottomVisible == Visibility.Visible;

            // Notify the UI that the attenuation selection may have changed
            OnPropertyChanged("AttenuationMode");

            // Toggling bottom reading can change whether and where reading height applies, so the
            // height and its visibility are re-raised and the optics error is rechecked.
            PropertyChanged += (sender, args) =>
            {
                //if the user changed the read from bottom the notify the ui that the read height may have changed
                if (args.PropertyName == "IsReadFromBottom")
                {
                    OnPropertyChanged("ReadingHeight");
                    OnPropertyChanged("ReadingHeightVisibility");
                    mViewModel.CheckIfPmtOpticsIsInError();
                }
            };

            // The current settings are pushed into the method once at construction, which may also
            // reset an illegal excitation time to the minimum.
            UpdateMethodParameters();

            // This is done after the handler is attached, so clearing it also refreshes the height
            // bindings and the optics error.
            if (IsReadFromBottomVisible != Visibility.Visible)
            {
                // Set IsReadFromBottom to false to use the value of IsReadFromBottomVisible in the Sensitivity setting view
                IsReadFromBottom = false;
            }
        }

        /// <summary>
        /// This getter can also write. When the current filter is 0 it selects the first legal
        /// level, so evaluating SupportsAttenuation may change AttenuationMode.
        /// </summary>
        public Collection<int> AttenuationEnum
        {
            get
            {
                Collection<int> enumList = new Collection<int>();

                // If we didn't get a detect method, bail
                if (mAttenuation == null || mAttenuation.SelectedAttenuationLevel.LegalValues.Count == 0)
                {
                    return enumList;
                }

                // Add all the possible attenuation filters from the detect method
                foreach (int i in mAttenuation.SelectedAttenuationLevel.LegalValues)
                {
                    enumList.Add(i);
                }

                // If the selected mode isn't valid, force it
                if (AttenuationMode == 0 && enumList.Count > 0)
                {
                    AttenuationMode = enumList[0];
                }

                return enumList;
            }
        }

        public bool IsAttenuationSelected
        {
            get
            {
                return mPmtSettings.IsAttenuationSelected;
            }
            set
            {
                mPmtSettings.IsAttenuationSelected = value;

                OnPropertyChanged("IsAttenuationSelected");
                mViewModel.RefreshSettingsSummary();
            }
        }

        public int AttenuationMode
        {
            get
            {
                return mPmtSettings.AttenuationFilter;
            }
            set
            {
                mPmtSettings.AttenuationFilter = value;

                mViewModel.RefreshSettingsSummary();
            }
        }


        public Visibility SupportsAttenuation
        {
            get
            {
                // Attenuation is offered only with High gain, and PMTGainSelectedItem clears the
                // attenuation selection when gain leaves High.
                if (AttenuationEnum.Count > 0 &&
                    PMTGainSelectedItem == PmtSettingType.High)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }


        /// <summary>
        /// We allow to use bottom reader if 
        /// Paradigm is not used or 
        /// Paradigm Fluidics is not enabled or
        /// Paradigm Fluidics is enabled but Fluidics mode is Off
        /// 
        /// We don't allow to use bottom reader if
        /// An inject method is selected and
        /// Paradigm Fluidics is enabled and
        /// Fluidics mode is on
        /// </summary>
        public bool IsReadFromBottomEnabled
        {
            get
            {
                // The bottom-reading rule is relaxed unless Paradigm settings are in use, fluidics
                // is used, and the method is Luminescence. In that case all four wavelength pairs
                // are allowed.
                if (!(mMultimodeSettings is ParadigmSettings) ||
                    !((ParadigmSettings)mMultimodeSettings).Fluidics.IsUsed ||
                    mMultimodeSettings.SelectedMethod != MeasureTech.Luminescence)
                {
                    AllowedPairs(new[] { 1, 2, 3, 4 });

                    // AlphaScreen skips the bottom-support check and drops to the restricted path
                    // below, which allows only pair 1.
                    if (mMultimodeSettings.SelectedMethod != MeasureTech.AlphaScreen)
                    {
                        var detectMethodForBottomOption = mMultimodeSettings.DetectMethod as IBottomReading;

                        if (detectMethodForBottomOption == null || detectMethodForBottomOption.IsBottomReadingSupported)
                        {
                            return true;
                        }
                        return false;
                    }
                }

                // This getter has side effects: it narrows the wavelength pairs, and for
                // non-"imli" microplate groups it forces a bottom read and disables the checkbox.
                // Each UI evaluation can therefore change the settings.
                AllowedPairs(new[] { 1 });

                if (!mViewModel.Settings.MicroplateGroup.Contains("imli"))
                {
                    // Setting this raises the IsReadFromBottom change, which the constructor's
                    // handler turns into reading height notifications and an optics error check.
                    IsReadFromBottom = true;
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Getter for the visibility of IsReadFromBottom checkbox
        /// </summary>
        public override Visibility IsReadFromBottomVisible
        {
            get
            {
                // A method that implements IBottomReading decides visibility by itself. Only other
                // methods fall back to the base rule.
                var detectMethodForBottomOption = mMultimodeSettings.DetectMethod as IBottomReading;

                if (detectMethodForBottomOption != null)
                {
                    if (!detectMethodForBottomOption.IsBottomReadingSupported)
                    {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }
                return base.IsReadFromBottomVisible;
            }
        }

        /// <summary>
        /// The polarization selection is only visible when advanced settings are on
        /// and the settings support polarization selection
        /// </summary>
        public Visibility PolarizationSelectionVisibility
        {
            get
            {
                bool advancedSettingsOn = false;
                // A missing or unparsable app setting leaves advanced settings off, which hides
                // the polarization controls.
                bool.TryParse(SettingsUtility.GetAppSetting("AdvancedSettingsOn", false.ToString()), out advancedSettingsOn);

                if (!advancedSettingsOn || !mPmtSettings.SupportsPolarizationSelection)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Get or set whether the polarization is fixed to horizontal
        /// </summary>
        public bool IsHorizontalPolarizationFix
        {
            get
            {
                return mPmtSettings.IsPolarizationHorizontalFix;
            }
            set
            {
                mPmtSettings.IsPolarizationHorizontalFix = value;
            }
        }

        /// <summary>
        /// Keep this function private
        /// Don't allow to call this function from UI
        /// </summary>
        /// <param name="pairs"></param>
        private void AllowedPairs(int[] pairs)
        {
            // Only Paradigm tune wavelength settings receive the pair restriction. Other
            // wavelength settings are left as they are.
            if (mViewModel.Settings.WavelengthSettings is ParadigmTuneWavelengthSettings)
            {
                ((ParadigmTuneWavelengthSettings)mViewModel.Settings.WavelengthSettings).WavelengthPairsSupported = pairs;
            }
        }

        /// <summary>
        /// A string of the reading height, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string ReadingHeightString
        {
            get
            {
                // The cached text is used until it becomes null or empty, and only then rebuilt
                // from the model. An empty edit therefore shows the model value on the next read.
                if (string.IsNullOrEmpty(mReadingHeightString))
                {
                    mReadingHeightString = ReadingHeight.ToString(CultureInfo.CurrentCulture);
                }

                return mReadingHeightString;
            }

            set
            {
                double tempReadingHeight;
                // Unparsable text is dropped. The property change makes the binding re-read the
                // cached text, which is the last valid text or the formatted model value.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out tempReadingHeight))
                {
                    mReadingHeightString = value;
                    ReadingHeight = tempReadingHeight;
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be reafreshed

                OnPropertyChanged("ReadingHeightString");
            }
        }

        /// <summary>
        /// Get or set the reading height
        /// </summary>
        public double ReadingHeight
        {
            get
            {
                return mMultimodeSettings.ReadingHeight;
            }
            set
            {
                mMultimodeSettings.ReadingHeight = value;

                mViewModel.RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// Gain is a manual setting
        /// </summary>
        public override PmtSettingType PMTGainSelectedItem
        {
            get
            {
                return base.PMTGainSelectedItem;
            }
            set
            {
                // Attenuation is cleared before the base gain is changed, so the summary refreshed
                // by IsAttenuationSelected still shows the old gain.
                if (value != PmtSettingType.High)
                {
                    // Also disable the attenuation if we did that
                    if (IsAttenuationSelected)
                    {
                        IsAttenuationSelected = false;
                    }
                }

                base.PMTGainSelectedItem = value;

                OnPropertyChanged("SupportsAttenuation");
            }
        }

        /// <summary>
        /// What types of PMT gain settings are supported by this reader?
        /// </summary>
        public override Dictionary<string, PmtSettingType> PMTGainItems
        {
            get
            {
                var items = new Dictionary<string, PmtSettingType>();

                // Auto comes first in the dictionary when it is supported. The loop then relies on
                // the enum values running contiguously from Low to Manual.
                if (mViewModel.Settings.SensitivitySettings.IsAutoPMTSupported)
                {
                    items.Add(GetStringValue(PmtSettingType.Auto), PmtSettingType.Auto);
                }

                // Add all the Maxline Reader Gain options
                for (PmtSettingType value = PmtSettingType.Low;
                     value <= PmtSettingType.Manual;
                     value++)
                {
                    // Manual is left out for wavelength scans; with no detect method selected it
                    // is listed.
                    if (value == PmtSettingType.Manual && mMultimodeSettings.DetectMethod != null && mMultimodeSettings.DetectMethod.IsWavelengthScan)
                    {
                        //Manual gain is not available if wavelength scan is selected
                        continue;
                    }

                    items.Add(GetStringValue(value), value);
                }

                return items;
            }
        }

        /// <summary>
        /// Get the maximum reading height
        /// </summary>
        public double MaxReadingHeight
        {
            get
            {
                return mMultimodeSettings.MaxReadingHeight;
            }
        }

        /// <summary>
        /// Get the minimum reading height
        /// </summary>
        public double MinReadingHeight
        {
            get
            {
                return mMultimodeSettings.MinReadingHeight;
            }
        }

        /// <summary>
        /// ReadingHeight is only visible if the reading height can be changed
        /// </summary>
        public Visibility ReadingHeightVisibility
        {
            get
            {
                if (!mMultimodeSettings.CanReadHeightBeChanged)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Find out if the FlashesPerRead is supported by this method
        /// </summary>
        public Visibility FlashesPerReadVisibility
        {
            get
            {
                if (!IsParameterSupported("NrOfPulses"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// A string of the second Luminescence Integration Time, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string IntegrationTimeSecondString
        {
            get
            {
                if (string.IsNullOrEmpty(mIntegrationTimeSecondString))
                {
                    // The "0.########" format drops trailing zeros and keeps up to eight decimals;
                    // for example, 2.50 shows as "2.5".
                    mIntegrationTimeSecondString = string.Format(CultureInfo.CurrentCulture, "{0:0.########}", IntegrationTimeSecond);
                }

                return mIntegrationTimeSecondString;
            }

            set
            {
                double temp;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out temp))
                {
                    mIntegrationTimeSecondString = value;
                    IntegrationTimeSecond = temp;
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be rewritten

                OnPropertyChanged("IntegrationTimeSecondString");
            }
        }

        /// <summary>
        /// Get or set the second Luminescence Integration Time
        /// </summary>
        public double IntegrationTimeSecond
        {
            get
            {
                return mPmtSettings.IntegrationTimeSecond;
            }
            set
            {
                mPmtSettings.IntegrationTimeSecond = value;

                UpdateMethodParameters();
            }
        }

        /// <summary>
        /// Get the minimum second Luminescence Integration Time
        /// </summary>
        public double IntegrationTimeSecondMin
        {
            get
            {
                return mPmtSettings.IntegrationTimeSecondMin;
            }
        }

        /// <summary>
        /// Get the maximum second Luminescence Integration Time
        /// </summary>
        public double IntegrationTimeSecondMax
        {
            get
            {
                return mPmtSettings.IntegrationTimeSecondMax;
            }
        }

        /// <summary>
        /// Is the IntegrationTime2 (second Luminescence Integration Time) supported?
        /// </summary>
        public Visibility IntegrationTimeSecondIsSupported
        {
            get
            {
                if (!IsParameterSupported("IntegrationTime2"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// A string of the excitation Time, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string ExcitationTimeString
        {
            get
            {
                if (string.IsNullOrEmpty(mExcitationTimeString))
                {
                    mExcitationTimeString = string.Format(CultureInfo.CurrentCulture, "{0:0.########}", ExcitationTime);
                }

                return mExcitationTimeString;
            }

            set
            {
                double temp;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out temp))
                {
                    mExcitationTimeString = value;
                    ExcitationTime = temp;
                    if (ExcitationTime != temp)
                    {
                        mExcitationTimeString = null;
                    }
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be rewritten

                OnPropertyChanged("ExcitationTimeString");
            }
        }

        /// <summary>
        /// Get or set the Excitation Time
        /// </summary>
        public double ExcitationTime
        {
            get
            {
                return mPmtSettings.ExcitationTime;
            }
            set
            {
                mPmtSettings.ExcitationTime = value;

                UpdateMethodParameters();
            }
        }

        /// <summary>
        /// Get the minimum  Excitation Time
        /// </summary>
        public double ExcitationTimeMin
        {
            get
            {
                return mPmtSettings.ExcitationTimeMin;
            }
        }

        /// <summary>
        /// Get the maximum Excitation Time
        /// </summary>
        public double ExcitationTimeMax
        {
            get
            {
                return mPmtSettings.ExcitationTimeMax;
            }
        }

        /// <summary>
        /// Is the LedTime (Excitation Time) supported?
        /// </summary>
        public Visibility ExcitationTimeIsSupported
        {
            get
            {
                if (!IsParameterSupported("LedTime"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        /// <summary>
        /// A string of the measurement Delay, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string MeasurementDelayString
        {
            get
            {
                if (string.IsNullOrEmpty(mMeasurementDelayString))
                {
                    mMeasurementDelayString = string.Format(CultureInfo.CurrentCulture, "{0:0.########}", MeasurementDelay);
                }

                return mMeasurementDelayString;
            }

            set
            {
                double temp;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out temp))
                {
                    mMeasurementDelayString = value;
                    MeasurementDelay = temp;
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be rewritten

                OnPropertyChanged("MeasurementDelayString");
            }
        }

        /// <summary>
        /// Get or set the Measurement Delay
        /// </summary>
        public double MeasurementDelay
        {
            get
            {
                return mPmtSettings.MeasurementDelay;
            }
            set
            {
                mPmtSettings.MeasurementDelay = value;

                UpdateMethodParameters();
            }
        }

        /// <summary>
        /// Get the minimum  Measurement Delay
        /// </summary>
        public double MeasurementDelayMin
        {
            get
            {
                return mPmtSettings.MeasurementDelayMin;
            }
        }

        /// <summary>
        /// Get the maximum Measurement Delay
        /// </summary>
        public double MeasurementDelayMax
        {
            get
            {
                return mPmtSettings.MeasurementDelayMax;
            }
        }

        /// <summary>
        /// Is the "Deley2MeasTime" (Measurement Delay) supported?
        /// </summary>
        public Visibility MeasurementDelayIsSupported
        {
            get
            {
                // The control is shown if either parameter name is present and not hidden, because
                // UpdateMethodParameters writes the same delay to both.
                if (!IsParameterSupported("Deley2MeasTime") && !IsParameterSupported("Deley2MeasTime1"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        /// <summary>
        /// A string of the second measurement Delay, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string MeasurementDelaySecondString
        {
            get
            {
                if (string.IsNullOrEmpty(mMeasurementDelaySecondString))
                {
                    mMeasurementDelaySecondString = string.Format(CultureInfo.CurrentCulture, "{0:0.########}", MeasurementDelaySecond);
                }

                return mMeasurementDelaySecondString;
            }

            set
            {
                double temp;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out temp))
                {
                    mMeasurementDelaySecondString = value;
                    MeasurementDelaySecond = temp;
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be rewritten

                OnPropertyChanged("MeasurementDelaySecondString");
            }
        }

        /// <summary>
        /// Get or set the second Measurement Delay
        /// </summary>
        public double MeasurementDelaySecond
        {
            get
            {
                return mPmtSettings.MeasurementDelaySecond;
            }
            set
            {
                mPmtSettings.MeasurementDelaySecond = value;

                UpdateMethodParameters();
            }
        }

        /// <summary>
        /// Get the minimum second Measurement Delay
        /// </summary>
        public double MeasurementDelaySecondMin
        {
            get
            {
                return mPmtSettings.MeasurementDelaySecondMin;
            }
        }

        /// <summary>
        /// Get the maximum second Measurement Delay
        /// </summary>
        public double MeasurementDelaySecondMax
        {
            get
            {
                return mPmtSettings.MeasurementDelaySecondMax;
            }
        }

        /// <summary>
        /// Is the Deley2MeasTime2 (second Measurement Delay) supported?
        /// </summary>
        public Visibility MeasurementDelaySecondIsSupported
        {
            get
            {
                if (!IsParameterSupported("Deley2MeasTime2"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        /// <summary>
        /// A string of the Luminescence Integration Time, can be used to keep intermediate states when the TextBox
        /// is not valid
        /// </summary>
        public string IntegrationTimeString
        {
            get
            {
                if (string.IsNullOrEmpty(mIntegrationTimeString))
                {
                    mIntegrationTimeString = IntegrationTime.ToString(CultureInfo.CurrentCulture);
                }

                return mIntegrationTimeString;
            }

            set
            {
                double value2;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out value2))
                {
                    mIntegrationTimeString = value;
                    IntegrationTime = value2;
                }
                // If the ToString didn't work, just set the last string
                // If the setting didn't take, it will be refreshed

                OnPropertyChanged("IntegrationTimeString");
            }
        }

        public bool IntegrationTimeIsEnabled
        {
            get
            {
                return mViewModel.Settings.SensitivitySettings.IsIntegrationTimeEnabled;
            }
        }

        /// <summary>
        /// Get or set the Luminescence Integration Time
        /// </summary>
        public double IntegrationTime
        {
            get
            {
                // This reads and writes through the pane's current SensitivitySettings rather than
                // the one cached at construction, and the cast throws if that object is not
                // LmbSensitivitySettings.
                return ((LmbSensitivitySettings)mViewModel.Settings.SensitivitySettings).IntegrationTime;
            }
            set
            {
                ((LmbSensitivitySettings)mViewModel.Settings.SensitivitySettings).IntegrationTime = value;

                UpdateMethodParameters();
            }
        }

        /// <summary>
        /// The integer number of flashes each actual reading is read and averaged
        /// </summary>
        public int FlashesPerRead
        {
            get
            {
                return mViewModel.Settings.SensitivitySettings.FlashesPerRead;
            }
            set
            {
                mViewModel.Settings.SensitivitySettings.FlashesPerRead = value;

                UpdateMethodParameters();
                OnPropertyChanged("FlashesPerRead");
            }
        }

        public static int PmtVoltageMedium
        {
            get
            {
                return 500;
            }
        }

        /// <summary>
        ///  For Maxline and Multimode readers, when PMT Optics is selected the PMT Gain setting is disabled 
        ///  because PMT Optics fix the PMT Gain setting to low, so just show the low setting.
        ///  
        /// </summary>
        public bool IsPmtGainEnabled
        {
            get
            {
                var sensitivitySettings = mViewModel.Settings.SensitivitySettings as LmbSensitivitySettings;
                // A null or non-LMB sensitivity setting counts as not selectable, so the gain
                // control is disabled and the fixed-gain tooltip is shown.
                return sensitivitySettings != null && sensitivitySettings.IsPmtGainSelectable;
            }
        }

        /// <summary>
        /// when PMT gain is fixed to Low, it display a tooltip text to notify the user that 
        /// PMT gain is fixed to low and the user can not to change it. 
        /// </summary>
        public string PmtGainTooltipText
        {
            get
            {
                if (!IsPmtGainEnabled)
                {
                    return SoftMaxPro.LMBPlugIn.Properties.Resources.PmtGainFixedTooltip;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// If pmt gain is fixed to low, it will always be low, then it doesn't display a tooltip
        /// </summary>
        public bool IsPmtGainTooltipEnabled
        {
            get
            {
                return !IsPmtGainEnabled;
            }
        }

        /// <summary>
        /// Update the method to reflect user changes
        /// </summary>
        private void UpdateMethodParameters()
        {
            // With no detect method nothing is written and no change notifications are raised, so
            // the timing error check and the summary are not refreshed either.
            if (mMultimodeSettings.DetectMethod != null)
            {
                // Get the parameters of the detect method to modify them appropriately
                foreach (MethodParameter pm in mMultimodeSettings.DetectMethod.Parameters)
                {
                    // Integration time is held in the view model in units 1000 times smaller than
                    // the parameter's, so it is divided by 1000 before writing. The result is
                    // clamped into [Min, Max]; for example, 2500 becomes 2.5, and with a range of
                    // 0.1 to 2 it is written as 2.
                    if (pm.Name == @"IntegrationTime" || pm.Name == @"IntegrationTime1")
                    {
                        // Clamp to the parameter range
                        double value = IntegrationTime / 1000.0d;
                        // Values below Min become Min and values above Max become Max, so a typed
                        // value outside the range still yields a legal parameter. The view model's
                        // IntegrationTime itself is left unchanged.
                        value = pm.Min > value ? pm.Min : pm.Max < value ? pm.Max : value;

                        pm.Value = value;
                    }

                    if (pm.Name == "NrOfPulses")
                    {
                        // Zero or negative flash counts are never pushed to the method, and the
                        // parameter keeps its previous value.
                        if (FlashesPerRead > 0)
                        {
                            pm.Value = FlashesPerRead;
                        }
                    }

                    // An illegal excitation time is not clamped but reset to the parameter's
                    // minimum, and the view model value is rewritten to match, scaled by 1000.
                    // Setting ExcitationTime calls UpdateMethodParameters again, which ends
                    // because Min is expected to be legal on the second pass.
                    if (pm.Name == "LedTime")
                    {
                        double J1 = (ExcitationTime / 1000.0d);
                        if (pm.IsValueLegal(J1))
                        {
                            pm.Value = J1;
                        }
                        else
                        {
                            pm.Value = pm.Min;
                            // This re-enters UpdateMethodParameters while the parameter loop is
                            // still running. The nested pass rewrites every parameter before the
                            // outer loop continues.
                            ExcitationTime = pm.Min * 1000.0d;
                        }
                    }

                    // The second integration time and both measurement delays are written without
                    // a range check, unlike the first integration time and the excitation time.
                    if (pm.Name == "IntegrationTime2")
                    {
                        pm.Value = IntegrationTimeSecond / 1000.0d;
                    }

                    if (pm.Name == "Deley2MeasTime" || pm.Name == "Deley2MeasTime1")
                    {
                        pm.Value = MeasurementDelay / 1000.0d;
                    }

                    if (pm.Name == "Deley2MeasTime2")
                    {
                        pm.Value = MeasurementDelaySecond / 1000.0d;
                    }
                }

                // Every edited time funnels through here, so the timing error check and the
                // summary refresh run after each accepted value.
                OnPropertyChanged("IntegrationTimeSecondIsEnabled");
                OnPropertyChanged("ExcitationTimeIsEnabled");
                OnPropertyChanged("NrOfPulsesIsEnabled");
                OnPropertyChanged("MeasurementDelayIsEnabled");
                OnPropertyChanged("FlashesPerRead");
                mViewModel.CheckTimingIsInError();
                mViewModel.RefreshSettingsSummary();
            }
        }

        // Checks if detect method has specified attribute on specified parameter
        private bool DoesParameterHaveAttribute(string name, MethodAttributes attr)
        {
            var detectMethod = mMultimodeSettings.DetectMethod;
            if (detectMethod == null)
            {
                return false;
            }

            // When names repeat, the first parameter with a matching name decides. A name that
            // matches but is asked about with any attribute other than read_only or hidden falls
            // through to the next parameter.
            foreach (MethodParameter par in detectMethod.Parameters)
            {
                if (par.Name == name)
                {
                    if (attr == MethodAttributes.ReadOnly)
                    {
                        return par.ReadOnly;
                    }
                    if (attr == MethodAttributes.Hidden)
                    {
                        return par.Hidden;
                    }
                }
            }

            // Parameter not found
            return true;
        }
        // Shortcut version for attr=hide
        private bool IsParameterSupported(string name)
        {
            return !DoesParameterHaveAttribute(name, MethodAttributes.Hidden);
        }
    }
}
