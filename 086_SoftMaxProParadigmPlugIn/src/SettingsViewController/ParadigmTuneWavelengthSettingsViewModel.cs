/*
 * Edits up to four excitation/emission wavelength pairs, the choice between known wavelengths and
 * the spectral optimizer, and the number of pairs. Values are stored in the pane's
 * ParadigmTuneWavelengthSettings. The pane's detect method is captured once at construction and
 * kept in step with them. Changing an excitation or the pair count recomputes the allowed ranges
 * from the method's ITunableWL limits, copies excitations onto the method's ExcitationFilter
 * parameters, and asks the pane for timing, optics and summary updates. Changing the count also
 * switches the method's measurement type while keeping its timing parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Nordanix.Controls.Interfaces;
using Nordanix.ResourceReader;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.ExceptionLogging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    public class ParadigmTuneWavelengthSettingsViewModel : NotifyPropertyChanged
    {	
        #region Fields
        /// <summary>
        /// Typed as the Paradigm pane, so its check methods are called directly, apart from the
        /// timing check in CheckTimingIsInError.
        /// </summary>
        protected readonly ParadigmSettingsPaneViewModel mViewModel = null;
        protected ParadigmTuneWavelengthSettings mTuneWlSettings = null;
        protected bool mIsError = false;
        /// <summary>
        /// Captured once in the constructor; UpdateNrOfWavelengthPairs writes this same object back
        /// to the pane's CurrentSettings.
        /// </summary>
        protected IDetectMethod mMethod = null;

        /// <summary>
        /// Default pair applied by the SetWlPair helpers; emission sits 50 above excitation.
        /// </summary>
        protected readonly int MDefaultEx = 485;
        protected readonly int MDefaultEm = 535;

        #endregion Fields

        public ParadigmTuneWavelengthSettingsViewModel(ParadigmSettingsPaneViewModel model)
        {
            mViewModel = model;
            // A direct cast, so the pane's Settings must be ParadigmSettings or construction
            // throws.
            mMethod = ((ParadigmSettings)mViewModel.Settings).DetectMethod;
            mTuneWlSettings = mViewModel.Settings.WavelengthSettings as ParadigmTuneWavelengthSettings;
            // Limits are computed first so they are ready before the pair count is synchronised
            // with the method.
            UpdateMinMaxValues();
            // Passing the current count makes UpdateNrOfWavelengthPairs return early when the
            // method already holds that count.
            UpdateNrOfWavelengthPairs(NrOfWavelengthPairsSelected);
            if(NrOfWavelengthPairsSelected > 0)
                UpdateAllExcitations();
        }

        public virtual String ImageFileName
        {
            get
            {
                // Every entry must be a ParadigmReadModeObject; the first selected one names the
                // image, for example read mode Fluorescence gives FluorescenceTune.png, and with
                // none selected the fluorescence image is used.
                foreach(ReadModeObject next in mViewModel.ReadModes)
                {
                    ParadigmReadModeObject current = (ParadigmReadModeObject)next;
                    if (current.IsSelected)
                        return String.Format("/SoftMaxPro.ParadigmPlugIn;component/Resources/{0}Tune.png", current.ReadMode);
                }

                return "/SoftMaxPro.ParadigmPlugIn;component/Resources/FluorescenceTune.png";
            }
        }

        /// <summary>
        /// This property and KnownWavelengths are two views of one flag; neither setter raises a
        /// change notification for the other.
        /// </summary>
        public bool UnknownWavelengths
        {
            get
            {
                return mTuneWlSettings.UseSpectralOptimizer;
            }
            set
            {
                mTuneWlSettings.UseSpectralOptimizer = value;
                mViewModel.RefreshSettingsSummary();
            }
        }

        public bool KnownWavelengths
        {
            get { return !mTuneWlSettings.UseSpectralOptimizer; }
            set 
            {
                mTuneWlSettings.UseSpectralOptimizer = !value;
                mViewModel.RefreshSettingsSummary();
            }
        }

        #region First Wavelength Pair
        public int Excitation
        {
            // The stored value is truncated to a whole number.
            get { return (int)mTuneWlSettings.Excitation; }
            set 
            { 				
                mTuneWlSettings.Excitation = value;
                // Limits are recomputed because MinEmission and OptimumEmission are derived from
                // this excitation.
                UpdateMinMaxValues();
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckIfPmtOpticsIsInError();
                // Pushed to the method only when pair 1 is within the selected count.
                UpdateExcitationAndCheckKineticTiming(1, value);
                OnPropertyChanged("Excitation");
                OnPropertyChanged("ExEmSpreadWarningVisible");
            }
        }

        public int Emission
        {
            get { return (int)mTuneWlSettings.Emission; }
            set
            {
                mTuneWlSettings.Emission = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("Emission");
                OnPropertyChanged("ExEmSpreadWarningVisible");
            }
        }

        public virtual Visibility ExEmSpreadWarningVisible
        {
            get
            {
                // Shown when the spread is at least MinSpread and below OptimumSpread: with
                // MinSpread 20 and OptimumSpread 50, excitation 480 with emission 515 gives 35 and
                // shows it, while emission 530 gives 50 and hides it.
                return (Emission - Excitation) >= MinSpread && (Emission - Excitation) < OptimumSpread ?
                    Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion First Wavelength Pair

        #region Second Wavelength Pair
        public int Excitation2
        {
            get { return (int)mTuneWlSettings.Excitation2; }
            set
            {
                // Pairs 2 to 4 follow the same steps as pair 1, indexed by their pair number.
                mTuneWlSettings.Excitation2 = value;
                UpdateMinMaxValues();
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckIfPmtOpticsIsInError();
                UpdateExcitationAndCheckKineticTiming(2, value);
                OnPropertyChanged("Excitation2");
                OnPropertyChanged("ExEmSpread2WarningVisible");
            }
        }

        public int Emission2
        {
            get { return (int)mTuneWlSettings.Emission2; }
            set
            {
                // Emission setters do not recompute limits or check optics, since no limit depends
                // on emission.
                mTuneWlSettings.Emission2 = value;
                OnPropertyChanged("Emission2");
                OnPropertyChanged("ExEmSpread2WarningVisible");
                mViewModel.RefreshSettingsSummary();
            }
        }

        public virtual Visibility ExEmSpread2WarningVisible
        {
            get
            {
                return (Emission2 - Excitation2) >= MinSpread && (Emission2 - Excitation2) < OptimumSpread ?
                    Visibility.Visible : Visibility.Hidden;

            }
        }
        #endregion Second Wavelength Pair

        #region Third Wavelength Pair
        public int Excitation3
        {
            get { return (int)mTuneWlSettings.Excitation3; }
            set
            {
                mTuneWlSettings.Excitation3 = value;
                UpdateMinMaxValues();
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckIfPmtOpticsIsInError();
                UpdateExcitationAndCheckKineticTiming(3, value);
                OnPropertyChanged("Excitation3");
                OnPropertyChanged("ExEmSpread3WarningVisible");
            }
        }

        public int Emission3
        {
            get { return (int)mTuneWlSettings.Emission3; }
            set
            {
                mTuneWlSettings.Emission3 = value;
                OnPropertyChanged("Emission3");
                OnPropertyChanged("ExEmSpread3WarningVisible");
                mViewModel.RefreshSettingsSummary();
            }
        }

        public virtual Visibility ExEmSpread3WarningVisible
        {
            get
            {
                return (Emission3 - Excitation3) >= MinSpread && (Emission3 - Excitation3) < OptimumSpread ?
                    Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion Third Wavelength Pair

        #region Fourth Wavelength Pair
        public int Excitation4
        {
            get { return (int)mTuneWlSettings.Excitation4; }
            set
            {
                mTuneWlSettings.Excitation4 = value;
                UpdateMinMaxValues();
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckIfPmtOpticsIsInError();
                UpdateExcitationAndCheckKineticTiming(4, value);
                OnPropertyChanged("Excitation4");
                OnPropertyChanged("ExEmSpread4WarningVisible");
            }
        }

        public int Emission4
        {
            get { return (int)mTuneWlSettings.Emission4; }
            set
            {
                mTuneWlSettings.Emission4 = value;
                OnPropertyChanged("Emission4");
                OnPropertyChanged("ExEmSpread4WarningVisible");
                mViewModel.RefreshSettingsSummary();
            }
        }

        public virtual Visibility ExEmSpread4WarningVisible
        {
            get
            {
                return (Emission4 - Excitation4) >= MinSpread && (Emission4 - Excitation4) < OptimumSpread ?
                    Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion Fourth Wavelength Pair

        #region helpers to set Default Spectra

        /// <summary>
        /// The helpers assign through the properties, so every setter side effect runs; excitation
        /// goes first, so the emission limits are updated before the emission is set.
        /// </summary>
        public void SetWlPair1ToDefaultValues()
        {
            Excitation = MDefaultEx;
            Emission = MDefaultEm;
        }

        public void SetWlPair2ToDefaultValues()
        {
            Excitation2 = MDefaultEx;
            Emission2 = MDefaultEm;
        }

        public void SetWlPair3ToDefaultValues()
        {
            Excitation3 = MDefaultEx;
            Emission3 = MDefaultEm;
        }

        public void SetWlPair4ToDefaultValues()
        {
            Excitation4 = MDefaultEx;
            Emission4 = MDefaultEm;
        }
        #endregion

        #region Min and Max Values

        #region Emission 
        /// <summary>
        /// The Min, Max and Optimum values are plain auto-properties written only by
        /// UpdateMinMaxValues; they raise no change notifications.
        /// </summary>
        public int MinEmission
        {
            get;
            set;
        }

        public int MaxEmission
        {
            get;
            set;
        }
        #endregion

        #region Excitation
        public int MinExcitation
        {
            get;
            set;
        }

        public int MaxExcitation
        {
            get;
            set;
        }
        #endregion

        public int OptimumEmission
        {
            get;
            set;
        }

        #region Emission 2
        public int MinEmission2
        {
            get;
            set;
        }

        public int MaxEmission2
        {
            get;
            set;
        }
        #endregion

        #region Excitation2
        public int MinExcitation2
        {
            get;
            set;
        }

        public int MaxExcitation2
        {
            get;
            set;
        }
        #endregion

        public int OptimumEmission2
        {
            get;
            set;
        }

        #region Emission 3
        public int MinEmission3
        {
            get;
            set;
        }

        public int MaxEmission3
        {
            get;
            set;
        }
        #endregion

        #region Excitation3
        public int MinExcitation3
        {
            get;
            set;
        }

        public int MaxExcitation3
        {
            get;
            set;
        }
        #endregion

        public int OptimumEmission3
        {
            get;
            set;
        }

        #region Emission 4
        public int MinEmission4
        {
            get;
            set;
        }

        public int MaxEmission4
        {
            get;
            set;
        }
        #endregion

        #region Excitation4
        public int MinExcitation4
        {
            get;
            set;
        }

        public int MaxExcitation4
        {
            get;
            set;
        }
        #endregion

        public int OptimumEmission4
        {
            get;
            set;
        }
        #endregion Min and Max Values

        /// <summary>
        /// Both stay 0 until UpdateMinMaxValues finds an ITunableWL method; with both 0 no spread
        /// can be at least 0 and also below 0, so every spread warning stays hidden.
        /// </summary>
        protected int MinSpread
        {
            get;
            set;
        }

        protected int OptimumSpread
        {
            get;
            set;
        }

        #region Error handling

        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                // The navigation name is set on every assignment, including false, before the
                // pane's flag is updated.
                mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("WavelengthSettings");
                mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// The message is always empty; only the IsError flag is reported.
        /// </summary>
        public bool IsSettingValuesInError(out String errorString)
        {
            errorString = "";
            return IsError;
        }
        #endregion Error handling

        public int[] WavelengthPairsSupported
        {
            get
            {
                return mTuneWlSettings.WavelengthPairsSupported;
            }
        }

        /// <summary>
        /// The setter's order matters: the count is stored, limits are rebuilt, the method is
        /// switched, excitations are pushed, and then the timing, optics and more-settings checks
        /// and the summary refresh run. Only the pair visibilities are notified.
        /// </summary>
        public virtual int NrOfWavelengthPairsSelected
        {
            get
            {
                return mTuneWlSettings.NrOfWavelengthPairs;
            }

            set
            {
                mTuneWlSettings.NrOfWavelengthPairs = value;
                UpdateMinMaxValues();
                UpdateNrOfWavelengthPairs(value);
                UpdateAllExcitations();
                CheckTimingIsInError();
                mViewModel.CheckIfPmtOpticsIsInError();
                mViewModel.CheckIfMoreSettingsIsInError();
                mViewModel.RefreshSettingsSummary();

                OnPropertyChanged("WavelengthPair2Visible");
                OnPropertyChanged("WavelengthPair3Visible");
                OnPropertyChanged("WavelengthPair4Visible");
            }
        }

        /// <summary>
        /// Pairs beyond the selected count are skipped inside the called method.
        /// </summary>
        private void UpdateAllExcitations()
        {
            UpdateExcitationAndCheckKineticTiming(1, Excitation);
            UpdateExcitationAndCheckKineticTiming(2, Excitation2);
            UpdateExcitationAndCheckKineticTiming(3, Excitation3);
            UpdateExcitationAndCheckKineticTiming(4, Excitation4);
        }

        private void CheckTimingIsInError()
        {
            // I must use reflection because otherwise I would have to 
            // rewrite the call signature of this method in overridden methods in ViewModel
            mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
        }

        /// <summary>
        /// Makes the detect method's measurement type and NrOfWavelengthPairs parameter match the
        /// requested count; any exception is traced and logged, not rethrown.
        /// </summary>
        protected void UpdateNrOfWavelengthPairs(int value)
        {
            try
            {
                TunableMethodV2 tunableMethod = mMethod as TunableMethodV2;
                MethodParameter currentValue = DetectionMethodUtil.GetParameter(tunableMethod, "NrOfWavelengthPairs");
                if (currentValue != null && (int)currentValue == value)
                    return;    //nothing changed

                List<MethodParameter> oldParameters = null;
                if (tunableMethod == null)
                    return;

                // Time-resolved fluorescence keeps more timing parameters than other techniques;
                // they are read before the type switch.
                if(tunableMethod.MeasTech == MeasureTech.TimeResolvedFluorescence)
                    oldParameters = DetectionMethodUtil.
                        GetParameters(tunableMethod, "LedTime", "NrOfPulses",
                        "PulseDelay", "Deley2MeasTime", "IntegrationTime",
                        "FlyMode", "FlyModeOptimized");
                else
                    oldParameters = DetectionMethodUtil.
                        GetParameters(tunableMethod, "NrOfPulses", "IntegrationTime",
                        "FlyMode", "FlyModeOptimized");

                mViewModel.CurrentSettings.DetectMethod = mMethod;
                // A count above 1 means wavelength-based measurement; 1 or less means
                // monochromatic.
                tunableMethod.MeasType = value > 1 ? MeasureTypes.WavelengthBased : MeasureTypes.Monochromatic;
                // The timing values read before the switch are written back after it.
                DetectionMethodUtil.SetParameters(tunableMethod, oldParameters);

                // For a single pair the count parameter is not written and no emissions are
                // seeded.
                if (value == 1)
                    return;

                // Read again after the switch; if the method has no such parameter, the failure
                // ends in the catch below.
                currentValue = DetectionMethodUtil.GetParameter(tunableMethod, "NrOfWavelengthPairs");
                currentValue.Value = value;

                // Each newly shown pair with a zero emission takes pair 1's emission; with a count
                // of 3, Emission2 at 0 and Emission3 at 600, only Emission2 is copied. Excitations
                // are not seeded.
                if (value > 1 && Emission2 == 0)
                    Emission2 = Emission;
                if (value > 2 && Emission3 == 0)
                    Emission3 = Emission;
                if (value > 3 && Emission4 == 0)
                    Emission4 = Emission;
            }
            catch (Exception exp)
            {
                Trace.WriteLine("ParadigmTuneWavelengthSettingsViewModel::UpdateNrOfWavelengthPairs throws unexpected exception: " + exp.Message);
                ExceptionLogger.LogException(exp);
            }
        }

        #region Wavelength visibility
        /// <summary>
        /// Hidden keeps each pair's layout space when it is not in use.
        /// </summary>
        public Visibility WavelengthPair2Visible
        {
            get
            {
                return NrOfWavelengthPairsSelected > 1 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility WavelengthPair3Visible
        {
            get
            {
                return NrOfWavelengthPairsSelected > 2 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility WavelengthPair4Visible
        {
            get
            {
                return NrOfWavelengthPairsSelected > 3 ? Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion Wavelength visibility

        /// <summary>
        /// Rebuilds every pair's limits from the method; a method that is not ITunableWL leaves all
        /// values unchanged.
        /// </summary>
        public virtual void UpdateMinMaxValues()
        {
            ITunableWL tunable = mMethod as ITunableWL;
            if (tunable == null)
                return;

            // The spreads are set first because the emission minimums below use MinSpread.
            OptimumSpread = tunable.OptimumSpread;
            MinSpread = tunable.MinimumSpread;

            MinExcitation = tunable.MinExcitation;
            MaxExcitation = tunable.MaxExcitation;

            // Emission must clear both the instrument minimum and the excitation plus MinSpread: a
            // method minimum of 300, excitation 480 and MinSpread 20 give max(300, 500) = 500.
            MinEmission = Math.Max(tunable.MinEmission, Excitation + MinSpread);

            MaxEmission = tunable.MaxEmission;
            // Only pair 1 falls back to excitation plus 50 when OptimumSpread is 0 or negative;
            // pairs 2 to 4 add OptimumSpread as it is.
            OptimumEmission = OptimumSpread > 0 ? Excitation + OptimumSpread : Excitation + 50;

            #region Excitation2/Emission2

            MinExcitation2 = tunable.MinExcitation;
            MaxExcitation2 = tunable.MaxExcitation;

            MinEmission2 = Math.Max(tunable.MinEmission, Excitation2 + MinSpread);

            MaxEmission2 = tunable.MaxEmission;
            OptimumEmission2 = Excitation2 + OptimumSpread;

            #endregion 

            #region Excitation3/Emission3

            MinExcitation3 = tunable.MinExcitation;
            MaxExcitation3 = tunable.MaxExcitation;

            MinEmission3 = Math.Max(tunable.MinEmission, Excitation3 + MinSpread);

            MaxEmission3 = tunable.MaxEmission;
            OptimumEmission3 = Excitation3 + OptimumSpread;
            #endregion 

            #region Excitation4/Emission4

            MinExcitation4 = tunable.MinExcitation;
            MaxExcitation4 = tunable.MaxExcitation;

            MinEmission4 = Math.Max(tunable.MinEmission, Excitation4 + MinSpread);

            MaxEmission4 = tunable.MaxEmission;
            OptimumEmission4 = Excitation4 + OptimumSpread;
            #endregion 
        }

        public string OptimumSpreadWarning
        {
            // The resource text is formatted with the current OptimumSpread as its first argument.
            get { return String.Format(Properties.Resources.OptimumSpreadWarning, OptimumSpread); }
        }

        public string KnownLabelText
        {
            get
            {
                // The bandwidth wording is used when either the excitation or the emission
                // bandwidth is visible.
                if (mTuneWlSettings.BandwidthSettings.IsExBandwidthVisible || mTuneWlSettings.BandwidthSettings.IsEmBandwidthVisible)
                    return Properties.Resources.ParadigmWavelenghtWithBandwidth_Read;
                else
                    return Properties.Resources.ParadigmWavelenght_Read;
            }
        }


        /// <summary>
        /// Recomputes the limits and refreshes the warning text and all four spread warnings; the
        /// Min and Max properties themselves are not notified.
        /// </summary>
        public void UpdateOptimumSpread()
        {
            UpdateMinMaxValues();
            OnPropertyChanged("OptimumSpreadWarning");
            OnPropertyChanged("ExEmSpreadWarningVisible");
            OnPropertyChanged("ExEmSpread2WarningVisible");
            OnPropertyChanged("ExEmSpread3WarningVisible");
            OnPropertyChanged("ExEmSpread4WarningVisible");
        }

        private void UpdateExcitationAndCheckKineticTiming(int orderOfExcitationWl, int wavelength)
        {
            // Pairs beyond the selected count are not written to the method.
            if (orderOfExcitationWl > NrOfWavelengthPairsSelected) return;

            if (mMethod != null)
            {
                try
                {
                    // Pair n uses method parameter (n-1)*2, so pair 3 reads index 4; it is written
                    // only when that parameter's name starts with ExcitationFilter.
                    Apex.Extensibility.Device.MethodParameter param = mMethod.Parameters[((orderOfExcitationWl - 1) * 2)];
                    if (param.Name.StartsWith("ExcitationFilter"))
                    {
                        // A string-typed parameter receives the wavelength as integer text, so 485
                        // becomes "485".
                        if (param.Type == typeof(string))
                            param.Value = wavelength.ToString("0");
                        else param.Value = wavelength;
                        mViewModel.CheckTimingIsInError();
                    }
                }
                catch (Exception exp)
                {
                    // Failures, such as an index beyond the parameter list, are only traced and
                    // leave the method unchanged.
                    Trace.WriteLine("ParadigmTuneWavelengthSettingsViewModel::UpdateExcitationAndCheckKineticTiming throws unexpected exception: " + exp.Message);
                }

            }
        }

        #region Kinetic Enabling Stuff
        /// <summary>
        /// The checks run in order: any TRF-kind technique or an FP setting disables the option,
        /// and with fluidics unused it is enabled.
        /// </summary>
        public virtual bool SpecifyOptionEnabled
        {
            get
            {
                if(mViewModel.CurrentSettings.DetectMethod.MeasTech.IsKindOfTrf())
                   return false;
                if(mTuneWlSettings.IsFP)
                   return false;
                if(!mViewModel.CurrentSettings.Fluidics.IsUsed)
                   return true;

                // Reading this getter while fluidics are used switches to known wavelengths, which
                // turns the spectral optimizer off and refreshes the summary, before it returns
                // false.
                KnownWavelengths = true;
                return false;
            }
        }
        #endregion 
    }
}
