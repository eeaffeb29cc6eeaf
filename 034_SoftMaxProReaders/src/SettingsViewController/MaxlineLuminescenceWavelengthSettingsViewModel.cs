using System.Collections.ObjectModel;
using System.Windows;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// View model for MaxlineLuminescenceWavelengthSettingsViewModelViewModel.
    /// </summary>
    public class MaxlineLuminescenceWavelengthSettingsViewModel : DependencyObject
    {
        /// <summary>
        /// Local reference to Global <see cref="MaxlineLuminescenceWavelengthSettings"/> object
        /// </summary>
        private MaxlineLuminescenceWavelengthSettings mMaxlineLuminescenceWavelengthSettings;

        /// <summary>
        /// Maxline Settings view model
        /// </summary>
        private MaxlineSettingsPaneViewModel mSettingsModel;

        /// <summary>
        /// Help Information suite
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Max Wavelength constant.
        /// </summary>
        private int constMaxWavelengths = 4;

        /// <summary>
        /// List of LuminescenceWavelengthViewModel available in the Luminescence
        /// </summary>
        private ObservableCollection<LuminescenceWavelengthViewModel> mLuminescenceWavelengthsEx = new ObservableCollection<LuminescenceWavelengthViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxlineLuminescenceWavelengthSettingsViewModel"/> class.
        /// </summary>
        /// <param name="settingsModel">Maxline Settings viewmodel instance</param>
        public MaxlineLuminescenceWavelengthSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mSettingsModel = settingsModel;
            // A non-Maxline WavelengthSettings makes the cast return null, and the constructor
            // then throws NullReferenceException at the Count check below.
            mMaxlineLuminescenceWavelengthSettings = settingsModel.Settings.WavelengthSettings as MaxlineLuminescenceWavelengthSettings;

            // Update mLuminescenceWavelengths per global value
            TranslateLuminescenceWavelengthsToObservableCollection();

            // Initial selected wavelength value
            if (mMaxlineLuminescenceWavelengthSettings.LuminescenceWavelengths.Count <= 0)
            {
                // With an empty list, choosing 1 fires the change handler, which creates one
                // wavelength, because 1 differs from the count of 0 and the property default of 0.
                SelectedWavelength = 1;
            }
            else
            {
                SelectedWavelength = mMaxlineLuminescenceWavelengthSettings.LuminescenceWavelengths.Count;
            }

            // Get help information
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Gets a listy of available Wavelenghts
        /// </summary>
        public Collection<int> Wavelengths
        {
            get
            {
                // Every read builds a new 1..4 list, so the selectable wavelength counts are
                // always 1 through constMaxWavelengths.
                return GenerateWavelengths();
            }
        }

        /// <summary>
        /// Translates a list of global <see cref="LuminescenceWavelength"/> elements to <see cref="LuminescenceWavelengthViewModel"/>
        /// </summary>
        private void TranslateLuminescenceWavelengthsToObservableCollection()
        {
            //clear the items in the viewmodel collection
            mLuminescenceWavelengthsEx.Clear();

            //Update the collection as same as the global Wavelength list
            for (int i = 0; i < mMaxlineLuminescenceWavelengthSettings.LuminescenceWavelengths.Count; i++)
            {
                // Names are numbered from 1: index 0 becomes "Lm1". All rows are rebuilt, so
                // earlier row view models are discarded.
                mLuminescenceWavelengthsEx.Add(new LuminescenceWavelengthViewModel(mMaxlineLuminescenceWavelengthSettings.LuminescenceWavelengths[i], "Lm" + (i + 1), this.mSettingsModel));
            }
        }

        /// <summary>
        /// Gets a collection of <see cref="LuminescenceWavelengthViewModel"/> objects.
        /// </summary>
        public ObservableCollection<LuminescenceWavelengthViewModel> LuminescenceWavelengths
        {
            get
            {
                return mLuminescenceWavelengthsEx;
            }
        }

        /// <summary>
        /// Generate wavelength list
        /// </summary>
        /// <returns>List of integer</returns>
        private Collection<int> GenerateWavelengths()
        {
            Collection<int> wavelengths = new Collection<int>();

            for (int i = 1; i <= constMaxWavelengths; ++i)
            {
                wavelengths.Add(i);
            }

            return wavelengths;
        }

        /// <summary>
        /// Gets or sets the currently selected wavelength.
        /// </summary>
        public int SelectedWavelength
        {
            get
            {
                // The cast is safe because the property is registered as int with default 0.
                return (int)this.GetValue(SelectedWavelengthProperty);
            }

            set
            {
                this.SetValue(SelectedWavelengthProperty, value);
            }
        }

        /// <summary>
        /// Event handler for SelectedWavelengthProperty.
        /// </summary>
        /// <param name="d">DependencyObject parameter.</param>
        /// <param name="eventSelectedWavelength">DependencyPropertyChangedEventArgs parameter.</param>
        private static void OnSelectedWavelengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventSelectedWavelength)
        {
            ((MaxlineLuminescenceWavelengthSettingsViewModel)d).OnSelectedWavelengthChanged(eventSelectedWavelength);
        }

        /// <summary>
        /// Handles wavelength changed event.
        /// </summary>
        /// <param name="e">The property change details holding the new number of wavelengths.</param>
        protected virtual void OnSelectedWavelengthChanged(DependencyPropertyChangedEventArgs e)
        {
            // The guard stops a rebuild when the model already has this many wavelengths, as in
            // the constructor's first assignment.
            if (this.mMaxlineLuminescenceWavelengthSettings.LuminescenceWavelengths.Count == (int)e.NewValue)
            {
                return;
            }

            // The model resizes first, and the row view models are rebuilt from it afterwards, so
            // they always wrap the model's current list items.
            this.mMaxlineLuminescenceWavelengthSettings.SetNumberOfWavelengths((int)e.NewValue);

            // Update mLuminescenceWavelengths per global value
            TranslateLuminescenceWavelengthsToObservableCollection();

            //refresh xml summary
            mSettingsModel.RefreshSettingsSummary();
        }

        #region Help help

        /// <summary>
        /// Sets the wavelength help information suite
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // The help suite is pushed to the shared pane, so the tab created last sets the
                // help on display.
                mSettingsModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Get Real Time help information
        /// </summary>
        /// <returns>Parameter Suite help information for this tab</returns>
        private ParameterSuite GetHelpInformation()
        {
            return mSettingsModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mSettingsModel.Settings);
        }

        #endregion Help help

        #region Dependency Properties

        /// <summary>
        /// Defines the dependency property for selected wavelength.
        /// </summary>
        public static readonly DependencyProperty SelectedWavelengthProperty = DependencyProperty.Register(
            "SelectedWavelength",
            typeof(int),
            typeof(MaxlineLuminescenceWavelengthSettingsViewModel),
            new FrameworkPropertyMetadata(0, OnSelectedWavelengthChanged));
        #endregion
    }
}
