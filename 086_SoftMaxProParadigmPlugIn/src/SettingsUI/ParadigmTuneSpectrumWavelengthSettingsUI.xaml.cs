/*
 * Builds the fluorescence spectrum wavelength tab, which hosts a single sweep editor in
 * mExEmSweep: ParadigmEmissionSweepUI for the ExExFixedEm mode, otherwise
 * ParadigmExcitationSweepUI. Choosing a mode writes it into the wavelength settings and refills
 * the read-mode summary suite in place from those settings. It then swaps in the matching editor.
 * The editor's IsError changes are watched and copied to the pane view model, followed by the PMT
 * optics check. Construction picks the editor from the stored mode, and the radio button Click
 * handlers switch it later.
 */
using System;
using Microsoft.VisualBasic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers;
using GALRARIX.Utilities;

#region Using Directives

#endregion Using Directives

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmTuneSpectrumWavelengthSettingsUI.xaml
    /// </summary>
    public partial class ParadigmTuneSpectrumWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private ParadigmTuneSpectrumWavelengthSettings mSpectrumWavelengthSettings;
        private ParameterSuite mFluorescenceSpectrumWavelengthParameterSuite;
        /// <summary>
        /// Needed by both sweep editors, which receive the whole settings object.
        /// </summary>
        private IMaxlineSettings mSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        private ParadigmSettingsPaneViewModel mViewModel;
        /// <summary>
        /// The pane view model is cast to ParadigmSettingsPaneViewModel, so any other
        /// MaxlineSettingsPaneViewModel throws InvalidCastException here.
        /// </summary>
        public ParadigmTuneSpectrumWavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();

            mSettings = settingsModel.Settings;

            mSpectrumWavelengthSettings = settingsModel.Settings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;

            this.mViewModel = (ParadigmSettingsPaneViewModel)settingsModel;

            IParameterBase par;
            // Finds the read-mode entry in the summary by its localized title. If it is missing or
            // is not a ParameterSuite, the field stays null.
            if (settingsModel.SettingsSummary.TryGetValue(Readers.ReadersCommonResourceHelper.GetString("ReadModeTitle"), out par))
            {
                mFluorescenceSpectrumWavelengthParameterSuite = par as ParameterSuite;
            }

            if (!mSpectrumWavelengthSettings.ExcitationSweepEnabled)
            {
                // When excitation sweep is not enabled, both mode radio buttons are hidden but
                // still take space. The stored mode still decides which editor loads.
                EmFixedExSweep.Visibility = ExFixedEmSweep.Visibility = Visibility.Hidden;
            }

            if (mSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.ExExFixedEm)
            {
                // Setting IsChecked raises Checked, not Click, so the Click handlers below (and
                // their summary refresh) do not run during construction.
                ExFixedEmSweep.IsChecked = true;
                LoadExFixedEmSweep();
            }
            else
            {
                EmFixedExSweep.IsChecked = true;
                LoadEmFixedExSweep();
            }

            bandwidthInfo.Visibility = BandWidthTextVisibility;

            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Visible only when the cartridge is monochromator-based (see IsSelectedCartridgeMono) and
        /// bandwidth settings exist; otherwise it is collapsed.
        /// </summary>
        public Visibility BandWidthTextVisibility
        {
            get
            {
                if (!IsSelectedCartridgeMono) return Visibility.Collapsed;
                else if (mSpectrumWavelengthSettings.BandwidthSettings == null) return Visibility.Collapsed;
                else return Visibility.Visible;
            }
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mViewModel.Settings);
        }

        void LoadEmFixedExSweep()
        {
            // mExEmSweep holds at most one child, so only index 0 is unsubscribed and removed
            // before the new editor replaces it.
            if (mExEmSweep.Children.Count > 0)
            {
                UnsubscribeValueChanged(mExEmSweep.Children[0]);
                mExEmSweep.Children.RemoveAt(0);
            }
            // The mode is stored before the summary is rebuilt, so ParameterSummary reflects the
            // new mode.
            mSpectrumWavelengthSettings.mExcitationEmissionType = ExcitationEmission.EmExFixedEx;
            ModifyTreeViewParameterSuite(mFluorescenceSpectrumWavelengthParameterSuite);

            ParadigmExcitationSweepUI exCheckBoxUi = new ParadigmExcitationSweepUI(mSettings, mFluorescenceSpectrumWavelengthParameterSuite, mViewModel);
            // The IsError watch is what lets edits inside the editor reach OnTextChangedEvent, and
            // it is removed when the editor is replaced or disposed.
            System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(exCheckBoxUi)["IsError"];
            descriptor.AddValueChanged(exCheckBoxUi, OnTextChangedEvent);

            mExEmSweep.Children.Add(exCheckBoxUi);
        }

        void LoadExFixedEmSweep()
        {
            if (mExEmSweep.Children.Count > 0)
            {
                UnsubscribeValueChanged(mExEmSweep.Children[0]);
                mExEmSweep.Children.RemoveAt(0);
            }

            mSpectrumWavelengthSettings.mExcitationEmissionType = ExcitationEmission.ExExFixedEm;
            ModifyTreeViewParameterSuite(mFluorescenceSpectrumWavelengthParameterSuite);
            ParadigmEmissionSweepUI exCheckBoxUi = new ParadigmEmissionSweepUI(mSettings, mFluorescenceSpectrumWavelengthParameterSuite, mViewModel);
            System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(exCheckBoxUi)["IsError"];
            descriptor.AddValueChanged(exCheckBoxUi, OnTextChangedEvent);
            mExEmSweep.Children.Add(exCheckBoxUi);
        }

        void OnTextChangedEvent(object sender, EventArgs e)
        {
            mViewModel.ErrorNavigationObjectName = Readers.ReadersCommonResourceHelper.GetString("WavelengthSettings");
            // An exact type match selects the emission editor; any other sender is cast as the
            // excitation editor.
            if (sender.GetType() == typeof(ParadigmEmissionSweepUI))
            {
                mViewModel.IsError = (sender as ParadigmEmissionSweepUI).IsError;
            }
            else
            {
                mViewModel.IsError = (sender as ParadigmExcitationSweepUI).IsError;
            }
            // The PMT optics check runs only when the editor reports no error, so an editor error
            // is never cleared by it.
            if (!mViewModel.IsError) mViewModel.CheckIfPmtOpticsIsInError();
        }

        /// <summary>
        /// Clears and refills the given suite rather than replacing it, so holders of that same
        /// object, such as the settings summary, see the new parameters.
        /// </summary>
        private void ModifyTreeViewParameterSuite(ParameterSuite treeviewParameterSuite)
        {
            ParameterSuite paramSuite = mSpectrumWavelengthSettings.ParameterSummary as ParameterSuite;
            treeviewParameterSuite.Parameters.Clear();
            foreach (IParameterBase item in paramSuite.Parameters)
            {
                treeviewParameterSuite.AddParameter(item);
            }
        }

        private void ExFixedEmSweep_Click(object sender, RoutedEventArgs e)
        {
            LoadExFixedEmSweep();
            mViewModel.CheckIfPmtOpticsIsInError();
            // Refreshes the summary after the suite has been refilled and the optics re-checked.
            mViewModel.RefreshSettingsSummary();
        }

        private void EmFixedExSweep_Click(object sender, RoutedEventArgs e)
        {
            LoadEmFixedExSweep();
            mViewModel.CheckIfPmtOpticsIsInError();
            mViewModel.RefreshSettingsSummary();
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            foreach (UserControl item in mExEmSweep.Children)
            {
                ISettingsUserControl exCheckBoxUi = item as ISettingsUserControl;
                if (exCheckBoxUi.IsUserControlInErrorState(out errorString))
                {
                    return true;
                }
            }
            return false;
        }
        #region IDisposable Support

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // This code added to correctly implement the disposable pattern.
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            if (mExEmSweep.Children.Count > 0)
            {
                UnsubscribeValueChanged(mExEmSweep.Children[0]);
            }
        }

        private void UnsubscribeValueChanged(UIElement exOrEmSweepUI)
        {
            if (exOrEmSweepUI != null)
            {
                System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(exOrEmSweepUI)["IsError"];
                descriptor.RemoveValueChanged(exOrEmSweepUI, OnTextChangedEvent);
            }
        }
        #endregion IDisposable Support

        public bool IsSelectedCartridgeMono
        {
            get
            {
                ParadigmSettings ps = mSettings as ParadigmSettings;
                // False when the settings are not ParadigmSettings; true when the selected
                // cartridge name starts with "MONO".
                return ps?.SelectedCartridge.StartsWith("MONO") == true;
            }
        }
    }
}
