/*
 * Extends the shared luminescence wavelength row with a list of emission filter names and a
 * selection that maps between a filter name and the numeric wavelength. The filter list is read
 * once at construction, from the first parameter of the pane's detection method, and only when the
 * pane is a ParadigmSettingsPaneViewModel.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System.Collections.ObjectModel;
    using System.Windows;

    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.Readers.SettingsModel;
    using SoftMaxPro.Readers.SettingsViewController;

    public class ParadigmLuminescenceWavelengthViewModel : LuminescenceWavelengthViewModel
    {
        private bool mExtendedSensitivityForAllWl;
        public ParadigmLuminescenceWavelengthViewModel(
            bool extendedSensitivityForAllWl,
            LuminescenceWavelength luminescenceWavelength,
            string wavelengthName,
            MaxlineSettingsPaneViewModel settingsModel)
        : base(luminescenceWavelength, wavelengthName, settingsModel)
        {
            this.mExtendedSensitivityForAllWl = extendedSensitivityForAllWl;
            if (settingsModel is ParadigmSettingsPaneViewModel mPVM)
            {
                EmFilters = FilterUtil.
                     GetAllFiltersOnSlideString(mPVM?.CurrentSettings?.DetectMethod?.Parameters[0],1);
            }
        }

        public Visibility ExtendedSensitivitySymbolVisibility
        {
            // Shown only when the base row reports IsAll and the reader-level flag passed to the
            // constructor is set.
            get => IsAll && mExtendedSensitivityForAllWl ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetWavelengthToDefault()
        {
            Wavelength = DefaultWavelength;
        }
        public string SelectedFilter
        {
            get
            {
                // The wavelength is formatted without decimals so it can match filter names; for
                // example, 535.0 becomes "535". When no filter matches, the first filter is
                // selected, which also moves Wavelength to it.
                var wl = Wavelength.ToString("0");
                if (EmFilters.Contains(wl))
                    return wl;
                SelectedFilter = EmFilters?[0];
                return EmFilters?[0];

            }
            set
            {
                // Text that does not parse as a number leaves Wavelength unchanged.
                if (double.TryParse(value,out double val))
                    Wavelength = val;
            }
        }
        public ObservableCollection<string> EmFilters { get; private set;}
    }
}
