/*
 * Code-behind for the automix (mixer) settings tab. It wraps the shared settings pane view model
 * in a ParadigmAutomixSettingsViewModel, binds the tab to it, and hands the pane this tab's help
 * suite. The tab has two duration text boxes, before first read and between reads, and their WPF
 * validation errors are copied into the view model's IsError flag after text changes and after a
 * checkbox is unchecked. Unchecking a box whose duration is invalid first resets that duration to
 * its default.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.Utilities;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmAutomixSettingsUI.xaml
    /// </summary>
    public partial class ParadigmAutomixSettingsUI : UserControl, ISettingsUserControl
    {
        /// <summary>
        /// Bound as the DataContext, so the XAML bindings read and write this view model, not the
        /// pane model directly.
        /// </summary>
        private readonly ParadigmAutomixSettingsViewModel mAutomixSettingsViewModel;
        /// <summary>
        /// Written only by the HelpInformationParameterSuite setter and never read back in this
        /// class.
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;
        private readonly ParadigmSettingsPaneViewModel mViewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="ParadigmAutomixSettingsUI"/> class.
        /// </summary>
        /// <param name="settingsPaneModel">The setting pane view model</param>
        public ParadigmAutomixSettingsUI(ParadigmSettingsPaneViewModel settingsPaneModel)
        {
            InitializeComponent();
            // Built from the same pane model, so the tab and the pane share one settings object.
            mAutomixSettingsViewModel = new ParadigmAutomixSettingsViewModel(settingsPaneModel);
            mViewModel = settingsPaneModel;
            DataContext = mAutomixSettingsViewModel;
            // Must come after mViewModel is assigned, because GetHelpInformation and the setter
            // both dereference it.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        #region ISettingsUserControl Members

        /// <summary> 
        /// Returns the HelpInformationParameterSuite of this Control. 
        /// </summary> 
        /// <returns> ParameterSuite of the Settings UserControl </returns> 
        private ParameterSuite GetHelpInformation()
        {
            // Maps the Mixer tab type to its resource key, then asks the pane's resource helper
            // for the matching help suite for the current settings.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Mixer], mViewModel.Settings);
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // Publishing to the pane view model lets the pane show help for this tab.
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private void beforeFirstReadCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Valid values survive unchecking; only an invalid duration is reset to its default.
            if (Validation.GetHasError(TextBoxBeforeFirstReadDuration))
            {
                mAutomixSettingsViewModel.ResetBeforeFirstReadValueToDefault();
                // The reset can change the box's validation state, so the error flag is recomputed
                // from both boxes.
                CheckForError();
            }
        }

        private void betweenReadsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(TextBoxBetweenReadsDuration))
            {
                mAutomixSettingsViewModel.ResetBetweenReadsValueToDefault();
                CheckForError();
            }
        }

        /// <summary>
        /// This function will implement the IsUserControlInErrorState function in the ISettingsUserControl.
        /// </summary>
        /// <param name="errorString">The error string.</param>
        /// <returns>True if the control is in an error state.</returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // Callers only ever get an empty message, so the boolean is the only signal.
            errorString = string.Empty;
            // Checks the same two boxes as CheckForError but only reports the result and leaves
            // IsError unchanged.
            return Validation.GetHasError(TextBoxBeforeFirstReadDuration)
                   || Validation.GetHasError(TextBoxBetweenReadsDuration);
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs without a visibility check, unlike the between-reads box below.
            TextBoxBeforeFirstReadDuration.Text = TextBoxBeforeFirstReadDuration.Text;

            //Invoke validation on TextBoxBetweenReadsDuration if the Between Reads option is visible
            if (mAutomixSettingsViewModel.BetweenReadsVisibility == Visibility.Visible)
            {
                TextBoxBetweenReadsDuration.Text = TextBoxBetweenReadsDuration.Text;
            }
        }

        private void TextBoxBeforeFirstReadDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged fires on every edit, so IsError tracks the text as the user types.
            CheckForError();
        }

        private void TextBoxBetweenReadsDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // For example, a valid before-first-read value and an invalid between-reads value
            // still set IsError to true.
            if (Validation.GetHasError(TextBoxBeforeFirstReadDuration)
                || Validation.GetHasError(TextBoxBetweenReadsDuration))
            {
                mAutomixSettingsViewModel.IsError = true;
            }
            else
            {
                mAutomixSettingsViewModel.IsError = false;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Empty because the control holds nothing it needs to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
