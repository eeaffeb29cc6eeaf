/*
 * Hosts the wavelength panel for a fluorescence spectrum read. It shows either an excitation-sweep
 * or an emission-sweep child control, chosen by the sweep type stored in the wavelength settings.
 * The constructor finds the read-mode parameter suite in the view model's settings summary and
 * loads the child for the stored sweep type, and the radio-button handlers reload it on each
 * switch. Each load writes the new sweep type into the settings, refills the shared read-mode
 * suite from the settings' parameter summary, and watches the child's IsError property so that
 * errors reach the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using AutoError = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineFluorescenceSpectrumWavelengthSettingsUI.xaml
    /// </summary>
    public partial class MaxlineFluorescenceSpectrumWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Wavelength settings of the current read. Its sweep type is the state that the two load
        /// methods switch between.
        /// </summary>
        private MaxlineFluorescenceSpectrumWavelengthSettings mSpectraMaxM5eSpectrumWavelengthSettings;
        /// <summary>
        /// Read-mode entry of the view model's settings summary, which stays null when the summary
        /// has no such entry. Its parameter list is replaced on every load, but the suite object
        /// itself is kept.
        /// </summary>
        private ParameterSuite mFluorescenceSpectrumWavelengthParameterSuite;
        private IMaxlineSettings mSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        MaxlineSettingsPaneViewModel mViewModel;

        public MaxlineFluorescenceSpectrumWavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            mSettings = settingsModel.Settings;
            mSpectraMaxM5eSpectrumWavelengthSettings = settingsModel.Settings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            mViewModel = settingsModel;
            IParameterBase readMode;

            if (settingsModel.SettingsSummary.TryGetValue(AutoError.ReadModeTitle, out readMode))
            {
                mFluorescenceSpectrumWavelengthParameterSuite = readMode as ParameterSuite;
            }

            // Any sweep type other than EmissionSweep falls to the excitation-sweep layout, which
            // then writes ExcitationSweep back into the settings.
            if (mSpectraMaxM5eSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.EmissionSweep)
            {
                ExFixedEmSweep.IsChecked = true;
                LoadExFixedEmSweep();
            }
            else
            {
                EmFixedExSweep.IsChecked = true;
                LoadEmFixedExSweep();
            }


            HelpInformationParameterSuite = GetHelpInformation();

        }

        /// <summary>
        /// Write-only: storing the help suite also pushes it to the view model's
        /// HelpParameterSuite.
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
        /// Replaces the single child in the sweep host with an excitation-sweep control. The old
        /// child's IsError watcher is removed first, so the discarded control no longer reports
        /// errors. The sweep type is written before the tree-view suite is rebuilt, so the copy is
        /// taken from settings that already hold the new type.
        /// </summary>
        private void LoadEmFixedExSweep()
        {
            if (mExEmSweep.Children.Count > 0)
            {
                UnSubscribeValueChanged(mExEmSweep.Children[0]);
                mExEmSweep.Children.RemoveAt(0);
            }
            mSpectraMaxM5eSpectrumWavelengthSettings.mExcitationEmissionType = ExcitationEmission.ExcitationSweep;
            ModifyTreeViewParameterSuite(mFluorescenceSpectrumWavelengthParameterSuite);
            ExcitationSweepUI oExEmSweep = new ExcitationSweepUI(mSettings, mFluorescenceSpectrumWavelengthParameterSuite, mViewModel);
            // The TypeDescriptor property notification calls OnTextChangedEvent whenever the
            // child's IsError value changes. It must be removed with the same handler when the
            // child is replaced or the control is disposed.
            TypeDescriptor.GetProperties(oExEmSweep)["IsError"].AddValueChanged(oExEmSweep, OnTextChangedEvent);
            mExEmSweep.Children.Add(oExEmSweep);
        }

        /// <summary>
        /// Mirror of LoadEmFixedExSweep for the emission-sweep layout, writing EmissionSweep and
        /// hosting an EmissionSweepUI.
        /// </summary>
        private void LoadExFixedEmSweep()
        {
            if (mExEmSweep.Children.Count > 0)
            {
                UnSubscribeValueChanged(mExEmSweep.Children[0]);
                mExEmSweep.Children.RemoveAt(0);
            }
            mSpectraMaxM5eSpectrumWavelengthSettings.mExcitationEmissionType = ExcitationEmission.EmissionSweep;
            ModifyTreeViewParameterSuite(mFluorescenceSpectrumWavelengthParameterSuite);
            EmissionSweepUI oExEmSweep = new EmissionSweepUI(mSettings, mFluorescenceSpectrumWavelengthParameterSuite, mViewModel);
            TypeDescriptor.GetProperties(oExEmSweep)["IsError"].AddValueChanged(oExEmSweep, OnTextChangedEvent);
            mExEmSweep.Children.Add(oExEmSweep);
        }

        /// <summary>
        /// Copies the child's IsError to the view model and points error navigation at the
        /// wavelength settings. The sender is told apart by exact type, so anything that is not an
        /// EmissionSweepUI is treated as an ExcitationSweepUI.
        /// </summary>
        private void OnTextChangedEvent(object sender, EventArgs e)
        {
            mViewModel.ErrorNavigationObjectName = AutoError.WavelengthSettings;

            if (sender.GetType() == typeof(EmissionSweepUI))
            {
                mViewModel.IsError = (sender as EmissionSweepUI).IsError;
            }
            else
            {
                mViewModel.IsError = (sender as ExcitationSweepUI).IsError;
            }
        }

        /// <summary>
        /// Empties the given suite and re-adds each parameter from the wavelength settings'
        /// ParameterSummary. The same suite object is kept, so holders of that reference see the
        /// new contents.
        /// </summary>
        private void ModifyTreeViewParameterSuite(ParameterSuite treeviewParameterSuite)
        {

            ParameterSuite oParameterSuiteFromAdvancedSettings = mSpectraMaxM5eSpectrumWavelengthSettings.ParameterSummary as ParameterSuite;
            treeviewParameterSuite.Parameters.Clear();

            foreach (IParameterBase advancedSettingsParameters in oParameterSuiteFromAdvancedSettings.Parameters)
            {

                treeviewParameterSuite.AddParameter(advancedSettingsParameters);
            }
        }

        /// <summary>
        /// The summary is refreshed after the child is swapped, so that it reflects the newly
        /// written sweep type.
        /// </summary>
        private void ExFixedEmSweep_Click(object sender, RoutedEventArgs e)
        {
            LoadExFixedEmSweep();
            mViewModel.RefreshSettingsSummary();

        }


        private void EmFixedExSweep_Click(object sender, RoutedEventArgs e)
        {
            LoadEmFixedExSweep();
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Asks each hosted child in turn and stops at the first one in error, returning that
        /// child's message. With no child it returns false and an empty string.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            foreach (UserControl oUserControl in mExEmSweep.Children)
            {
                if ((oUserControl as ISettingsUserControl).IsUserControlInErrorState(out errorString))
                    return true;
            }
            return false;
        }

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mViewModel.Settings);
        }

        #region IDisposable Members
        bool disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes only on the explicit Dispose path, and the flag makes repeated calls do
        /// nothing further.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    //Unsubscribe Events from ExEmSweep Tab
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            if (mExEmSweep.Children.Count > 0)
                UnSubscribeValueChanged(mExEmSweep.Children[0]);
        }

        private void UnSubscribeValueChanged(UIElement exOrEmSweepUI)
        {
            if (exOrEmSweepUI != null)
                TypeDescriptor.GetProperties(exOrEmSweepUI)["IsError"].RemoveValueChanged(exOrEmSweepUI, OnTextChangedEvent);
        }

        #endregion IDisposable Members

    }
}
