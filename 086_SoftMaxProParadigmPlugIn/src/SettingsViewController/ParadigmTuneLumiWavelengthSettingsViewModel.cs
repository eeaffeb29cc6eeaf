/*
 * Drives the wavelength page for tuned luminescence reads. It mirrors the luminescence wavelengths
 * held in ParadigmTuneLumiWavelengthSettings as ParadigmLuminescenceWavelengthViewModel rows and
 * keeps the detection method in step with the chosen wavelength count. Changing SelectedWavelength
 * resizes the settings list, rebuilds the rows and updates the measurement type and
 * wavelength-pair parameter. It then re-runs the pane's timing and more-settings checks and
 * refreshes the summary. The emission source, filter or monochromator, is written to the settings
 * and also to the method's advanced wavelength selector when the selector supports it.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;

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

    public class ParadigmTuneLumiWavelengthSettingsViewModel : NotifyPropertyChanged
        {
            private readonly ObservableCollection<ParadigmLuminescenceWavelengthViewModel> mLuminescenceWavelengthsEx =
                new ObservableCollection<ParadigmLuminescenceWavelengthViewModel>();
            private readonly ParadigmSettingsPaneViewModel mViewModel;
            private readonly ParadigmTuneLumiWavelengthSettings mTuneWlSettings;
            private bool mIsError;
            private IAdvancedWavelengthSelector mSelector;
            private bool mFilterSelected;
            /// <summary>
            /// Upper bound of the wavelength-count choices offered by Wavelengths.
            /// UpdateNrOfWavelengths lowers it to 1 for fluidics or exclusive non-luminescence
            /// reads, and nothing in this class raises it again.
            /// </summary>
            private int constMaxWavelengths = 4;

            public ParadigmTuneLumiWavelengthSettingsViewModel(
                ParadigmSettingsPaneViewModel model)
            {
                mViewModel = model;
                mTuneWlSettings = mViewModel.Settings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;

                var measTech = model?.CurrentSettings?.DetectMethod.MeasTech;
                // A plain luminescence measurement hides the all-wavelengths and
                // number-of-wavelengths controls; any other technique shows them.
                if (measTech == MeasureTech.Luminescence)
                {
                    AllWavelengthsVisibility = Visibility.Collapsed;
                    NumberOfWavelengthsVisibility = Visibility.Collapsed;
                }
                else
                {
                    AllWavelengthsVisibility = Visibility.Visible;
                    NumberOfWavelengthsVisibility = Visibility.Visible;
                }

                if (model?.CurrentSettings?.DetectMethod is IAdvancedWavelengthSelection detectMethod)
                {
                    mSelector = detectMethod.GetSelector();
                    if (mSelector != null)
                    {
                        // Assigned through the property, so the stored source is written back and
                        // the pane summary is refreshed. The selector is then switched explicitly,
                        // but only if it supports that source.
                        FilterSelected = mTuneWlSettings.UseEmissionFilter == WavelengthSource.Filter;
                        var setting =
                            mFilterSelected? WavelengthSource.Filter : WavelengthSource.Mono;
                        if (mSelector.SupportedEmissionSources.Contains(setting))
                        {
                            mSelector.ChangeEmissionSource(setting);
                        }                        
                    }
                }

                TranslateLuminescenceWavelengthsToObservableCollection();
                // An empty wavelength list is grown to one entry through the setter, which also
                // updates the method. Otherwise, assigning the current count does nothing, because
                // OnSelectedWavelengthChanged returns early on an equal count.
                if (!(mTuneWlSettings is null) && mTuneWlSettings.LuminescenceWavelengths.Count <= 0)
                {
                    SelectedWavelength = 1;
                }
                else
                {
                    if (!(mTuneWlSettings is null))
                    {
                        SelectedWavelength = mTuneWlSettings.LuminescenceWavelengths.Count;
                    }
                }

                // Runs even when the setter did nothing, so the measurement type and pair count
                // match the list once construction finishes.
                UpdateNrOfWavelengths(SelectedWavelength);
            }

            public Visibility VisibilityFilter
            {
                // Shown only when a selector exists and lists Filter among its emission sources.
                get => (mSelector != null 
                    && mSelector.SupportedEmissionSources.Contains(WavelengthSource.Filter)) 
                    ? Visibility.Visible : Visibility.Collapsed;
            }

            public bool FilterSelected
            {
                get => mFilterSelected;
                set
                {
                    mFilterSelected = value;
                    var source = value ? WavelengthSource.Filter : WavelengthSource.Mono;
                    mTuneWlSettings.UseEmissionFilter = source;
                    if (mSelector != null && mSelector.SupportedEmissionSources.Contains(source))
                    {
                        mSelector?.ChangeEmissionSource(source);
                    }
                    mViewModel.RefreshSettingsSummary();
                }
            }

            public string ImageFileName
            {
                get
                {
                    // Uses the first selected read mode, whose name followed by Tune.png gives the
                    // image. With no mode selected, it falls back to the fluorescence image.
                    foreach (ParadigmReadModeObject readMode in mViewModel.ReadModes)
                    {
                        if (readMode.IsSelected)
                        {
                            return $"/SoftMaxPro.ParadigmPlugIn;component/Resources/{readMode.ReadMode}Tune.png";
                        }
                    }

                    return "/SoftMaxPro.ParadigmPlugIn;component/Resources/FluorescenceTune.png";
                }
            }

            public bool UnknownWavelengths
            {
                get
                {
                    return mTuneWlSettings.IsAllWavelengths;
                }

                // Switching to unknown wavelengths also resets every row to its default
                // wavelength. Switching back through KnownWavelengths leaves the rows as they are.
                set
                {
                    mTuneWlSettings.IsAllWavelengths = value;
                    mViewModel.RefreshSettingsSummary();

                    SetAllWavelengthsToDefault();
                }
            }

            public bool KnownWavelengths
            {
                get
                {
                    return !mTuneWlSettings.IsAllWavelengths;
                }

                set
                {
                    mTuneWlSettings.IsAllWavelengths = !value;
                    mViewModel.RefreshSettingsSummary();
                }
            }

            public ObservableCollection<ParadigmLuminescenceWavelengthViewModel> LuminescenceWavelengths
            {
                get
                {
                    return mLuminescenceWavelengthsEx;
                }
            }

            public bool IsError
            {
                get
                {
                    return this.mIsError;
                }

                set
                {
                    // Names the wavelength settings as the pane's error navigation target before
                    // passing the flag on to the pane.
                    this.mIsError = value;
                    mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("WavelengthSettings");
                    mViewModel.IsError = this.mIsError;
                }
            }

            /// <summary>
            /// Only reports the stored IsError flag; errorString is always empty.
            /// </summary>
            public bool IsSettingValuesInError(out string errorString)
            {
                errorString = "";
                return this.IsError;
            }

            public Collection<int> Wavelengths
            {
                get
                {
                    return GenerateWavelengths();
                }
            }

            /// <summary>
            /// Produces 1 through constMaxWavelengths: normally 1, 2, 3 and 4, and only 1 after the
            /// limit has been lowered.
            /// </summary>
            private Collection<int> GenerateWavelengths()
            {
                var allWavelengths = new Collection<int>();
                int i = 1;
                while(i <= constMaxWavelengths)
                {
                    allWavelengths.Add(i);
                    i++;
                }
                return allWavelengths;
            }

            public int SelectedWavelength
            {
                get
                {
                    // The count comes from the settings list itself, so the getter and the row
                    // collection agree after every change.
                    return mTuneWlSettings.LuminescenceWavelengths.Count;
                }

                set
                {
                    OnSelectedWavelengthChanged(value);
                }
            }

            public string KnownLabelText
            {
                get
                {
                    // Picks the label that mentions bandwidth when the settings report the
                    // emission bandwidth as visible.
                    return mTuneWlSettings.BandwidthSettings.IsEmBandwidthVisible
                               ? Properties.Resources.ParadigmWavelenghtWithBandwidthLumi_Read
                               : Properties.Resources.ParadigmWavelenghtLumi_Read;
                }
            }

            /// <summary>
            /// Sets the all wavelengths to default.
            /// </summary>
            public void SetAllWavelengthsToDefault()
            {
                foreach (var viewModel in this.mLuminescenceWavelengthsEx)
                {
                    viewModel.SetWavelengthToDefault();
                }
            }

            public Visibility AllWavelengthsVisibility { get; private set; }

            public Visibility NumberOfWavelengthsVisibility { get; private set; }

            protected virtual void OnSelectedWavelengthChanged(int newValue)
            {
                // Skipping an unchanged count avoids rebuilding the rows and re-running the pane
                // checks. The order below matters: the rows and method are rebuilt from the
                // resized settings list before the pane validates timing and other settings.
                if (mTuneWlSettings.LuminescenceWavelengths.Count == newValue)
                {
                    return;
                }

                mTuneWlSettings.SetNumberOfWavelengths(newValue);

                TranslateLuminescenceWavelengthsToObservableCollection();

                UpdateNrOfWavelengths(newValue);

                mViewModel.CheckTimingIsInError();
                mViewModel.CheckIfMoreSettingsIsInError();
                mViewModel.RefreshSettingsSummary();
            }

            private void UpdateNrOfWavelengths(int value)
            {
                try
                {
                    // The integration time and fly-mode parameters are read before the measurement
                    // type changes and written back afterwards, so their values carry across that
                    // change.
                    var detectMethod = ((ParadigmSettings)mViewModel.Settings).DetectMethod;

                    var oldParameters = DetectionMethodUtil.GetParameters(
                        detectMethod, 
                        new string[] {
                        "IntegrationTime",
                        "FlyMode",
                        "FlyModeOptimized"
                        });

                    // When fluidics are used, or the read order is exclusive for a
                    // non-luminescence method, only one wavelength is allowed. The count is forced
                    // to 1 and the offered choices shrink to match.
                    if (((ParadigmSettings)mViewModel.Settings).Fluidics.IsUsed
                        || (((ParadigmMoreSettings)mViewModel.Settings.MoreSettings).ReadOrder
                            == ProcModes.Exclusive
                        && detectMethod.MeasTech != MeasureTech.Luminescence))
                    {
                        constMaxWavelengths = 1;
                        value = 1;
                    }

                    // For example, a count of 3 makes the method Kinetic and sets
                    // NrOfWavelengthPairs to 3. A count of 1 makes it Monochromatic and leaves the
                    // pair parameter untouched.
                    detectMethod.MeasType = (value > 1) ?
                        MeasureTypes.Kinetic : MeasureTypes.Monochromatic;

                    DetectionMethodUtil.SetParameters(detectMethod, oldParameters);

                    if (value == 1)
                    {
                        return;
                    }

                    MethodParameter param = DetectionMethodUtil.GetParameter(
                         detectMethod,
                        "NrOfWavelengthPairs");
                    param.Value = value;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(
                        "ParadigmTuneLumiWavelengthSettingsViewModel::UpdateNrOfWavelengthPairs throws unexpected exception: "
                        + ex.Message);
                    ExceptionLogger.LogException(ex);
                }
            }

            /// <summary>
            /// Translates the luminescence wavelengths to observable collection.
            /// </summary>
            private void TranslateLuminescenceWavelengthsToObservableCollection()
            {
                // Rows are rebuilt from scratch and named Lm1, Lm2 and so on in list order. Each
                // row gets the reader's dedicated lumi detector flag as its extended-sensitivity
                // flag.
                this.mLuminescenceWavelengthsEx.Clear();

                for (var i = 0; i < mTuneWlSettings.LuminescenceWavelengths.Count; i++)
                {
                    this.mLuminescenceWavelengthsEx.Add(new ParadigmLuminescenceWavelengthViewModel(
                        mViewModel.ReaderHasDedicatedLumiDetector,
                        mTuneWlSettings.LuminescenceWavelengths[i],
                        "Lm" + (i + 1),
                        mViewModel));
                }
            }
            public bool SpecifyOptionEnabled
            {
                get
                {
                    // Disabled only when the selected cartridge is the one named INJECTOR.
                    return ((ParadigmSettings)mViewModel.Settings).SelectedCartridge != "INJECTOR";
                }
            }
        }
}
