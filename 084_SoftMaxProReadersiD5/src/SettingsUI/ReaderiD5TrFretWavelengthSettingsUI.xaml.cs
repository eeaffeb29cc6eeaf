using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReadersiD5.Settings;
using SoftMaxPro.ReadersiD5.SettingsViewController;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersiD5.SettingsUI
{
   /// <summary>
   /// Interaction logic for ReadersiD5TrFretWavelengthSettingsUI.xaml
   /// </summary>
   public partial class ReadersiD5TrFretWavelengthSettingsUi : UserControl, ISettingsUserControl, IDisposable
   {
      /// <summary>
      /// View model
      /// </summary>
      private ReadersiD5WavelengthSettingsViewModel mTuneWlSettingsViewModel = null;

      private ParadigmSettingsPaneViewModel mViewModel = null;

      private ReadersiD5TrFretWavelengthSettings mSettings = null;

      private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite = null;

      public ReadersiD5TrFretWavelengthSettingsUi(ParadigmSettingsPaneViewModel settingsModel)
         : base()
      {
         InitializeComponent();

         mViewModel = settingsModel;
         // The panel is backed by the TR-FRET view model while mSettings is read separately from
         // the pane's settings.
         mTuneWlSettingsViewModel = new ReadersiD5TrFretWavelengthSettingsViewModel(settingsModel);

         // Checking if the wavelenghts are within the min/max after they have been changed for a specific paradigm
         mSettings = mViewModel.Settings.WavelengthSettings as ReadersiD5TrFretWavelengthSettings;

         // Validator limits must be set before DataContext is assigned, so the first binding
         // validation uses this paradigm's ranges.
         UpdateValidationLimits();

         DataContext = mTuneWlSettingsViewModel;

         HelpInformationParameterSuite = GetHelpInformation();

         // Evaluated once at construction so the pane's error flag is correct before any user
         // edit.
         IsAnyControlInError();
      }

      private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
      {
         set
         {
            mHelpInformationParameterSuite = value;
            mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
         }
      }

      /// <summary>
      /// Get the help information from the help system.
      /// </summary>
      /// <returns>help parameter suite holding this controls parameter</returns>
      private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
      {
         return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[Readers.ReaderSettingsTabType.FluorescencePolarization], mViewModel.Settings);
      }

      private void UpdateValidationLimits()
      {
         mExWLValidator.MaxExcitationRange = mTuneWlSettingsViewModel.MaxExcitation;
         mExWLValidator.MinExcitationRange = mTuneWlSettingsViewModel.MinExcitation;

         mEmWLValidator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission;
         mEmWLValidator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission;

         mEmWL2Validator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission;
         mEmWL2Validator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission;
      }

      private bool IsExcitationInError
      {
         get
         {
            // In filter mode an illegal filter or an empty combo counts as an error; otherwise,
            // and also when the filter is fine, the text box's binding validation result decides.
            if (mTuneWlSettingsViewModel.UseExcitationFilter == true)
               if (mTuneWlSettingsViewModel.IsExcitation1InError || ExFilterBox.SelectedItem == null)
                  return true;

            return Validation.GetHasError(txtExWL);
         }
      }

      private bool IsEmissionInError
      {
         get
         {
            if (mTuneWlSettingsViewModel.UseEmissionFilter == true)
               if (mTuneWlSettingsViewModel.IsEmission1InError || EmFilterBox1.SelectedItem == null)
                  return true;

            return Validation.GetHasError(txtEmWL);
         }
      }

      private bool IsEmission2InError
      {
         get
         {
            if (mTuneWlSettingsViewModel.UseEmissionFilter == true)
               if (mTuneWlSettingsViewModel.IsEmission2InError || EmFilterBox2.SelectedItem == null)
                  return true;

            // A hidden second emission box is ignored so a stale validation error does not block
            // the pane.
            if (txtEmWL2.IsVisible == false)
               return false;

            return Validation.GetHasError(txtEmWL2);
         }
      }

      bool ISettingsUserControl.IsUserControlInErrorState(out String errorString)
      {
         errorString = String.Empty;

         IsAnyControlInError();

         return mViewModel.IsError;
      }

      private bool IsAnyControlInError()
      {
         // Limits are refreshed on every check because the min/max can change with the chosen
         // source or filter.
         UpdateValidationLimits();

         // Equivalent to excitation, emission 1 or emission 2 being in error; the result is
         // written to both the pane and the view model.
         mViewModel.IsError = mTuneWlSettingsViewModel.IsError = !(!IsExcitationInError && !IsEmissionInError) || this.IsEmission2InError;

         return mViewModel.IsError;
      }

      /// <summary>
      /// State changed
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void TxtExWl_TextChanged(object sender, TextChangedEventArgs e)
      {
         // After a valid excitation edit, both emission bindings are pushed again so their
         // validators re-run against the new excitation.
         if (!IsAnyControlInError())
         {
            // Update the value by triggering the two wavelengths linked to it.
            txtEmWL.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            txtEmWL2.GetBindingExpression(TextBox.TextProperty).UpdateSource();
         }
      }

      private void TxtEmWl_TextChanged(object sender, TextChangedEventArgs e)
      {
         if (!IsAnyControlInError())
         {
         }
      }

      private void TxtEmWl2_TextChanged(object sender, TextChangedEventArgs e)
      {
         if (!IsAnyControlInError())
         {
         }
      }

      /// <summary>
      /// Sets the WL pair #1 to default values and removes any potential error set thereafter
      /// This function is typically invoked whenever the user has switch to a new methods, from a different cartridge e.g.
      /// </summary>
      private void Default1WlPairAndClearErrors()
      {
         // Set to default
         mTuneWlSettingsViewModel.SetWlPair1ToDefaultValues();

         // Remove the error now since the values are now legal
         Validation.ClearInvalid(txtEmWL.GetBindingExpression(TextBox.TextProperty));
      }

      /// <summary>
      /// Dispose all, if any..
      /// </summary>
      public void Dispose()
      {
      }

      private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Limits are recomputed in the view model before the text boxes are re-assigned, so
         // revalidation uses the new ranges.
         mTuneWlSettingsViewModel.UpdateMinMaxValues();
         UpdateValidationLimits();
         UpdateWavelengthTextBoxesText();
      }

      /// <summary>
      /// An dirty hack to make sure the binding register the selected text etc.
      /// </summary>
      private void UpdateWavelengthTextBoxesText()
      {
         //detect when a filter / mono has changed
         txtExWL.Text = txtExWL.Text;
         // Re-assigning the same text raises TextChanged, which re-runs the binding validation and
         // the error check for each box.
         txtEmWL.Text = txtEmWL.Text;
         txtEmWL2.Text = txtEmWL2.Text;

         IsAnyControlInError();
      }

      private void ExEmFilter_CheckChanged(object sender, RoutedEventArgs e)
      {
         //detect when a filter / mono has changed
         UpdateWavelengthTextBoxesText();
      }

      private void UserControl_Loaded(object sender, RoutedEventArgs e)
      {
         UpdateWavelengthTextBoxesText();
      }
   }
}
