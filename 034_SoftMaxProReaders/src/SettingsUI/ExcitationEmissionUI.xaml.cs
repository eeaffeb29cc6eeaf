using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using Properties = SoftMaxPro.ReadersCommon.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using FluorescenceWavelength = SoftMaxPro.Readers.SettingsModel.FluorescenceWavelength;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// A user control object is created so as to get a Excitation Emission pair for all the models.
    /// It contains all the validations and the autocutoff is included in this
    /// </summary>
    public partial class ExcitationEmissionUI : UserControl, ISettingsUserControl, IDisposable
    {
        // The cut capability information to get a emission watch for the instrument
        private FluorescenceWavelength mFluorescenceWavelength;

        // A incrementer to increase a wavelength number to scan model
        private const int zeroIndexIncrementer = 1;
        
        // this is used to update the excitation - emission changes
        private ParameterSuite mExcitationEmissionParameterSuite;

        // A object to intialize the maxline properties
        private MaxlineSettingsPaneViewModel mMaxlineSettingsPaneViewModel;

        // Tracks whether the cutoff filter follows the emission value automatically
        private bool mIsAutoCutoff = true;

        // Intialization of the varaible
        public ExcitationEmissionUI(FluorescenceWavelength fluorescenceWavelength,
            int wavelengthNumber,
            int excitationMinRange,
            int excitationMaxRange,
            int emissionMinRange,
            int emissionMaxRange,
            ParameterSuite parameters,
            MaxlineSettingsPaneViewModel maxlineSettingsPaneViewModel)
        {
            // The view model is stored before InitializeComponent because the filter list below
            // and any cutoff update read its cutoff filter type.
            mMaxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            InitializeComponent();
            mFluorescenceWavelength = fluorescenceWavelength;
            // The model is the data context for the control as a whole, but the two wavelength
            // boxes are later pointed at this control so that their Excitation and Emission
            // bindings reach the dependency properties here.
            DataContext = mFluorescenceWavelength;

            // Assigning wavelength name to excitation text box
            mTxtBoxExcitation.Label = Properties.Resources.WavelengthDisplayTitle + (wavelengthNumber + zeroIndexIncrementer);

            // The filter names come from the cutoff filter type of the current wavelength
            // settings, so the combo box lists only the filters that this type offers.
            SettingsViewController.EmissionCutoff emissionCutoff =
                new SettingsViewController.EmissionCutoff(mMaxlineSettingsPaneViewModel.Settings.WavelengthSettings.CutoffFilterType);

            mFilterComboBox.ItemsSource = emissionCutoff.GetFilterNames();

            // The validator ranges are set before Excitation and Emission are assigned, so the
            // first values are checked against the instrument's limits and not against the
            // validators' defaults.
            mExcitationValidator.MinExcitationRange = excitationMinRange;
            mExcitationValidator.MaxExcitationRange = excitationMaxRange;
            mEmissionValidator.MinEmissionRange = emissionMinRange;
            mEmissionValidator.MaxEmissionRange = emissionMaxRange;

            // The model stores these as non-integer values and they are truncated to int here, so
            // a stored 485.7 is shown as 485.
            Excitation = (int)mFluorescenceWavelength.ExcitationWavelength;
            Emission = (int)mFluorescenceWavelength.EmissionWavelength;

            // This runs after the initial values are set, so the boxes bind to values that are
            // already in place. Setting Excitation and Emission above also runs their change
            // callbacks, which write the values back to the model.
            mTxtBoxExcitation.DataContext = this;
            mTxtBoxEmission.DataContext = this;

            // The parameter suite is assigned last, so a filter SelectionChanged raised during
            // construction sees it as null and skips the parameter update.
            mExcitationEmissionParameterSuite = parameters;
        }

        #region DependencyProperties

       /// <summary>
        /// A dependency property used to retrieve the emission value obtained from xaml and compare the value
        /// </summary>
        public static readonly DependencyProperty EmissionProperty =
            DependencyProperty.Register("Emission", typeof(int), typeof(ExcitationEmissionUI), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnEmissionChanged)));

        public int Emission
        {
            get { return (int)GetValue(EmissionProperty); }
            set { SetValue(EmissionProperty, value); }
        }

        private static void OnEmissionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs depencyPropEventArgs)
        {
            ExcitationEmissionUI emissionUI = (ExcitationEmissionUI)dependencyObject;
            emissionUI.OnEmissionChanged(depencyPropEventArgs);
        }

        /// <summary>
        /// A method that is bound to the dependency property
        /// </summary>
        protected virtual void OnEmissionChanged(DependencyPropertyChangedEventArgs propertyChangedArgs)
        {
            // If a user checks the autocutoff then the cutoff filter is generated by the function is called 
            if (mIsAutoCutoff)
            {
                // The new value is passed in directly because the Emission getter and NewValue
                // both hold the same integer at this point.
                UpdateCutoffFilter(Convert.ToInt32(propertyChangedArgs.NewValue, CultureInfo.InvariantCulture));
            }

            // The model is updated on every change, including the first assignment from the
            // constructor, whether auto cutoff is on or off.
            mFluorescenceWavelength.EmissionWavelength = Emission;

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// A dependency property is used to store the excitation value from xaml and gives it back to the model
        /// </summary>
        public static readonly DependencyProperty ExcitationProperty =
            DependencyProperty.Register("Excitation", typeof(int), typeof(ExcitationEmissionUI), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnExcitationChanged)));

        public int Excitation
        {
            get { return (int)GetValue(ExcitationProperty); }
            set { SetValue(ExcitationProperty, value); }
        }

        private static void OnExcitationChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs depencyPropEventArgs)
        {
            ExcitationEmissionUI emissionUI = (ExcitationEmissionUI)dependencyObject;
            emissionUI.OnExcitationChanged(depencyPropEventArgs);

        }
        /// <summary>
        /// this method is bound to the depedency property and gives them back to model for excitation wavelength change and also used to notify UI for a path change  
        /// </summary>
        protected virtual void OnExcitationChanged(DependencyPropertyChangedEventArgs propertyChangedArgs)
        {          
            
            // Excitation does not affect the cutoff filter, so only the model is updated here.
            mFluorescenceWavelength.ExcitationWavelength = Excitation;
            
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// This dependency property is used to check if an error occurred in Excitation and emission
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
          DependencyProperty.Register("IsError", typeof(bool), typeof(ExcitationEmissionUI), new FrameworkPropertyMetadata(true));

        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }


        /// <summary>
        /// Event is used to notify that the value has been changed
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region InterfaceImplimentation

        /// <summary>
        /// This method implements the ISettingsUserControl interface to report whether the editing
        /// of the control is in a valid state.
        /// </summary>
        /// <param name="errorString"> string is used to get a error string for UI</param>
        /// <returns>true means user control is in error state and false means user control no error occurs</returns> 
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            // to check if there is no error in the wavelength boxes
            if (Validation.GetHasError(mTxtBoxExcitation) || Validation.GetHasError(mTxtBoxEmission) || mFilterComboBox.SelectedItem == null)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// This method is used to get the filter changes for specific models. This method is used in TDSS. It updates the parametr suite
        /// with the new values 
        /// </summary>
        private void mFilter_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (mExcitationEmissionParameterSuite != null)
            {
                // The parameter is keyed by the excitation box label. The value is the text of
                // both boxes plus the selected filter, for example "485, 520, 515".
                ParameterSuite.UpdateParameterValue(mExcitationEmissionParameterSuite, mWavelengthName, GetExEmFilterValues());
                mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
            // Marking the event handled stops SelectionChanged from bubbling to parent selectors.
            e.Handled = true;

            // Report that the value has been changed
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// This method is used to get the excitation, emission and filter values from the xaml. This is used in TDSS.
        /// Only this model uses this method to track whether the changes are made or not at maxline settings pane view
        /// </summary>
        /// <returns>emission, excitation and filter values</returns>
        public string GetExEmFilterValues()
        {
            // The raw box text is used, so the string can hold text that failed validation and
            // never reached the properties.
            return String.Format(CultureInfo.CurrentCulture, "{0}, {1}, {2}", mTxtBoxExcitation.Text, mTxtBoxEmission.Text, mFilterComboBox.SelectedItem);
        }


        /// <summary>
        /// This method is used to make the cutoff filter to be updated based on the autoupdate
        /// Autocutoff is unchecked means the filter combo box is enabled to manually tune the cutoff filter value and vice versa
        /// </summary>
        /// <param name="isChecked">true and false are the boolean input values</param>
        public void CutOffFilterChanged(bool isChecked)
        {
            mIsAutoCutoff = isChecked;
            // The combo box can be edited only while auto cutoff is off.
            mFilterComboBox.IsEnabled = !isChecked;

            if (isChecked)
            {
                UpdateCutoffFilter((int)mFluorescenceWavelength.EmissionWavelength);
            }
            else
            {
                // With auto cutoff off, the model's CutoffFilter is set to -1, and the selection
                // is moved to whatever filter GetFilterName returns for 200 as a starting point
                // for manual choice.
                mFluorescenceWavelength.CutoffFilter = -1;
                UpdateCutoffFilter(200);
            }
        }

        /// <summary>
        /// Updates the value of selected cutoff filter corresponding to the emission value
        /// </summary>
        /// <param name="emission">emission is the value emitted from the lamp</param>
        private void UpdateCutoffFilter(int emission)
        {
            SettingsViewController.EmissionCutoff emissionCutoff = 
                new SettingsViewController.EmissionCutoff(mMaxlineSettingsPaneViewModel.Settings.WavelengthSettings.CutoffFilterType);

            string filterRad = emissionCutoff.GetFilterName(emission);
            // The selection is made by value. If the returned name is not in the list, the
            // selection is cleared, and IsUserControlInErrorState then reports an error.
            mFilterComboBox.SelectedValue = filterRad;

            // The summary is refreshed here as well as in the SelectionChanged handler, because
            // that event does not fire when the selection stays the same.
            mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// This property is used to store a name for the wavelength
        /// </summary>
        public string mWavelengthName
        { 
            get   
            { 
                // The label holds the wavelength name, for example the display title followed by 1
                // for wavelength index 0. It also serves as the parameter suite key.
                return mTxtBoxExcitation.Label;  
            } 
            set   
            { 
                mTxtBoxExcitation.Label = value;
            }
        }

        /// <summary>
        /// This method handles the text changed event and then checks whether an error occurs for the input
        /// </summary>
         private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

         /// <summary>
         /// This method is used to check the binding errors
         /// Validation.GetHasError : Gets a value that indicates whether at least one error exists in the validation rules for a specified object.
         /// This function checks if the Excitation and Emission Wavelengths Has Error, then IsError will be set to true
         /// otherwise false is set to IsError
         /// </summary>
         private void CheckForError()
         {
             // Only the two wavelength boxes are checked here. An empty filter selection does not
             // set IsError.
             if (Validation.GetHasError(mTxtBoxExcitation) || Validation.GetHasError(mTxtBoxEmission))
             {
                 IsError = true;
             }
             else
             {
                 IsError = false;
             }
         }

        #region Dispose

        // Flag: Has Dispose already been called?
        private bool disposed = false;
        

        /// <summary>
        /// Releases the resources held by the control.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code and managed resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    UnsubscribeEvents();
                }
            }
            // Dispose can be called more than once. Only the first call reaches UnsubscribeEvents.
            disposed = true;
        }
        #region EventUnsubscribing

       /// <summary>
        /// This method is used to unsubscribe the events 
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }
        #endregion
 
        #endregion // Disposeable implementation
    }
}
