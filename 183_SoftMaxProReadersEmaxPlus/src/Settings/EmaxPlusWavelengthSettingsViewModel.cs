/*
 * Binds up to six filter wavelength selectors to the absorbance settings held by a pane view
 * model. Filters offers the installed filters inside the allowed range. Filter1 to Filter6 read
 * and write wavelength slots by one-based number, and SelectedWavelengthSelection sets how many
 * slots are active. Each write goes to the settings object and then refreshes the pane's summary.
 * Changing the count also re-raises every dependent property and re-runs the pane's timing check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersEmaxPlusGui;

namespace SoftMaxPro.ReadersEmaxPlus.Settings
{
    public sealed class EmaxPlusWavelengthSettingsViewModel : NotifyPropertyChanged, IEmaxPlusAbsorbanceWavelengthSettingsViewModel
    {
        private readonly EmaxPlusPaneViewModel mViewModel;
        private readonly EmaxPlusAbsorbanceWavelengthSettings mWlSettings;
        private bool mIsError;
        public EmaxPlusWavelengthSettingsViewModel(EmaxPlusPaneViewModel model)
        {
            Filters = new ObservableCollection<int>();
            mViewModel = model;
            // The cast gives null when the pane's wavelength settings are of some other type.
            mWlSettings = mViewModel.Settings.WavelengthSettings as EmaxPlusAbsorbanceWavelengthSettings;
            SetFilterWavelengths();
            // Writes the current first wavelength back through SetFilter so the settings and the
            // pane summary start in step.
            SetFilter(1, Filter1);
        }

        public ObservableCollection<int> Filters { get; private set; }

        public int Filter1
        {
            get { return GetFilter(1); }
            set { SetFilter(1, value); }
        }

        public int Filter2
        {
            get { return GetFilter(2); }
            set { SetFilter(2, value); }
        }

        public int Filter3
        {
            get { return GetFilter(3); }
            set { SetFilter(3, value); }
        }

        public int Filter4
        {
            get { return GetFilter(4); }
            set { SetFilter(4, value); }
        }

        public int Filter5
        {
            get { return GetFilter(5); }
            set { SetFilter(5, value); }
        }

        public int Filter6
        {
            get { return GetFilter(6); }
            set { SetFilter(6, value); }
        }

        /// <summary>
        /// Returns a new collection on each call, listing the choices for the number of
        /// wavelengths.
        /// </summary>
        public static Collection<int> WavelengthsSupported
        {
            get { return new Collection<int> { 1, 2, 3, 4, 5, 6 }; }
        }

        public static bool IsLm1Visible
        {
            get { return true; }
        }

        /// <summary>
        /// For example, with three spectral samples Lm2 and Lm3 are visible and Lm4 to Lm6 are
        /// hidden.
        /// </summary>
        public bool IsLm2Visible
        {
            get { return mWlSettings.NumberOfSpectralSamples > 1; }
        }

        public bool IsLm3Visible
        {
            get { return mWlSettings.NumberOfSpectralSamples > 2; }
        }
        public bool IsLm4Visible
        {
            get { return mWlSettings.NumberOfSpectralSamples > 3; }
        }

        public bool IsLm5Visible
        {
            get { return mWlSettings.NumberOfSpectralSamples > 4; }
        }
        public bool IsLm6Visible
        {
            get { return mWlSettings.NumberOfSpectralSamples > 5; }
        }

        public bool IsError
        {
            get { return mIsError; }
            set
            {
                mIsError = value;
                // Also pushes the error flag to the pane, naming the wavelength page as the one in
                // error.
                mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("WavelengthSettings");
                mViewModel.IsError = mIsError;
            }
        }

        public int SelectedWavelengthSelection
        {
            get
            {
                return mWlSettings.NumberOfSpectralSamples;
            }
            set
            {
                // Resizing can replace rejected wavelengths, so every filter value and visibility
                // flag is announced again afterwards.
                mWlSettings.SetNumberOfWavelengths(value);
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged("SelectedWavelengthSelection");
                OnPropertyChanged("IsLm2Visible");
                OnPropertyChanged("IsLm3Visible");
                OnPropertyChanged("IsLm4Visible");
                OnPropertyChanged("IsLm5Visible");
                OnPropertyChanged("IsLm6Visible");
                OnPropertyChanged("Filter1");
                OnPropertyChanged("Filter2");
                OnPropertyChanged("Filter3");
                OnPropertyChanged("Filter4");
                OnPropertyChanged("Filter5");
                OnPropertyChanged("Filter6");
                // Runs last, after the count and wavelengths are settled, so the pane checks
                // timing against the new selection.
                CheckTimingIsInError();
            }
        }

        /// <summary>
        /// Keeps only filters from MinWavelength to MaxWavelength, truncated to integers and
        /// sorted. The default set with range 400 to 750 gives 405, 450, 492, 562, 570, 590, 620,
        /// 650.
        /// </summary>
        private void SetFilterWavelengths()
        {
            if (mWlSettings != null)
            {
                var filters = new List<int>();
                foreach (var filter in mWlSettings.CurrentFilterConfiguration.FilterList)
                {
                    if (filter >= mWlSettings.MinWavelength && filter <= mWlSettings.MaxWavelength)
                    {
                        filters.Add((int)filter);
                    }
                }
                filters.Sort();

                Filters = new ObservableCollection<int>(filters);
            }
        }

        /// <summary>
        /// Ignores slots beyond the active count: with two samples, setting Filter3 changes
        /// nothing. The one-based slot number becomes a zero-based index for the settings.
        /// </summary>
        private void SetFilter(int number, int wavelength)
        {
            if (mWlSettings.NumberOfSpectralSamples < number)
            {
                return;
            }
            mWlSettings.SetInputWavelength(wavelength.ToString(CultureInfo.InvariantCulture), number - 1);
            mViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// A slot past the end of the list shows the first wavelength. An empty list first gets a
        /// 405 non-filter entry, so this getter can change the settings.
        /// </summary>
        private int GetFilter(int number)
        {
            var index = number - 1;
            if (index < mWlSettings.WavelengthList.Count)
            {
                return (int)mWlSettings.WavelengthList[index].Wavelength;
            }

            if (mWlSettings.WavelengthList.Count < 1)
            {
                mWlSettings.WavelengthList.Add(new ReaderInterface.WavelengthObject() { IsFilter = false, Wavelength = 405 });
            }

            return (int)mWlSettings.WavelengthList[0].Wavelength;

        }

        /// <summary>
        /// Reports only the IsError flag; the error text is always empty.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            return IsError;
        }

        /// <summary>
        /// Looks up a public method named CheckTimingIsInError on the pane's runtime type and calls
        /// it with no arguments.
        /// </summary>
        private void CheckTimingIsInError()
        {
            mViewModel.GetType().GetMethod("CheckTimingIsInError").Invoke(mViewModel, null);
        }
    }
}
