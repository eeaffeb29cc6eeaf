/*
 * Builds the imaging wavelength tab: the constructor adjusts the pane's imaging wavelength
 * settings from the LMB detect method, binds a new MiniMaxWavelengthViewModel and pushes this
 * tab's help suite to the pane. The error state is read straight from that view model's error
 * text, and disposal only clears the DataContext.
 */
using System;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using GALRARIX.CommonComponents;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using Apex.Extensibility.Interfaces;
using System.Windows;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{

        /// <summary>
        /// Interaction logic for ImagingWavelengthSettingsUI.xaml
        /// </summary>
        public partial class ParadigmImagingWavelengthSettingsUI : UserControl, ISettingsUserControl
    {
        /// <summary>
        /// Null when the pane's wavelength settings are not ParadigmImagingWavelengthSettings.
        /// </summary>
        private readonly ParadigmImagingWavelengthSettings mWavelengthSettings;
        private readonly ParadigmSettingsPaneViewModel mViewModel;
        /// <summary>
        /// Created here for each control, and bound as its DataContext.
        /// </summary>
        private readonly MiniMaxWavelengthViewModel _miniMaxWavelengthViewModel;
        private readonly LMBSettingsPaneViewModel _lmbPaneViewModel;
        /// <summary>
        /// False during construction; set true only after InitializeComponent and binding have
        /// finished.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Gets wavelength UI status
        /// </summary>
        public bool IsUILoaded
        {
            get { return this._isLoaded; }
        }
        public ParadigmImagingWavelengthSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            this._isLoaded = false;
            mViewModel                  = settingsModel;
            // Null for panes that are not LMB panes; the wavelength view model is built from it
            // anyway.
            _lmbPaneViewModel           = settingsModel as LMBSettingsPaneViewModel;
            mWavelengthSettings         = settingsModel.Settings.WavelengthSettings as ParadigmImagingWavelengthSettings;
            var multiModeReader         = settingsModel.Settings as ILMBSettings;
            _miniMaxWavelengthViewModel = new MiniMaxWavelengthViewModel(_lmbPaneViewModel);

            // Get the detect method
            if (mWavelengthSettings != null & multiModeReader != null)
            {
                var detectMethod = multiModeReader.DetectMethod;
                if (detectMethod != null)
                    mWavelengthSettings.ReadModeTitle = detectMethod.FilterCarriers;
                mWavelengthSettings.TechniqueVisibilitty = Visibility.Collapsed;
            }
            this.InitializeComponent();
            this.DataContext = _miniMaxWavelengthViewModel;

            this._isLoaded = true;
            // Runs last; the help suite found for the wavelength tab is stored on the pane.
            this.HelpInformationParameterSuite = this.GetHelpInformation();
        }

        private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mViewModel.HelpParameterSuite = value;
            }
        }
        private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
        {
            // The tab type is turned into its resource key through the readers' map before the
            // help suite is looked up.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[SoftMaxPro.Readers.ReaderSettingsTabType.Wavelength],
                mViewModel.Settings);
        }

        #region ISettingsUserControl Methods

        public bool IsUserControlInErrorState(out string errorString)
        {
            // For example, an empty or null text gives false, and any message gives true with that
            // message passed out.
            errorString = _miniMaxWavelengthViewModel.WavlengthSettingsErrorText;
            return !string.IsNullOrEmpty(errorString);
        }

        #endregion

        #region IDisposable methods

        /// <summary>
        /// IsDisposed flag
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// IDisposable method
        /// Calls Dispose(true).
        /// See also dispose pattern at https://msdn.microsoft.com/en-us/library/ms244737.aspx 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of any unmanaged resources
        /// See https://msdn.microsoft.com/en-us/library/ms244737.aspx for details
        /// </summary>
        /// <param name="disposing">Dispose any iDisposables</param>
        private void Dispose(bool disposing)
        {
            // Only the first call with disposing true clears the DataContext.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.DataContext = null;
                }
            }

            // Set even when the body was skipped, so later calls do nothing.
            this.disposed = true;
        }
        #endregion IDisposable method

    }
}
