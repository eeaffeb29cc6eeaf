/*
 * Connects the Maxline absorbance wavelength pane to its settings object: a combo box picks how
 * many wavelengths are used (one to the instrument maximum) and up to six text boxes hold one
 * wavelength each. Values are pushed into MaxlineAbsorbanceWavelengthSettings as the user types,
 * while each box's range validation rule is seeded from the settings' minimum, maximum and
 * installed filter wavelengths. After each change the pane view model is told to refresh its
 * summary and error state, but only once mViewModel has been assigned at the end of construction.
 * Error state is computed from the settings' spectral sample count and the text of each box that
 * count covers.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineAbsorbanceWavelengthSettingsUI.xaml
    /// </summary>
    public sealed partial class MaxlineAbsorbanceWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Text placed in an empty box when mAssignDefaults is false; when it is true, the
        /// validator's minimum wavelength is used instead.
        /// </summary>
        private string mDefaultBlank = "";
        private bool mAssignDefaults = false;
        /// <summary>
        /// Longest wavelength string accepted while typing, taken from the length of the maximum
        /// value, so a maximum written with four digits gives 4.
        /// </summary>
        private int mMaxEntryLength = 0;
        /// <summary>
        /// Binding source for the six text boxes; the constructor makes it the DataContext and
        /// InitializeWavelengthControls fills its UserValue1 to UserValue6.
        /// </summary>
        private readonly TextBoxSource mInputSource;
        private readonly MaxlineAbsorbanceWavelengthSettings mMaxlineAbsorbanceSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        private readonly MaxlineSettingsPaneViewModel mViewModel;

        /// <summary>
        /// The steps run in order: validators get their ranges before any box is filled, visibility
        /// is set from the stored wavelength count, and the combo box and box values are loaded.
        /// The view model is assigned only afterwards, so handlers raised during setup find
        /// mViewModel null and skip their view model calls.
        /// </summary>
        public MaxlineAbsorbanceWavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            // The settings are read through an "as" cast, so every later use expects the pane's
            // wavelength settings to be of the Maxline absorbance type.
            mMaxlineAbsorbanceSettings = settingsModel.Settings.WavelengthSettings as MaxlineAbsorbanceWavelengthSettings;

            mInputSource = new TextBoxSource();
            DataContext = mInputSource;
            SetMinMaxValues();

            int numberToSelect = mMaxlineAbsorbanceSettings.WavelengthList.Count;
            SetVisibilityForAllWavelengths(numberToSelect);
            InitializeWavelengthControls();
            this.mViewModel = settingsModel;
            // This needs mViewModel, so it must follow the assignment above.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Setting this also pushes the suite to the view model so its help display matches this
        /// pane.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private void comboWaveLength_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that only remove a selection, such as the selection being cleared.
            if (e.AddedItems.Count <= 0)
            {
                return;
            }

            // Items are the integers 1 to MaximumWavelengths, so the selected item is the
            // wavelength count itself.
            int selectedNumberOfWavelengths = (int)comboWaveLength.SelectedItem;
            SetVisibilityForAllWavelengths(selectedNumberOfWavelengths);
            // The settings list is resized before the box text is re-applied, so each visible box
            // writes into a slot that exists.
            mMaxlineAbsorbanceSettings.SetNumberOfWavelengths(selectedNumberOfWavelengths);
            ProcessInputsForAllWavelengths(selectedNumberOfWavelengths);

            if (this.mViewModel != null)
            {
                this.mViewModel.CheckTimingIsInError();
                this.mViewModel.CheckIfMoreSettingsIsInError();
                this.mViewModel.RefreshSettingsSummary();
                CheckForError();
            }
        }

        /// <summary>
        /// Re-applies the text of every box that the new count makes active, in order from the
        /// first box; boxes past the count are left untouched.
        /// </summary>
        private void ProcessInputsForAllWavelengths(int selectedNumberOfWavelengths)
        {
            if (selectedNumberOfWavelengths >= 1)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM1);
            }

            if (selectedNumberOfWavelengths >= 2)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM2);
            }

            if (selectedNumberOfWavelengths >= 3)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM3);
            }

            if (selectedNumberOfWavelengths >= 4)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM4);
            }

            if (selectedNumberOfWavelengths >= 5)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM5);
            }

            if (selectedNumberOfWavelengths >= 6)
            {
                SetTextBoxTextToViewModelWavelengthValue(textBoxLM6);
            }
        }

        /// <summary>
        /// The box's Tag holds its index in the wavelength list; if the settings reject the text,
        /// the box is reset to the stored value for that index, so a bad entry is replaced rather
        /// than kept.
        /// </summary>
        private void SetTextBoxTextToViewModelWavelengthValue(TextBox textBox)
        {
            int index = int.Parse(textBox.Tag.ToString(), CultureInfo.CurrentCulture);
            bool result = mMaxlineAbsorbanceSettings.SetInputWavelength(textBox.Text, index);

            if (!result)
            {
                textBox.Text = AbsorbanceWavelengthSettings.WavelengthToString(
                    mMaxlineAbsorbanceSettings.WavelengthList[index],
                    false);
            }
        }

        /// <summary>
        /// Box n is visible when the count is at least n; with 3 selected, boxes 1 to 3 show and 4
        /// to 6 are hidden, keeping their layout space.
        /// </summary>
        private void SetVisibilityForAllWavelengths(int selectedNumberOfWavelengths)
        {
            SetVisiblility(textBoxLM1, textBoxLM1ValidationRule, selectedNumberOfWavelengths > 0 ? Visibility.Visible : Visibility.Hidden);
            SetVisiblility(textBoxLM2, textBoxLM2ValidationRule, selectedNumberOfWavelengths > 1 ? Visibility.Visible : Visibility.Hidden);
            SetVisiblility(textBoxLM3, textBoxLM3ValidationRule, selectedNumberOfWavelengths > 2 ? Visibility.Visible : Visibility.Hidden);
            SetVisiblility(textBoxLM4, textBoxLM4ValidationRule, selectedNumberOfWavelengths > 3 ? Visibility.Visible : Visibility.Hidden);
            SetVisiblility(textBoxLM5, textBoxLM5ValidationRule, selectedNumberOfWavelengths > 4 ? Visibility.Visible : Visibility.Hidden);
            SetVisiblility(textBoxLM6, textBoxLM6ValidationRule, selectedNumberOfWavelengths > 5 ? Visibility.Visible : Visibility.Hidden);
        }

        private void SetVisiblility(TextBox textBox, IntegerRangeValidationRule validationRule, Visibility visibility)
        {
            textBox.Visibility = visibility;

            if (textBox.Text.Length == 0)
            {
                // An empty box gets a starting value so validation has text to check.
                textBox.Text = mAssignDefaults ? validationRule.MinimumValue : mDefaultBlank;
            }

            // IsVisible is false for a hidden box and also for any box not yet shown on screen,
            // such as during construction; in those cases text that fails the settings' check is
            // cleared.
            if (!textBox.IsVisible && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBox.Text))
            {
                textBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Initializes the wavelength controls.
        /// </summary>
        private void InitializeWavelengthControls()
        {
            // Fills the combo with 1 through MaximumWavelengths; with a maximum of 6 the items are
            // 1 to 6.
            for (int i = 1; i <= mMaxlineAbsorbanceSettings.MaximumWavelengths; i++)
            {
                comboWaveLength.Items.Add(i);
            }

            // With only one possible count there is nothing to choose, so the combo is disabled.
            comboWaveLength.IsEnabled = comboWaveLength.Items.Count > 1;
            // Selects the stored count: a list of three wavelengths selects index 2, whose item is
            // 3.
            comboWaveLength.SelectedIndex = mMaxlineAbsorbanceSettings.WavelengthList.Count - 1;

            for (int index = 0; index < mMaxlineAbsorbanceSettings.WavelengthList.Count; index++)
            {
                InitializeWavelengthControls(index, mMaxlineAbsorbanceSettings.WavelengthList[index]);
            }

            textBoxLM1ValidationRule.ValidFiltersWavelengths = this.mMaxlineAbsorbanceSettings.SupportedWavelengthRanges.InstalledFilterWavelengths;
        }

        /// <summary>
        /// Copies one stored wavelength into the matching binding property, index 0 to UserValue1
        /// through index 5 to UserValue6; a NaN wavelength leaves that property unchanged, and
        /// indexes above 5 are ignored.
        /// </summary>
        private void InitializeWavelengthControls(int index, WavelengthObject wavelengthObj)
        {
            switch (index)
            {
                case 0:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue1 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;

                case 1:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue2 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;

                case 2:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue3 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;

                case 3:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue4 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;

                case 4:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue5 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;

                case 5:
                    if (!double.IsNaN(wavelengthObj.Wavelength))
                    {
                        mInputSource.UserValue6 = AbsorbanceWavelengthSettings.WavelengthToString(
                            wavelengthObj,
                            false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Gives a box that is shown while still empty the same starting text SetVisiblility uses,
        /// taking the first box's minimum for every box.
        /// </summary>
        private void textBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox.IsVisible && textBox.Text.Length == 0)
            {
                textBox.Text = mAssignDefaults ? textBoxLM1ValidationRule.MinimumValue : mDefaultBlank;
            }
        }

        private void SetMinMaxValues()
        {
            SetMinMaxValuesForTextBoxValidator(textBoxLM1ValidationRule);
            SetMinMaxValuesForTextBoxValidator(textBoxLM2ValidationRule);
            SetMinMaxValuesForTextBoxValidator(textBoxLM3ValidationRule);
            SetMinMaxValuesForTextBoxValidator(textBoxLM4ValidationRule);
            SetMinMaxValuesForTextBoxValidator(textBoxLM5ValidationRule);
            SetMinMaxValuesForTextBoxValidator(textBoxLM6ValidationRule);
            // All six rules receive the same maximum, so the first rule's length applies to every
            // box.
            mMaxEntryLength = textBoxLM1ValidationRule.MaximumValue.Length;
        }

        /// <summary>
        /// Each rule checks that a value lies between the settings' minimum and maximum wavelength,
        /// or matches one of the installed filter wavelengths.
        /// </summary>
        private void SetMinMaxValuesForTextBoxValidator(IntegerRangeValidationWithFiltersWavelengthsRule validationRule)
        {
            validationRule.MinimumValue = this.mMaxlineAbsorbanceSettings.MinWavelength.ToString(CultureInfo.CurrentCulture);
            validationRule.MaximumValue = this.mMaxlineAbsorbanceSettings.MaxWavelength.ToString(CultureInfo.CurrentCulture);
            validationRule.ValidFiltersWavelengths = this.mMaxlineAbsorbanceSettings.SupportedWavelengthRanges.InstalledFilterWavelengths;
            validationRule.ApplyMinMaxRange = true;
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks characters the numeric validator rejects; the last argument depends on
            // whether any filter wavelengths are installed.
            if (!NumericValidator.AreAllValidNumericChars(e.Text, true, false, false, textBoxLM1ValidationRule.ValidFiltersWavelengths.Count > 0))
            {
                e.Handled = true;
            }

            if (sender.GetType() == typeof(TextBox))
            {
                TextBox tb = (TextBox)sender;
                // The check uses the length before the new character is added, so with a limit of
                // 4 a box holding "1234" still takes a fifth character and only the next one is
                // blocked; with a selection, typing replaces text and is always allowed through.
                if ((tb.Text.Length > mMaxEntryLength) && (tb.SelectionLength == 0))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Processes the input wavelength value
        /// </summary>
        /// <param name="textBox">selected textbox</param>
        /// <returns>true if input is valid.</returns>
        private bool ProcessInputWavelength(TextBox textBox)
        {
            // Returns whatever SetInputWavelength reports for this text at the index from the
            // box's Tag.
            return mMaxlineAbsorbanceSettings.SetInputWavelength(textBox.Text, int.Parse(textBox.Tag.ToString(), CultureInfo.CurrentCulture));
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text boxes are of type WavelengthControl; it is passed where a TextBox is
            // expected, so it derives from TextBox.
            var textbox = sender as WavelengthControl;
            // The summary is refreshed only when the settings accepted the new text, but error
            // state is re-checked on every change.
            if (this.ProcessInputWavelength(textbox) && (this.mViewModel != null))
            {
                this.mViewModel.RefreshSettingsSummary();
            }

            if (this.mViewModel != null)
            {
                this.CheckForError();
            }
        }

        private void CheckForError()
        {
            // Names the wavelength settings as the navigation target, so an error can be traced
            // back to this pane.
            this.mViewModel.ErrorNavigationObjectName = SoftMaxPro.ReadersCommon.Properties.Resources.WavelengthSettings;
            this.mViewModel.IsError = IsError();
        }

        private bool IsError()
        {
            // A list longer than the instrument allows is an error regardless of box contents.
            if (mMaxlineAbsorbanceSettings.WavelengthList.Count > mMaxlineAbsorbanceSettings.MaximumWavelengths)
            {
                return true;
            }

            // Each box is checked only when NumberOfSpectralSamples covers it; with 2 samples only
            // the first two boxes can report an error.
            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 0) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM1.Text))
            {
                return true;
            }

            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 1) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM2.Text))
            {
                return true;
            }

            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 2) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM3.Text))
            {
                return true;
            }

            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 3) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM4.Text))
            {
                return true;
            }

            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 4) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM5.Text))
            {
                return true;
            }

            if ((mMaxlineAbsorbanceSettings.NumberOfSpectralSamples > 5) && !mMaxlineAbsorbanceSettings.IsWavelengthInputValid(textBoxLM6.Text))
            {
                return true;
            }

            return false;
        }

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // No message is produced; callers get only the true or false result.
            errorString = string.Empty;
            return this.IsError();
        }

        private ParameterSuite GetHelpInformation()
        {
            // Looks up the help for the Wavelength settings tab through the tab-to-resource-key
            // map, using the current settings.
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength],
                this.mViewModel.Settings);
        }

        public void Dispose()
        {
        }
    }
}
