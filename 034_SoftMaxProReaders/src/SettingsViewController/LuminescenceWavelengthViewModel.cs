using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// View model for LuminescenceWavelengthViewModel.
    /// </summary>
    public class LuminescenceWavelengthViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Local reference to Global LuminescenceWavelengthObject objects
        /// </summary>
        private LuminescenceWavelength mLuminescenceWavelengthRef;

        /// <summary>
        /// Gets or sets the wavelength name string.
        /// </summary>
        public string WavelengthName 
        {
            // Label text such as "Lm1", set once by the parent view model.
            get;
            set;
        }

        /// <summary>
        /// Min Wavelength helper property 
        /// </summary>
        private int mMinWavelengthRange;

        /// <summary>
        /// Max Wavelength helper property 
        /// </summary>
        private int mMaxWavelengthRange;

        /// <summary>
        /// Maxline Settings view model
        /// </summary>
        private MaxlineSettingsPaneViewModel mMaxlineSettingsPaneViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LuminescenceWavelengthViewModel"/> class.
        /// </summary>
        /// <param name="luminescenceWavelength">Luminascence wavelength references.</param>
        /// <param name="wavelengthName">Name of the wavelength.</param>
        /// <param name="settingsModel">Maxline Settings viewmodel instance</param>
        public LuminescenceWavelengthViewModel(LuminescenceWavelength luminescenceWavelength, string wavelengthName,MaxlineSettingsPaneViewModel settingsModel)
        {
            mLuminescenceWavelengthRef = luminescenceWavelength;
            WavelengthName = wavelengthName;
            this.mMaxlineSettingsPaneViewModel = settingsModel;

            //Get supported wavelenght ranges
            WavelengthSettings wavelengthSettings = this.mMaxlineSettingsPaneViewModel.Settings.WavelengthSettings;
            // Throws NullReferenceException if SupportedWavelengthRanges is null. The ranges are
            // read once here and are not refreshed later.
            MinWavelengthRange = wavelengthSettings.SupportedWavelengthRanges.LuminescenceMinimum;
            MaxWavelengthRange = wavelengthSettings.SupportedWavelengthRanges.LuminescenceMaximum;
        }

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether LuminescenceWavelengthAll flag.
        /// </summary>
        public bool IsAll
        {
            get
            {
                return mLuminescenceWavelengthRef.IsAll;
            }

            set
            {
                // The model flag is set before the wavelength changes, so the summary refreshed by
                // the Wavelength setter already shows the new mode.
                mLuminescenceWavelengthRef.IsAll = value;
                if (value)
                {
                    //In "All" mode wavelength is automatically set to 0
                    this.Wavelength = 0;
                }
                else
                {
                    //Resetting to default value
                    this.Wavelength = DefaultWavelength;
                }

                // This is a second summary refresh; the Wavelength assignment above has already
                // refreshed once. There is no change notice for IsAll itself.
                this.mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// Gets or sets an wavelength value.
        /// </summary>
        public double Wavelength
        {
            get
            {
                return mLuminescenceWavelengthRef.Wavelength;
            }

            set
            {
                // No range check; the value is checked only by whatever validator the view
                // attaches.
                mLuminescenceWavelengthRef.Wavelength = value;
                this.mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                OnPropertyChanged("Wavelength");
            }
        }

        /// <summary>
        /// Gets or sets a minimum wavelength value.
        /// </summary>
        public int MinWavelengthRange
        {
            get
            {
                return mMinWavelengthRange;
            }

            set
            {
                mMinWavelengthRange = value;
            }
        }

        /// <summary>
        /// Gets or sets a maximum wavelength value.
        /// </summary>
        public int MaxWavelengthRange
        {
            get
            {
                return mMaxWavelengthRange;
            }

            set
            {
                mMaxWavelengthRange = value;
            }
        }

        /// <summary>
        /// Gets default Wavelength
        /// </summary>
        public int DefaultWavelength
        {
            get
            {
                return MaxlineLuminescenceWavelengthSettings.LuminescenceDefaultWavelength;
            }
        }

        #endregion
    }
}
