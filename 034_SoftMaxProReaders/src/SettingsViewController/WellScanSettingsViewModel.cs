/*
 * Connects the well scan settings model to the settings pane. Each property reads or writes the
 * shared MaxlineWellScanSettings. Each change copies the new values into the read type parameter
 * suite taken from the pane's settings summary. It then raises change notifications for every
 * property that depends on the change and asks the pane view model to refresh the summary. The
 * pane view model passed to the constructor also receives this tab's help parameter suite.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Media;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// The WellScanSettingsViewModel class.
    /// </summary>
    public class WellScanSettingsViewModel : NotifyPropertyChanged
    {
        #region Data Members

        /// <summary>
        /// The max line well scan settings.
        /// </summary>
        protected MaxlineWellScanSettings mMaxlineWellScanSettings;
        /// <summary>
        /// Found in the pane's SettingsSummary under the read type title; it stays null when that
        /// key is missing or its value is not a ParameterSuite, and is passed to
        /// ParameterSuite.UpdateParameterValue as it stands.
        /// </summary>
        private ParameterSuite mWellScanParameterSuite;
        private ParameterSuite mHelpInformationParameterSuite;
        private MaxlineSettingsPaneViewModel mMaxlineSettingsPaneViewModel;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the WellScanSettingsViewModel class.
        /// </summary>
        /// <param name="settingsController">The settings controller parameter.</param>
        public WellScanSettingsViewModel(MaxlineSettingsPaneViewModel settingsController)
        {
            mMaxlineSettingsPaneViewModel = settingsController;
            // Precondition: the pane's TimeBasedSettings must be a MaxlineWellScanSettings,
            // because the call below and every property read the field without a null check.
            mMaxlineWellScanSettings = settingsController.Settings.TimeBasedSettings as MaxlineWellScanSettings;
            // This runs before the parameter suite lookup, so the first summary refresh happens
            // while mWellScanParameterSuite is still unset.
            UpdateWellScanWellControlViewController();

            IParameterBase candidateParameterSuite;
            if (settingsController.SettingsSummary.TryGetValue(ReadersCommon.Properties.Resources.ReadTypeTitle, out candidateParameterSuite))
            {
                mWellScanParameterSuite = candidateParameterSuite as ParameterSuite;
            }
            // Any exception from the help lookup, including a missing tab key, is swallowed, so
            // the pane's HelpParameterSuite is then simply never assigned by this view model.
            try
            {
                HelpInformationParameterSuite = GetHelpInformation();
            }
            catch
            {
                // don't throw exception if we fail to get help information parameter suite
            }
        }

        /// <summary>
        /// Sets HelpInformationParameterSuite
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            // Write-only; assigning it also hands the same suite to the pane view model.
            set
            {
                mHelpInformationParameterSuite = value;
                mMaxlineSettingsPaneViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected density.
        /// </summary>
        public int SelectedDensity
        {
            get
            {
                return mMaxlineWellScanSettings.SelectedDensity;
            }

            set
            {
                // The model is written first because the spacing and total point values below are
                // read back from it and depend on the new density.
                mMaxlineWellScanSettings.SelectedDensity = value;
                ParameterSuite.UpdateParameterValue(this.mWellScanParameterSuite, ReadersCommon.Properties.Resources.Density, value.ToString(CultureInfo.CurrentCulture));
                // Spacing is formatted with one decimal and the millimeter suffix appended, so a
                // spacing of 2 is shown as "2.0" followed by that suffix, matching the
                // PointSpacing property.
                ParameterSuite.UpdateParameterValue(this.mWellScanParameterSuite, ReadersCommon.Properties.Resources.Spacing, mMaxlineWellScanSettings.PointSpacing.ToString("0.0", CultureInfo.CurrentCulture) + ReadersCommon.Properties.Resources.MillimeterString);
                ParameterSuite.UpdateParameterValue(this.mWellScanParameterSuite, ReadersCommon.Properties.Resources.TotalPoints, mMaxlineWellScanSettings.NumberOfScanPoints.ToString(CultureInfo.CurrentCulture));
                this.RaiseAllWellScanPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is horizontal pattern checked.
        /// </summary>
        public bool IsHorizontalPatternChecked
        {
            get
            {
                return mMaxlineWellScanSettings.SelectedPattern == WellScanPattern.HorizontalLine;
            }

            set
            {
                // A false value is ignored, so clearing an option never changes the stored
                // pattern; only a true assignment selects a pattern. The same rule holds for the
                // other three pattern flags.
                if (value)
                {
                    mMaxlineWellScanSettings.SelectedPattern = WellScanPattern.HorizontalLine;
                    this.UpdatePattern(WellScanPattern.HorizontalLine);
                    this.RaiseAllWellScanPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is vertical pattern checked.
        /// </summary>
        public bool IsVerticalPatternChecked
        {
            get
            {
                return mMaxlineWellScanSettings.SelectedPattern == WellScanPattern.VerticalLine;
            }

            set
            {
                if (value)
                {
                    mMaxlineWellScanSettings.SelectedPattern = WellScanPattern.VerticalLine;
                    this.UpdatePattern(WellScanPattern.VerticalLine);
                    this.RaiseAllWellScanPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is cross pattern checked.
        /// </summary>
        public bool IsCrossPatternChecked
        {
            get
            {
                return mMaxlineWellScanSettings.SelectedPattern == WellScanPattern.Cross;
            }

            set
            {
                if (value)
                {
                    mMaxlineWellScanSettings.SelectedPattern = WellScanPattern.Cross;
                    this.UpdatePattern(WellScanPattern.Cross);
                    this.RaiseAllWellScanPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is fill pattern checked.
        /// </summary>
        public bool IsFillPatternChecked
        {
            get
            {
                return mMaxlineWellScanSettings.SelectedPattern == WellScanPattern.Fill;
            }

            set
            {
                if (value)
                {
                    mMaxlineWellScanSettings.SelectedPattern = WellScanPattern.Fill;
                    this.UpdatePattern(WellScanPattern.Fill);
                    this.RaiseAllWellScanPropertyChanged();
                }
            }
        }

        public Collection<int> SupportedDensities
        {
            get { return mMaxlineWellScanSettings.SupportedDensities; }
        }
        /// <summary>
        /// Gets the points per well.
        /// </summary>
        public string PointsPerWell
        {
            get
            {
                return mMaxlineWellScanSettings.NumberOfScanPoints.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Gets the point spacing.
        /// </summary>
        public string PointSpacing
        {
            get
            {
                // Uses the same "0.0" format as the summary entry written in SelectedDensity, so
                // the two displays agree.
                return mMaxlineWellScanSettings.PointSpacing.ToString("0.0", CultureInfo.CurrentCulture);
            }
        }

        public string ReadTime
        {
            get
            {
                return mMaxlineWellScanSettings.ApproximateReadTime;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Updates the pattern.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        protected virtual void UpdatePattern(WellScanPattern pattern)
        {
            // Callers set SelectedPattern before calling this, so the NumberOfScanPoints read on
            // the next line already reflects the new pattern. The pattern name is the enum
            // member's ToString text.
            ParameterSuite.UpdateParameterValue(this.mWellScanParameterSuite, ReadersCommon.Properties.Resources.Pattern, pattern.ToString());
            ParameterSuite.UpdateParameterValue(this.mWellScanParameterSuite, ReadersCommon.Properties.Resources.TotalPoints, mMaxlineWellScanSettings.NumberOfScanPoints.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Raises all well scan property changed events.
        /// </summary>
        private void RaiseAllWellScanPropertyChanged()
        {
            // All four pattern flags are raised, so the option that was checked before also
            // re-reads its now false value. The strings must match the property names exactly for
            // bindings to update.
            this.OnPropertyChanged("IsHorizontalPatternChecked");
            this.OnPropertyChanged("IsVerticalPatternChecked");
            this.OnPropertyChanged("IsCrossPatternChecked");
            this.OnPropertyChanged("IsFillPatternChecked");
            this.OnPropertyChanged("PointsPerWell");
            this.OnPropertyChanged("PointSpacing");
            this.OnPropertyChanged("ReadTime");
            // Ends by rebuilding the scan points and refreshing the pane summary, so every setter
            // that calls this also refreshes the summary.
            this.UpdateWellScanWellControlViewController();
        }

        /// <summary>
        /// Updates wellscan well control view controller.
        /// </summary>
        private void UpdateWellScanWellControlViewController()
        {
            // get the point locations in sample carrier coordinates (the point loctaion info)
            int numberOfScanPoints = mMaxlineWellScanSettings.NumberOfScanPoints;
            // One WellPoint is built for each scan point index from 0 to NumberOfScanPoints - 1;
            // with zero points the loop does not run.
            List<WellPoint> wellPointList = new List<WellPoint>();
            for (int spotIndex = 0; spotIndex < numberOfScanPoints; spotIndex++)
            {
                int xOffest;
                int yOffset;
                // The model supplies each point's x and y offsets through out parameters for the
                // given index.
                mMaxlineWellScanSettings.GetPositionInformationForWellScanPoint(spotIndex, out xOffest, out yOffset);

                WellPoint candidateWellScanPoint =
                    new WellPoint(xOffest, yOffset, double.NaN, Brushes.LightSteelBlue.Color);
                wellPointList.Add(candidateWellScanPoint);
            }
            // Refreshes the pane summary so that edits to the parameter suite become visible.
            this.mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Get the help parameter suite for selected tab
        /// </summary>
        /// <returns>help parameter suite</returns>
        private ParameterSuite GetHelpInformation()
        {
            // The dictionary indexer throws if the well scan tab has no entry; the constructor's
            // catch absorbs that exception.
            var tabKey = ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.WellScanSetting];
            return this.mMaxlineSettingsPaneViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(tabKey, this.mMaxlineSettingsPaneViewModel.Settings);
        }

        #endregion Methods
    }
}
