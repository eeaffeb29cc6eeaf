using System.Linq;
using Apex.Extensibility.Interfaces;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.FilterMaxPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.ObjectModel;
using SoftMaxPro.ReadersCommon.Properties;
using System.Collections.Generic;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsViewController
{
    /// <summary>
    /// Wavelength settings ViewModel.
    /// </summary>
    public class FilterMaxWavelengthSettingsViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Pane view model that owns the settings; every setter here reports back to it so the
        /// settings summary and error state stay in step.
        /// </summary>
        private FilterMaxSettingsPaneViewModel mViewModel;
        private FilterMaxWavelengthSettings mWLSettings;
        /// <summary>
        /// List for wavelength selection.
        /// </summary>
        private readonly Collection<string> mWavelengthSelections = new Collection<string> { Resources.SingleWavelengthLabel, Resources.SingleWavelengthMinusRefLabel };

        private bool mIsError;

        private ObservableCollection<double> mExFilters = new ObservableCollection<double>();
        private ObservableCollection<double> mEmFilters = new ObservableCollection<double>();
        private ObservableCollection<int> mExSlides = new ObservableCollection<int>();
        private ObservableCollection<int> mEmSlides = new ObservableCollection<int>();

        public FilterMaxWavelengthSettingsViewModel(FilterMaxSettingsPaneViewModel model)
        {
            mViewModel = model;
            // The cast uses "as", so any wavelength settings object that is not a
            // FilterMaxWavelengthSettings leaves this null and every getter below would then
            // throw.
            mWLSettings = mViewModel.Settings.WavelengthSettings as FilterMaxWavelengthSettings;
        }


       
        /// <summary>
        /// Wavelength selections.
        /// </summary>
        public IEnumerable<string> WavelengthSelections
        {
            get
            {
                return mWavelengthSelections;
            }
        }

        /// <summary>
        /// Currently selected Excitation filter.
        /// </summary>
        public double SelectedExFilter
        {
            get
            {
                return mWLSettings.Excitation;
            }
            set
            {
                // the excitation settings object is read-only, so need to pass through the wavelength settings object
                mWLSettings.Excitation = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedExFilter");
            }
        }

        /// <summary>
        /// Currently selected Em filter.
        /// </summary>
        public double SelectedEmFilter
        {
            get
            {
                return mWLSettings.Emission;
            }
            set
            {
                // the emission settings object is read-only, so need to pass through the wavelength settings object
                mWLSettings.Emission = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedEmFilter");
            }
        }

        /// <summary>
        /// Currently selected Em2 filter.
        /// </summary>
        public double SelectedEm2Filter
        {
            get
            {
                return mWLSettings.Emission2;
            }
            set
            {
                // the second emission settings object is read-only, so need to pass through the wavelength settings object
                mWLSettings.Emission2 = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedEm2Filter");
            }
        }

        /// <summary>
        /// Currently selected Excitation slide.
        /// </summary>
        public int SelectedExSlide
        {
            get
            {
                return mWLSettings.ExFilterSlide;
            }
            set
            {
                mWLSettings.ExFilterSlide = value;
                // Clearing the cached list forces ExFilters to reload from the new slide; without
                // it the old slide's filters would still be offered.
                mExFilters.Clear();
                // Picks the first filter on the new slide so the excitation value always belongs
                // to the selected slide. ElementAt(0) throws if the slide has no filters.
                SelectedExFilter = ExFilters.ElementAt(0);
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedExSlide");
            }
        }

        /// <summary>
        /// Currently selected Emission slide.
        /// </summary>
        public int SelectedEmSlide
        {
            get
            {
                return mWLSettings.EmFilterSlide;
            }
            set
            {
                mWLSettings.EmFilterSlide = value;
                // Same as the excitation slide: empty the cache so EmFilters reloads for the new
                // slide before a default is chosen.
                mEmFilters.Clear();
                // for the FilterMax, currently support one Em filters
                SelectedEmFilter = EmFilters.ElementAt(0);
                // as a result of SV-303 and SV-304 Combine Em and Em2 filter lists into singular list 
                if (IsEmission2Visible)
                    SelectedEm2Filter = EmFilters.ElementAt(0);
                // Runs after both filter setters, which already refreshed the summary, so the
                // summary also reflects the slide change itself.
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedEmSlide");
            }
        }

        /// <summary>
        /// List of available Excitation filters for the selected Excitation slide.
        /// </summary>
        public IEnumerable<double> ExFilters
        {
            get
            {
                // An empty collection means "not loaded yet". A slide that really has no filters
                // is queried again on every read.
                if (mExFilters.Count == 0)
                {
                    // Excitation filters always come from the first detect method parameter.
                    mExFilters = FilterUtil.GetAllFiltersOnSlide(DetectMethod.Parameters[0], SelectedExSlide);

                    // Raising the change only when something was loaded lets a binding re-read the
                    // newly assigned collection, which replaced the old instance rather than
                    // filling it.
                    if (mExFilters.Count > 0)
                        OnPropertyChanged("ExFilters");
                }

                return mExFilters;
            }
        }

        /// <summary>
        /// List of available Em filters for the selected Em slide.
        /// </summary>
        private IEnumerable<double> EmFilters
        {
            get
            {
                if (mEmFilters.Count == 0)
                {
                    // Without an excitation stage (luminescence or AlphaScreen) the emission side
                    // is described by the first parameter, otherwise by the second.
                    if (!IsExcitationVisible)
                        mEmFilters = FilterUtil.GetAllFiltersOnSlide(DetectMethod.Parameters[0], SelectedEmSlide);
                    else
                        mEmFilters = FilterUtil.GetAllFiltersOnSlide(DetectMethod.Parameters[1], SelectedEmSlide);

                    if (mEmFilters.Count > 0)
                        OnPropertyChanged("EmissionFilters");
                }

                return mEmFilters;
            }
        }

        /// <summary>
        /// List of available Em filters for the selected Em slide.
        /// </summary>
        public IEnumerable<string> EmissionFilters
        {
            get
            {
                return FilterUtil.ConvertFiltersToGUIList(EmFilters);
            }
        }

        /// <summary>
        /// List of available Excitation slides.
        /// </summary>
        public IEnumerable<int> ExSlides
        {
            get
            {
                // Slides are cached the same way as filters and loaded only once while the list is
                // non-empty.
                if (mExSlides.Count == 0)
                {
                    mExSlides = FilterUtil.GetAllSlides(DetectMethod.Parameters[0]);
                    OnPropertyChanged("ExSlides");
                }

                return mExSlides;
            }
        }

        /// <summary>
        /// List of available Emission slides.
        /// </summary>
        public IEnumerable<int> EmSlides
        {
            get
            {
                if (mEmSlides.Count == 0)
                {
                    if (!IsExcitationVisible)
                        mEmSlides = FilterUtil.GetAllSlides(DetectMethod.Parameters[0]);
                    else
                        mEmSlides = FilterUtil.GetAllSlides(DetectMethod.Parameters[1]);
                    // Raised even when the loaded list is empty, unlike the filter lists.
                    OnPropertyChanged("EmSlides");
                }
                return mEmSlides;
            }
        }


        /// <summary>
        /// The cast requires the pane's settings to be FilterMaxSettings, otherwise an
        /// InvalidCastException is thrown.
        /// </summary>
        private IDetectMethod DetectMethod
        {
            get
            {
                return ((FilterMaxSettings)mViewModel.Settings).DetectMethod;
            }
        }

        

        /// <summary>
        /// Track whether or not the currently displayed settings are in an error state.
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                // The navigation name is set before the error flag so the pane knows which
                // settings page the error belongs to when it reacts.
                mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("WavelengthSettings");
                mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// Determine if settings are in error.
        /// </summary>
        /// <param name="errorString">string of error if needed out parameter</param>
        /// <returns>true if error</returns>
        public bool IsSettingValuesInError(out string  errorString)
        {
            // No message is produced here; only the stored flag is reported.
            errorString = "";
            return IsError;
        }

        /// <summary>
        /// Indicate whether or not the Em2 combo box should be displayed.
        /// </summary>
        public bool IsEmission2Visible
        {
            get
            {
                // Em2 is shown only for two values per well and never in FP mode.
                return DetectMethod.ValuesPerWell == 2 &&
                    // Filter selection is disabled if using FP mode
                    !mWLSettings.IsFP;
            }
        }

        /// <summary>
        /// Indicate whether or not to display the excitation settings.
        /// </summary>
        public bool IsExcitationVisible
        {
            get
            {
                // Luminescence and AlphaScreen have no excitation, so both the excitation controls
                // and the choice of emission parameter depend on this.
                return (DetectMethod.MeasTech != MeasureTech.Luminescence) &&
                    (DetectMethod.MeasTech != MeasureTech.AlphaScreen);
            }
        }

        public string InsertedExSlideID { get { return mViewModel.InsertedExSlide; } }
        
        public bool IsReaderConnected { get { return mViewModel.IsReaderReal; } }

        public string InsertedEmSlideID { get { return mViewModel.InsertedEmSlide; } }

    }
}
