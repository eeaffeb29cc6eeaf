/*
 * Exposes the FilterMax absorbance wavelength settings to a WPF settings pane, reading and writing
 * the filter, reference filter, filter slide and single-or-minus-reference mode on the wavelength
 * settings object taken from the parent pane view model. Each setter stores the value, asks the
 * pane to refresh its settings summary and raises change notifications. The mode also sets the
 * detect method's measure type, and the filter is also written into the detect method's first
 * parameter. The filter and slide lists are built from that first parameter and cached in fields,
 * and clearing the filter cache forces a rebuild. Error state is forwarded to the pane.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;

using SoftMaxPro.ParadigmPlugIn.Utilities;

using SoftMaxPro.FilterMaxPlugIn.Settings;

using Apex.Extensibility.Interfaces;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.Readers;
using SoftMaxPro.ReadersCommon;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Readers.SettingsModel;


namespace SoftMaxPro.FilterMaxPlugIn.SettingsViewController
{
    public class FilterMaxAbsorbanceWavelengthSettingsViewModel : NotifyPropertyChanged
    {
        private FilterMaxSettingsPaneViewModel mViewModel;
        private FilterMaxAbsorbanceWavelengthSettings mWLSettings;
        private bool mIsError = false;

        private readonly Collection<string> mWavelengthSelections = new Collection<string>
            (new [] { Resources.SingleWavelengthLabel, Resources.SingleWavelengthMinusRefLabel });
        private readonly Collection<string> mWavelengthSelectionsWellScan = new Collection<string>
            (new[] { Resources.SingleWavelengthLabel });
        private ObservableCollection<double> mFilters = new ObservableCollection<double>();
        private ObservableCollection<int> mSlides = new ObservableCollection<int>();

        public FilterMaxAbsorbanceWavelengthSettingsViewModel(FilterMaxSettingsPaneViewModel model)
        {
            mViewModel = model;
            mWLSettings = mViewModel.Settings.WavelengthSettings as FilterMaxAbsorbanceWavelengthSettings;
            // Runs at construction so the detect method's measure type matches the stored mode
            // before any property is edited.
            UpdateMethodParameters();
        }

        private void UpdateMethodParameters()
        {
            // With no detect method the measure type is left unchanged; for example,
            // minus-reference true gives Bichromatic and false gives Monochromatic.
            var detect = ((FilterMaxSettings)mViewModel.Settings).DetectMethod;
            if (detect == null) return;
            detect.MeasType = mWLSettings.IsWavelengthMinusRef
                ? MeasureTypes.Bichromatic
                : MeasureTypes.Monochromatic;
        }

        /// <summary>
        /// When bichromatic is not supported, only the single-wavelength label is offered.
        /// </summary>
        public IEnumerable<string> WavelengthSelections { get {return mWLSettings.SupportsBichromatic ? mWavelengthSelections : mWavelengthSelectionsWellScan;} }

        public double Filter
        {
            get { return mWLSettings.Wavelength; }
            // The value is stored, the summary refreshed and the change notified, then the detect
            // method's first parameter receives a value built from this filter and the current
            // SelectedSlide.
            set
            {
                mWLSettings.Wavelength = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("Filter");
                ((FilterMaxSettings) mViewModel.Settings).DetectMethod.Parameters[0].Value = FilterUtil.CreateFilterParam(value, SelectedSlide);
            }
        }

        public double RefFilter
        {
            get { return mWLSettings.RefWavelength; }
            set
            {
                mWLSettings.RefWavelength = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("RefFilter");
            }
        }

        public int SelectedSlide
        {
            get { return mWLSettings.FilterSlide; }
            set
            {
                // The slide is stored first, so the Filter setter below builds its parameter with
                // the new slide.
                mWLSettings.FilterSlide = value;
                // Emptying the cache makes the Filters read below rebuild the list for the new
                // slide. ElementAt(0) then expects that list to hold at least one filter, and it
                // picks that first filter for both the filter and the reference.
                mFilters.Clear();
                Filter = Filters.ElementAt(0);
                RefFilter = Filters.ElementAt(0);
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedSlide");
                mViewModel.SetPathCheckOption();
            }
        }

        public IEnumerable<double> Filters
        {
            get
            {
                // The list is rebuilt only while the cache is empty. An empty result is not
                // notified and stays empty, so the next read tries again.
                if (mFilters.Count == 0)
                {
                    mFilters = FilterUtil.GetAllFiltersOnSlide(((FilterMaxSettings)mViewModel.Settings).DetectMethod.Parameters[0], SelectedSlide);
                    if (mFilters.Count > 0)
                        OnPropertyChanged("Filters");
                }
            
                return mFilters;
            }
        }

        public IEnumerable<int> Slides
        {
            get { 
                // Like Filters, the slide list is read from the detect method's first parameter
                // while the cache is empty, and is not rebuilt after that.
                if(mSlides.Count == 0)
                {
                    mSlides = FilterUtil.GetAllSlides(((FilterMaxSettings)mViewModel.Settings).DetectMethod.Parameters[0]);
                }
                return mSlides;
            }
        }

        public bool IsError
        {
            get { return mIsError; }
            set
            {
                // Both true and false name the wavelength settings as the pane's error location
                // before the flag is pushed to the pane.
                mIsError = value;
                mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString( "WavelengthSettings");
                mViewModel.IsError = mIsError;
            }
        }
        public bool IsSettingValuesInError(out string errorString)
        {
            // The error text is always empty; only the current IsError flag is reported.
            errorString = "";
            return IsError;
        }
        /// <summary>
        /// Returns a new array of the values 1 through 4 on each read.
        /// </summary>
        public int[] WavelengthPairsSupported { get { return new[] {1, 2, 3, 4}; }}

        public string SelectedWavelengthSelection
        {
            get { return mWLSettings.IsWavelengthMinusRef ? Resources.SingleWavelengthMinusRefLabel : Resources.SingleWavelengthLabel; }
            set
            {
                // Null or any label other than the minus-reference one selects single wavelength.
                mWLSettings.IsWavelengthMinusRef = value != null && value.Equals(Resources.SingleWavelengthMinusRefLabel);
                mViewModel.RefreshSettingsSummary();
                UpdateMethodParameters();
                OnPropertyChanged("SelectedWavelengthSelection");
                OnPropertyChanged("IsWavelengthMinusRefVisible");
                mViewModel.SetPathCheckOption();
                CheckTimingIsInError();
            }
        }
        public bool IsWavelengthMinusRefVisible {get {return mWLSettings.IsWavelengthMinusRef;}}

        private void CheckTimingIsInError()
        {
            // Finds the pane's public CheckTimingIsInError by name through reflection and calls it
            // with no arguments; if no such method exists, GetMethod returns null and the Invoke
            // call throws.
            mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
        }

        public bool IsReaderConnected
        {
            get { return mViewModel.IsReaderReal; }
        }

        public string InsertedSlideID
        { get { return mViewModel.InsertedExSlide; }
        }
    }
}
