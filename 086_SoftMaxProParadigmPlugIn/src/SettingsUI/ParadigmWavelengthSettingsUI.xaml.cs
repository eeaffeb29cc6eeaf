/*
 * Maps the filter labels of each selected read mode onto five fixed wavelength controls. It then
 * marks the control whose excitation and emission text matches the stored wavelength settings.
 * When the user picks a control, its values are written back into those settings. The constructor
 * has to list the controls before labeling and wiring them, and then restore the selection.
 * Selection events clear the other controls, parse the chosen values into doubles and refresh the
 * settings summary.
 */
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmWavelengthSettingsUI.xaml
    /// </summary>
    public partial class ParadigmWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {

        #region Private Members
        private ParadigmWavelengthSettings mWavelengthSettings;
        private ParadigmSettingsPaneViewModel mViewModel;
        private List<ParadigmWavelengthControl> mWLControls;
        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Write-only, so that the field and the view model's HelpParameterSuite are always set
        /// together.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Looks up help content under the resource key mapped to the Wavelength tab, for the
        /// pane's current settings.
        /// </summary>
        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.
                GetHelpParameterSuiteForSettingsTab(
                    ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength],
                    mViewModel.Settings);
        }
        #endregion Private Members


        #region Constructor
        public ParadigmWavelengthSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            // This call must precede CreateControlList, because it creates pwl1 to pwl5, which the
            // list holds.
            InitializeComponent();
            // Expects the pane's wavelength settings to be ParadigmWavelengthSettings; otherwise
            // the as cast gives null, which the next line dereferences.
            mWavelengthSettings = settingsModel.Settings.WavelengthSettings as ParadigmWavelengthSettings;
            mWavelengthSettings.ReadModeTitle = ((ParadigmSettings)settingsModel.Settings).DetectMethod.FilterCarriers;
            mWavelengthSettings.TechniqueVisibilitty = Visibility.Collapsed;
            // Both InitAllFilters and SetFilterSet index into mWLControls, so the list must exist
            // first.
            CreateControlList();
            InitAllFilters();
            SetFilterSet();
            HelpInformationParameterSuite = GetHelpInformation();
        }
        #endregion Constructor

        #region private method
        /// <summary>
        /// Restores which control is selected by comparing each control's text with the stored
        /// settings, with empty text treated as "0".
        /// </summary>
        private void SetFilterSet()
        {
            bool bSelected = false;
            foreach (ParadigmReadModeObject readMode in mViewModel.ReadModes)
            {
                if (!readMode.IsSelected)
                    continue;
                int i = 0;
                foreach (ParadigmWavelengthControl ctrl in mWLControls)
                {
                    string ex1 = string.IsNullOrEmpty(mWLControls[i].Excitation1) ? "0" : mWLControls[i].Excitation1;
                    string ex2 = string.IsNullOrEmpty(mWLControls[i].Excitation2) ? "0" : mWLControls[i].Excitation2;
                    string em1 = string.IsNullOrEmpty(mWLControls[i].Emission1) ? "0" : mWLControls[i].Emission1;
                    string em2 = string.IsNullOrEmpty(mWLControls[i].Emission2) ? "0" : mWLControls[i].Emission2;
                    // A control whose four values are all "0" never matches. ToString("0") rounds,
                    // so a stored Excitation of 485.4 gives "485". Example: Excitation1 "485" and
                    // Emission1 "535", with both stored values 0 for the second pair, matches
                    // settings 485/0/535/0. Emission "All" matches a stored Emission of 0.
                    if ((ex1 != "0" || ex2 != "0" || em1 != "0" || em2 != "0") &&
                        ex1 == mWavelengthSettings.Excitation.ToString("0") &&
                        ex2 == mWavelengthSettings.Excitation2.ToString("0") &&
                        (em1 == mWavelengthSettings.Emission.ToString("0") || (em1 == "All" && mWavelengthSettings.Emission == 0)) &&
                        em2 == mWavelengthSettings.Emission2.ToString("0"))
                    {
                        mWLControls[i].IsSelected = true;
                        bSelected = true;
                    }
                    else
                        mWLControls[i].IsSelected = false;
                    i++;
                }
            }
            // Falls back to the first control when nothing matched, including when no read mode is
            // selected.
            if (!bSelected)
                mWLControls[0].IsSelected = true;
        }
        private void CreateControlList()
        {
            mWLControls = new List<ParadigmWavelengthControl>();
            mWLControls.Add(pwl1);
            mWLControls.Add(pwl2);
            mWLControls.Add(pwl3);
            mWLControls.Add(pwl4);
            mWLControls.Add(pwl5);
        }
        #endregion private method

        #region ISettingsUserControl Members

        /// <summary>
        /// Reports the first child control found in error, with that child's message. If no child
        /// is in error, it returns false with an empty string.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            foreach (var ctrl in mStackPanelWavelength.Children)
            {
                var settingsUsercontrol = ctrl as ISettingsUserControl;
                if (settingsUsercontrol != null)
                {
                    if (settingsUsercontrol.IsUserControlInErrorState(out errorString))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Labels the controls in order with the read mode's filters, skipping "Selectable
        /// Wavelength", so control i shows the i-th remaining label.
        /// </summary>
        private void InitAllFilters()
        {

            foreach (ParadigmReadModeObject readMode in mViewModel.ReadModes)
            {
                if (!readMode.IsSelected)
                    continue;
                int i = 0;
                foreach (var filter in readMode.Labels)
                {
                    if (filter == "Selectable Wavelength") continue;


                    mWLControls[i].FilterLabel = filter;
                    mWLControls[i].FilterSelected += ParadigmFluorescenceTRFWavelengthSettingsUI_FilterSelected;
                    // The index stored in Tag is what the selection handler uses to tell the
                    // sender apart from the other controls.
                    mWLControls[i].Tag = i;
                    i++;
                }
                // With only one usable filter there is no choice to offer, so the first control's
                // selection element is hidden.
                if (i == 1)
                    mWLControls[0].IsFilterSelectionVisible = Visibility.Hidden;
            }
        }

        private void ParadigmFluorescenceTRFWavelengthSettingsUI_FilterSelected(object sender, RoutedEventArgs e)
        {
            foreach (ParadigmWavelengthControl ctrl in mWLControls)
            {
                if (ctrl.Tag != ((ParadigmWavelengthControl)sender).Tag)
                {
                    ctrl.IsSelected = false;
                }
            }
            var selected = (ParadigmWavelengthControl)sender;

            // An empty value, or "All" for the first emission, is stored as 0, mirroring
            // SetFilterSet so the same control is reselected later. double.Parse uses the current
            // culture and throws on non-numeric text.
            mWavelengthSettings.Excitation = string.IsNullOrEmpty(selected.Excitation1) ? 0 : double.Parse(selected.Excitation1); 
            mWavelengthSettings.Excitation2 = string.IsNullOrEmpty(selected.Excitation2) ? 0 : double.Parse(selected.Excitation2);
            mWavelengthSettings.Emission = string.IsNullOrEmpty(selected.Emission1) || selected.Emission1 == "All" ? 0 : double.Parse(selected.Emission1);
            mWavelengthSettings.Emission2 = string.IsNullOrEmpty(selected.Emission2) ? 0 : double.Parse(selected.Emission2);
            // Runs only after all four values are written, so the summary reflects the complete
            // selection.
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Releases nothing; the FilterSelected subscriptions made in InitAllFilters stay attached.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
