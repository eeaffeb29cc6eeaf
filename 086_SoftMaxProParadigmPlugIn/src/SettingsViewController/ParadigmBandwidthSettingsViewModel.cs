/*
 * Presents the excitation and emission bandwidth choices held by an IBandwidthSettings object for
 * binding in the settings pane. Each setter writes the chosen value into the settings and asks the
 * owning pane view model to rebuild its summary. It then copies both current bandwidths into the
 * pane's detection method when that method is tunable, and finally raises BandwidthChanged. The
 * visibility properties depend only on whether the supported-bandwidth lists have entries, so they
 * keep no state of their own.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;

    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;

    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.Readers.SettingsViewController;

    public class ParadigmBandwidthSettingsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Raised after every bandwidth change, once the settings and detection method are updated.
        /// The setters raise no PropertyChanged, so listeners rely on this event.
        /// </summary>
        public event EventHandler BandwidthChanged;

        private readonly IBandwidthSettings mBandwidthSettings;
        private MaxlineSettingsPaneViewModel mSettingsPaneViewModel;

        public ParadigmBandwidthSettingsViewModel(IBandwidthSettings settings, MaxlineSettingsPaneViewModel settingsPaneViewModel)
        {
            mBandwidthSettings = settings;
            mSettingsPaneViewModel = settingsPaneViewModel;
        }
        /// <summary>
        /// Shown when at least one list has entries. For example, an empty excitation list and a
        /// three-entry emission list give Visible here, Collapsed for excitation and Visible for
        /// emission.
        /// </summary>
        public Visibility BandwidthVisibility
        {
            get => (IsEmBandwidthVisible || IsExBandwidthVisible) ?
                    Visibility.Visible :
                    Visibility.Collapsed;
        }

        public Visibility ExBandwidthVisibility
        {
            get => (IsExBandwidthVisible) ?
                    Visibility.Visible :
                    Visibility.Collapsed;
        }

        public Visibility EmBandwidthVisibility
        {
            // Uses Hidden rather than Collapsed, so the emission control keeps its layout space
            // when no emission bandwidth is supported.
            get => (IsEmBandwidthVisible) ?
                    Visibility.Visible :
                    Visibility.Hidden;
        }

        public int SelectedExBandwidth
        {
            get => mBandwidthSettings.SelectedExBandwidth;
            set
            {
                mBandwidthSettings.SelectedExBandwidth = value;
                mSettingsPaneViewModel.RefreshSettingsSummary();
                UpdateDetectionMethod();
                OnBandwidthChanged();
            }
        }

        public int SelectedEmBandwidth
        {
            get => mBandwidthSettings.SelectedEmBandwidth;
            set
            {
                mBandwidthSettings.SelectedEmBandwidth = value;
                mSettingsPaneViewModel.RefreshSettingsSummary();
                UpdateDetectionMethod();
                OnBandwidthChanged();
            }
        }

        public Collection<int> AllSupportedExBandwidths
        {
            get => mBandwidthSettings.AllSupportedExBandwidths;
        }

        public Collection<int> AllSupportedEmBandwidths
        {
            get => mBandwidthSettings.AllSupportedEmBandwidths;
        }

        protected void OnBandwidthChanged()
        {
            BandwidthChanged?.Invoke(this, new EventArgs());
        }

        private bool IsExBandwidthVisible
        {
            get => mBandwidthSettings.AllSupportedExBandwidths.Count > 0;
        }

        private bool IsEmBandwidthVisible
        {
            get => mBandwidthSettings.AllSupportedEmBandwidths.Count > 0;
        }

        /// <summary>
        /// Pushes both selected bandwidths, not only the one that changed, into the detection
        /// method. It returns quietly when the pane's settings are not ParadigmSettings or the
        /// method is not ITunableWL, and it skips any bandwidth parameter the method does not have.
        /// </summary>
        private void UpdateDetectionMethod()
        {
            var settings = mSettingsPaneViewModel.Settings as ParadigmSettings;
            if (settings is null)
            {
                return;
            }
            IDetectMethod detectionMethodTmp = settings.DetectMethod;
            if (!(detectionMethodTmp is ITunableWL TunableWL))
            {
                return;
            }

            if (!(TunableWL.ExcitationBandwidth is null))
            {
                TunableWL.ExcitationBandwidth.Value = SelectedExBandwidth;
            }

            if (!(TunableWL.EmissionBandwidth is null))
            {
                TunableWL.EmissionBandwidth.Value = SelectedEmBandwidth;
            }
        }
    }
}
