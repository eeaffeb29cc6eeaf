using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using GALRARIX.Utilities;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmMoreSettingsUI.xaml
    /// </summary>
    public partial class ParadigmMoreSettingsUI : UserControl, ISettingsUserControl
    {
        private readonly ParadigmSettingsPaneViewModel mViewModel;
        private readonly ParadigmMoreSettingsViewModel mMoreSettingViewModel;
        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Initializes a new instance of <see cref="ParadigmMoreSettingsUI"/>.
        /// </summary>
        /// <param name="settingsModel"> The view model of the settings pane. </param>
        public ParadigmMoreSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();

            mViewModel = settingsModel;
            // The XAML bindings, such as DarkAdaptDelay, resolve against this view model, not the
            // pane view model.
            mMoreSettingViewModel = new ParadigmMoreSettingsViewModel(settingsModel);
            DataContext = mMoreSettingViewModel;
            // Must run after mViewModel is assigned, because the setter writes to the pane view
            // model.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // Pushes this tab's help to the pane view model so the pane shows help for the tab
                // in view.
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary> 
        /// Returns the HelpInformationParameterSuite of this Control. 
        /// </summary> 
        /// <returns> ParameterSuite of the Settings UserControl </returns> 
        private ParameterSuite GetHelpInformation()
        {
            const ReaderSettingsTabType tabType = ReaderSettingsTabType.MoreSettings;
            // The help lookup is keyed by the tab type's name as a string.
            return mViewModel.GetHelpInformation(tabType.ToString(), mViewModel.Settings);
        }

        private void mDarkAdaptDelay_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The binding updates on every keystroke, so the summary and error flag are refreshed
            // per keystroke as well.
            RefreshLegendAndCheckForErrors();
        }

        private void mAppendToName_OnChecked(object sender, RoutedEventArgs e)
        {
            // The view model is updated first so the refreshed summary shows the new barcode
            // choice.
            mMoreSettingViewModel.UpdateAppendBarcodeToFileName(true);
            RefreshLegendAndCheckForErrors();
        }
        private void mAppendToName_OnUnChecked(object sender, RoutedEventArgs e)
        {
            mMoreSettingViewModel.UpdateAppendBarcodeToFileName(false);
            RefreshLegendAndCheckForErrors();
        }

        private void RefreshLegendAndCheckForErrors()
        {
            mViewModel.RefreshSettingsSummary();
            mViewModel.IsError = CheckHasError();
        }

        private bool CheckHasError()
        {
            // The dark-adapt delay box is the only field on this tab with a validation rule, so it
            // alone decides the error state.
            return Validation.GetHasError(mDarkAdaptDelay);
        }
        #region ISettingsUserControl Members

        /// <summary>
        /// This function will implement the IsUserControlInErrorState function in the ISettingsUserControl.
        /// </summary>
        /// <param name="errorString">The error string.</param>
        /// <returns>True if the control is in an error state.</returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            // Always reports no error; this tab's validation errors reach the pane through
            // IsError.
            return false;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
