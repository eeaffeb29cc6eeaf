/*
 * Wraps a Paradigm settings pane view model and exposes its navigation, read modes, read types,
 * cartridges and current settings through ISettingsPaneViewModelWrapper. Each cartridge, read mode
 * or read type selection first snapshots the optimizer flag, the automix settings and the
 * bottom-read flag, and restores them only when the selection actually changes, converting automix
 * between plate and kinetic forms if its type differs. Setting MethodVisible to false forces a
 * fixed combination: an injector cartridge with luminescence when fluidics are used, otherwise
 * MONO with fluorescence top, keeping the read order held before. It also caps wavelength counts
 * depending on fluidics use and resolves resource text by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// Non plot-specific implementation
    /// </summary>
    internal class LmbSettingsPaneViewModelWrapper : ISettingsPaneViewModelWrapper
    {
        /// <summary>
        /// Every property and selection reads from or writes to this view model; the wrapper keeps
        /// no settings of its own apart from the snapshots below.
        /// </summary>
        private readonly ParadigmSettingsPaneViewModel mWrappedViewModel;
        /// <summary>
        /// Bottom-read snapshot taken by SavePropertiesOnMethodChange; it is written back only for
        /// absorbance, and SelectReadMode sets it to true for optical density.
        /// </summary>
        private bool mBottomRead;
        private bool mOptimizerState;
        /// <summary>
        /// Holds the automix settings object that was current before a selection change, so it can
        /// be put back or converted afterwards.
        /// </summary>
        private AutomixSettings mAutomix;
        /// <summary>
        /// Only filled when MethodVisible is set to false, and only with kinetic time-based
        /// settings.
        /// </summary>
        private TimeBasedSettings mKineticSettings;

        /// <summary>
        /// Throws on a null model, resets plates with more than 384 wells to a 96-well plate (a
        /// 1536-well plate is replaced, a 384-well one kept), and runs the three error checks so
        /// the wrapped model's error state is current before wrapping.
        /// </summary>
        public static ISettingsPaneViewModelWrapper Generate(ParadigmSettingsPaneViewModel wrappedModel)
        {
            if (wrappedModel == null)
            {
                throw new ArgumentNullException(@"wrappedModel");
            }

            if (wrappedModel.CurrentSettings.Plate.NumberOfWells > 384)
            {
                wrappedModel.CurrentSettings.Plate = new ParadigmPlateDescriptorSettings(96);
            }

            wrappedModel.CheckTimingIsInError();
            wrappedModel.CheckIfPmtOpticsIsInError();
            wrappedModel.CheckIfMoreSettingsIsInError();

            return new LmbSettingsPaneViewModelWrapper(wrappedModel);
        }

        internal LmbSettingsPaneViewModelWrapper(ParadigmSettingsPaneViewModel targetPaneViewModel)
        {
            mWrappedViewModel = targetPaneViewModel;
            // True makes the setter return early, so constructing the wrapper forces no selection.
            MethodVisible = true;
        }

        public NavigationObject GetNavigationObject(string displayName)
        {
            var navigationObjectList = mWrappedViewModel.NavigationObjectList;
            if (navigationObjectList == null)
            {
                return null;
            }

            // Matches with string.Equals, which is case-sensitive, and returns the first match; a
            // null navigation list gives null.
            return navigationObjectList.FirstOrDefault(navObject => navObject.DisplayName.Equals(displayName));
        }

        public NavigationObject GetNavigationObject(IEnumerable<string> namesToSearch)
        {
            // Names are tried in order and, because Select is lazy, lookup stops at the first name
            // that resolves; null if none does.
            return namesToSearch.Select(name => GetNavigationObject(name)).FirstOrDefault(navObject => navObject != null);
        }

        public void NavigateTo(NavigationObject navigationObject)
        {
            mWrappedViewModel.SelectedNavigation = navigationObject;
        }

        public INotifyPropertyChanged NotifyPropertyChanged
        {
            get { return mWrappedViewModel; }
        }

        public ParadigmReadModeObject GetSelectedReadMode()
        {
            var readModes = mWrappedViewModel.ReadModes;
            if (readModes == null)
            {
                return null;
            }
            // Only ParadigmReadModeObject entries are considered; the first selected one is
            // returned.
            return readModes.OfType<ParadigmReadModeObject>().FirstOrDefault(readModePdm => readModePdm.IsSelected);
        }

        public object WrappedObject
        {
            get { return mWrappedViewModel; }
        }

        public ReadType SelectedReadType
        {
            get { return mWrappedViewModel.SelectedReadType; }
        }

        public ReadTypeObject SelectedReadTypeObject
        {
            // Null when no read type object matches the selected read type.
            get { return mWrappedViewModel.ReadTypes.FirstOrDefault(type => type.ReadType.Equals(SelectedReadType)); }
        }


        public IEnumerable<CartridgeTypeObject> BuiltInCartridges
        {
            get { return mWrappedViewModel.BuiltInCartridges; }
        }

        public IEnumerable<CartridgeTypeObject> Cartridges
        {
            get { return mWrappedViewModel.Cartridges; }
        }

        public IParadigmSettings Settings
        {
            get { return mWrappedViewModel.CurrentSettings; }
        }

        /// <summary>
        /// If an error is reported by the wrapped model, calling this method will update the step summary to reflect the error.
        /// </summary>
        public void CheckTiming()
        {
            mWrappedViewModel.CheckTimingIsInError();
            mWrappedViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Detect cartridges changes 'CanReadFromBottom' flag.
        /// </summary>
        public bool CanReadFromBottom()
        {
            return mWrappedViewModel.CanReadFromBottom(mWrappedViewModel.SelectedCartridge);
        }

        /// <summary>
        /// Requires at least two fluidic sequences, since indexes 0 and 1 are read directly.
        /// </summary>
        public void ResolveShakeSettings()
        {
            if (!Settings.AutomixSettings.BeforeFirstReadSelected)
            {
                ResolveShakeFromSequence(Settings.Fluidics.Settings.ElementAt(0));
                ResolveShakeFromSequence(Settings.Fluidics.Settings.ElementAt(1));
            }
        }

        public virtual bool CanReadFromTop(MeasureTech readMode)
        {
            // Returns true when there are no settings; a null DetectMethod makes both comparisons
            // true, so it also returns true.
            return Settings == null || (Settings.DetectMethod?.MeasTech != MeasureTech.Absorbance && Settings.DetectMethod?.MeasTech != MeasureTech.MEASURE_TECH_OPTICAL_DENSITY);
        }

        private void ResolveShakeFromSequence(IFluidicSettings sequence)
        {
            // Only a selected shake on an unused sequence is moved; used sequences keep their
            // shake.
            if (sequence.IsUsed || sequence.Shake == null || !sequence.Shake.IsSelected)
            {
                return;
            }
            // The shake is cleared on the sequence and its duration, mode and intensity move into
            // whichever automix type is present; if the automix is neither type, the shake is only
            // cleared.
            sequence.Shake.IsSelected = false;
            sequence.Shake.IsSmartShakeSelected = false;
            var deltaAutomix = Settings.AutomixSettings as ParadigmAutomixSettings;
            if (deltaAutomix != null)
            {
                deltaAutomix.BeforeFirstReadSelected = true;
                deltaAutomix.BeforeFirstReadDuration = sequence.Shake.Duration;
                deltaAutomix.ShakeMode = sequence.Shake.SelectedMode;
                deltaAutomix.ShakeIntensity = sequence.Shake.SelectedIntensity;
            }
            else
            {
                var kineticAutomix = Settings.AutomixSettings as ParadigmKineticAutomixSettings;
                if (kineticAutomix != null)
                {
                    kineticAutomix.BeforeFirstReadSelected = true;
                    kineticAutomix.BeforeFirstReadDuration = sequence.Shake.Duration;
                    kineticAutomix.ShakeMode = sequence.Shake.SelectedMode;
                    kineticAutomix.ShakeIntensity = sequence.Shake.SelectedIntensity;
                }
            }
        }

        /// <summary>
        /// Handle restoring timing and method options when cartridge is selected.
        /// </summary>
        public void SelectCartridge(string cartName)
        {
            // The snapshot is taken before any selection so the restore sees the values from the
            // previous combination.
            SavePropertiesOnMethodChange();
            var allCartridges = mWrappedViewModel.Cartridges.ToList();
            // Custom cartridges come first, then built-in ones; each unselected cartridge with a
            // matching alias is selected and followed by a restore, while an already selected one
            // is skipped.
            allCartridges.AddRange(mWrappedViewModel.BuiltInCartridges);
            foreach (var cart in allCartridges)
            {
                if (cart.Alias != cartName || cart.IsSelected)
                {
                    continue;
                }

                cart.IsSelected = true;
                RestorePropertiesOnMethodChange();
            }
        }

        /// <summary>
        /// Handle restoring timing and method options when read mode is selected.
        /// </summary>
        public void SelectReadMode(MeasureTech readMode)
        {
            SavePropertiesOnMethodChange();
            foreach (var mode in mWrappedViewModel.ReadModes)
            {
                if (!(mode is ParadigmReadModeObject))
                {
                    continue;
                }
                var delta = (ParadigmReadModeObject)mode;
                // An optical density request matches the Absorbance read mode object, since
                // optical density has no read mode object of its own.
                if (delta.Method != readMode && !(delta.Method == MeasureTech.Absorbance && readMode == MeasureTech.MEASURE_TECH_OPTICAL_DENSITY))
                {
                    continue;
                }

                // Restoring happens only when the selection changes; reselecting the current mode
                // leaves settings as they are.
                if (!delta.IsSelected)
                {
                    delta.IsSelected = true;
                    RestorePropertiesOnMethodChange();
                }

                // For optical density, bottom read is forced on after the restore, in both the
                // field and the sensitivity settings.
                if (readMode != MeasureTech.MEASURE_TECH_OPTICAL_DENSITY)
                {
                    // For other modes the search stops at the first matching read mode.
                    break;
                }

                mBottomRead = true;
                if (Settings.SensitivitySettings != null)
                {
                    Settings.SensitivitySettings.IsReadFromBottom = true;
                }
                return;
            }
        }

        /// <summary>
        /// Handle restoring timing and method options when read type is selected.
        /// </summary>
        public void SelectReadType(ReadType readType)
        {
            SavePropertiesOnMethodChange();
            foreach (var type in mWrappedViewModel.ReadTypes)
            {
                if (type.ReadType != readType)
                {
                    continue;
                }
                // The first matching read type ends the loop; if it is already selected nothing is
                // restored.
                if (type.IsSelected)
                {
                    break;
                }
                type.IsSelected = true;
                RestorePropertiesOnMethodChange();
                return;
            }
        }

        /// <summary>
        /// These settings need to be 'remembered' when callbacks are called.
        /// </summary>
        private void SavePropertiesOnMethodChange()
        {
            // mAutomix stores a reference to the current object; the bottom-read flag is only
            // updated when sensitivity settings exist, otherwise the earlier value stays.
            mOptimizerState = ShowOptimizerInfo;
            mAutomix = Settings.AutomixSettings;
            if (Settings.SensitivitySettings != null)
            {
                mBottomRead = Settings.SensitivitySettings.IsReadFromBottom;
            }
        }

        /// <summary>
        /// Restores state of a few variables that are changed when the user toggles the read mode/read type.
        /// </summary>
        private void RestorePropertiesOnMethodChange()
        {
            ShowOptimizerInfo = mOptimizerState;

            // Automix and time-based settings are restored before bottom read, which is only
            // written back when the newly selected method is absorbance.
            RestoreAutomixSettings();
            RestoreTimeBasedSettings();

            if (Settings.SensitivitySettings != null && Settings.SelectedMethod == MeasureTech.Absorbance)
            {
                Settings.SensitivitySettings.IsReadFromBottom = mBottomRead;
            }
        }

        private void SaveTimeBasedSettings()
        {
            if (Settings.TimeBasedSettings is ParadigmKineticSettings)
            {
                mKineticSettings = Settings.TimeBasedSettings;
            }
        }

        private void RestoreTimeBasedSettings()
        {
            // Both the current and the saved settings must be kinetic; otherwise the current
            // settings stay.
            if (Settings.TimeBasedSettings is ParadigmKineticSettings && mKineticSettings is ParadigmKineticSettings)
            {
                Settings.TimeBasedSettings = mKineticSettings;
            }
        }

        private void RestoreAutomixSettings()
        {
            // Nothing is restored unless the settings support SetAutomixSettings and a snapshot
            // exists.
            if (!(Settings is ILMBSettings) || mAutomix == null)
            {
                return;
            }
            // Same type on both sides: the saved object itself is put back.
            if ((Settings.AutomixSettings is ParadigmAutomixSettings && mAutomix is ParadigmAutomixSettings) || (Settings.AutomixSettings is ParadigmKineticAutomixSettings && mAutomix is ParadigmKineticAutomixSettings))
            {
                (Settings as ILMBSettings).SetAutomixSettings(mAutomix);
            }
            // Current plate form, saved kinetic: the shared fields are copied into a new plate
            // automix object.
            if ((Settings.AutomixSettings is ParadigmAutomixSettings && mAutomix is ParadigmKineticAutomixSettings))
            {
                ParadigmAutomixSettings delta = new ParadigmAutomixSettings();
                delta.AutomixAvailable = ((mAutomix as ParadigmKineticAutomixSettings).AutomixAvailable);
                delta.BeforeFirstReadSelected = (mAutomix.BeforeFirstReadSelected);
                delta.BeforeFirstReadDuration = (mAutomix.BeforeFirstReadDuration);
                delta.ShakeIntensity = ((mAutomix as ParadigmKineticAutomixSettings).ShakeIntensity);
                delta.ShakeMode = ((mAutomix as ParadigmKineticAutomixSettings).ShakeMode);
                (Settings as ILMBSettings).SetAutomixSettings(delta);
            }

            // Current kinetic form, saved plate: the same fields are copied into a new kinetic
            // automix object.
            if ((Settings.AutomixSettings is ParadigmKineticAutomixSettings && mAutomix is ParadigmAutomixSettings))
            {
                ParadigmKineticAutomixSettings delta = new ParadigmKineticAutomixSettings();
                delta.AutomixAvailable = ((mAutomix as ParadigmAutomixSettings).AutomixAvailable);
                delta.BeforeFirstReadSelected = (mAutomix.BeforeFirstReadSelected);
                delta.BeforeFirstReadDuration = (mAutomix.BeforeFirstReadDuration);
                delta.ShakeIntensity = ((mAutomix as ParadigmAutomixSettings).ShakeIntensity);
                delta.ShakeMode = ((mAutomix as ParadigmAutomixSettings).ShakeMode);
                (Settings as ILMBSettings).SetAutomixSettings(delta);
            }
        }

        /// <summary>
        /// 'ProcMode' that appears on the More Settings page.
        /// </summary>
        public ProcModes GetReadOrder { get { return GetMoreSettings().ReadOrder; } }

        /// <summary>
        /// The 'method' is not applicable in the SoftMMax Pro, plot version.  The method is not a visible property, it is a 
        /// pairing of read mode/cartridge/read type.  In management version the paradigm has no way to check this 'method'.
        /// When we are exporting, this will be false to invalidate the pane (read pane) if cart/read mode/read type 
        /// happen to equal a value that is no longer valid when we persist to management version.
        /// </summary>
        private bool methodVisible;

        /// <summary>
        /// Setting false forces a valid cartridge, read mode and read type; setting true only
        /// stores the flag.
        /// </summary>
        public bool MethodVisible
        {
            get { return methodVisible; }
            set
            {
                methodVisible = value;

                if (methodVisible)
                {
                    return;
                }

                // Read from More Settings before the selections run, so it can be written back
                // afterwards and the final read order equals the value held before.
                ProcModes procMode = GetReadOrder;

                SaveTimeBasedSettings();

                // The injector path already reapplies the read order, so the MONO selection is
                // skipped.
                if (SetInjectorCartIfInjectOnly(procMode))
                {
                    return;
                }

                SelectCartridge(@"MONO");
                SelectReadMode(MeasureTech.FluorescenceIntensityTop);
                SelectReadType(ReadType.Plate);

                SetReadOrder(procMode);
            }
        }

        /// <summary>
        /// Keep management version resource manager in sync with local one.
        /// </summary>
        /// <returns>Resource value for key, or the key itself if it is not found.</returns>
        public string GetTextFromResource(string key)
        {
            // Looks up a static property on the resources class by name, ignoring case; any
            // exception, including a null property or null value, is traced and the key is
            // returned, so an unknown key "Foo" yields "Foo".
            try
            {
                BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static |
                                     BindingFlags.IgnoreCase;
                return GetPropertyInfo(key, flags).GetValue(null, null).ToString();
            }
            catch
            {
                Trace.WriteLine(@"Key not found: " + key);
            }

            return key;
        }

        public virtual PropertyInfo GetPropertyInfo(string key, BindingFlags flags)
        {
            try
            {
                // GetProperty throws AmbiguousMatchException when more than one property matches
                // under IgnoreCase; that case yields null.
                return typeof (Properties.Resources).GetProperty(key, flags);
            }
            catch
            {
            }
            return null;
        }

        protected virtual string GetInjectorName()
        {
            // Substring used to find the injector cartridge by alias.
            return @"INJECT";
        }

        /// <summary>
        /// If injector is used and there is no other labels, the instrument doesn't know how to handle the set fluidics. In reality, if there is
        /// labels, the readmode/cart/readtype combo doesn't matter but if you didn't do this, 
        /// assReader::ValidateFluidics(m_oFluidics.GetFluidics()) would fail.
        /// </summary>
        /// <returns>True if injector cart was set</returns>
        private bool SetInjectorCartIfInjectOnly(ProcModes readModeToRestore)
        {
            // Without fluidics, or with unused fluidics, false is returned and the caller falls
            // back to the MONO combination.
            if ((Settings.Fluidics == null) || !Settings.Fluidics.IsUsed)
            {
                return false;
            }
            var allCartridges = mWrappedViewModel.Cartridges.ToList();
            allCartridges.AddRange(mWrappedViewModel.BuiltInCartridges);
            foreach (var cart in allCartridges)
            {
                // The first cartridge whose alias contains the injector name wins, custom before
                // built-in; Contains is case-sensitive.
                if (cart.Alias.Contains(GetInjectorName()))
                {
                    SelectCartridge(cart.Alias);
                    SelectReadMode(MeasureTech.Luminescence);
                    SelectReadType(ReadType.Plate);
                    SetReadOrder(readModeToRestore);

                    return true;
                }
            }

            return false;
        }

        internal ParadigmMoreSettings GetMoreSettings()
        {
            // When More Settings is a ParadigmMoreSettings, its detection method is synced and the
            // live object returned; otherwise a new object is returned, so writes through
            // ShowOptimizerInfo or SetReadOrder are lost and reads give that object's values.
            if (Settings != null && Settings.MoreSettings is ParadigmMoreSettings)
            {
                var delta = Settings.MoreSettings as ParadigmMoreSettings;
                delta.DetectionMethod = Settings.DetectMethod;
                return delta;
            }
            return new ParadigmMoreSettings();
        }

        public bool ShowOptimizerInfo
        {
            get
            {
                return GetMoreSettings().ShowOptimizationDialog;
            }
            set
            {
                GetMoreSettings().ShowOptimizationDialog = value;
            }
        }

        public void SetReadOrder(ProcModes procMode)
        {
            GetMoreSettings().ReadOrder = procMode;
        }

        /// <summary>
        /// LMF gives this as '6'.  The wrapped/management version of the paradigm uses this value
        /// for the max number of absorbance samples, so it is passed on to the wrapped model.
        /// </summary>
        public void SetAbsWavelengthMaximum()
        {
            // The limit is 1 when fluidics are used; for absorbance without fluidics it becomes 6.
            var maxFluidic = 0;
            if ((Settings.Fluidics != null) && Settings.Fluidics.IsUsed)
            {
                maxFluidic = 1;
            }

            var absorbanceWavelengthSettings = Settings.WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
            if (absorbanceWavelengthSettings != null)
            {
                // Example: no fluidics and 8 samples gives a maximum of 6 and the count is cut to
                // 6; with fluidics and 3 samples the maximum is 1 and the count is cut to 1.
                maxFluidic = maxFluidic == 0 ? 6 : maxFluidic;
                absorbanceWavelengthSettings.MaximumWavelengths = maxFluidic;
                if (absorbanceWavelengthSettings.NumberOfSpectralSamples > maxFluidic)
                {
                    absorbanceWavelengthSettings.SetNumberOfWavelengths(maxFluidic);
                }
            }

            var tuneWavelengthSettings = Settings.WavelengthSettings as ParadigmTuneWavelengthSettings;
            // Tune settings are only limited when fluidics are used: only one wavelength pair is
            // offered and a larger count is reduced to 1.
            if (tuneWavelengthSettings != null && maxFluidic == 1)
            {
                tuneWavelengthSettings.WavelengthPairsSupported = new[] { 1 };
                if (tuneWavelengthSettings.NrOfWavelengthPairs > maxFluidic)
                {
                    tuneWavelengthSettings.NrOfWavelengthPairs = maxFluidic;
                }
            }

            var tuneLumiWavelengthSettings = Settings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;
            // Luminescence tune settings are cut to one wavelength only when fluidics are used and
            // more than one is set.
            if (tuneLumiWavelengthSettings != null && maxFluidic == 1 && tuneLumiWavelengthSettings.NumberOfSpectralSamples > maxFluidic)
            {
                tuneLumiWavelengthSettings.SetNumberOfWavelengths(maxFluidic);
            }
        }
    }
}
