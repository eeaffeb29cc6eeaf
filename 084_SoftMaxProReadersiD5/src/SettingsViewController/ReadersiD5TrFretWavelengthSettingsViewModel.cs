/*
 * Extends the iD5 wavelength view model for TR-FRET. It shows the second-wavelength controls only
 * for methods with two emission wavelengths, and narrows the allowed excitation range to the
 * available filters, or pins the ranges to the current values for spectrum reads.
 */
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using System.Collections.Generic;

namespace SoftMaxPro.ReadersiD5.SettingsViewController
{
    using Nordanix.Controls.Interfaces;

    public class ReadersiD5TrFretWavelengthSettingsViewModel : ReadersiD5WavelengthSettingsViewModel
    {
        public ReadersiD5TrFretWavelengthSettingsViewModel(ParadigmSettingsPaneViewModel model)
            : base(model)
        {
        }

        public System.Windows.Visibility Wavelength2Visible
        {
            // Collapsed rather than Hidden, so the second-wavelength controls take no layout space
            // when the method has one emission wavelength.
            get { return mViewModel.CurrentSettings.DetectMethod.MeasTech.IsKindOf2EmWl() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
        }

        public override void UpdateMinMaxValues()
        {
            if (mViewModel.CurrentSettings.ReadType != ReaderInterface.ReadType.Spectrum)
            {
                base.UpdateMinMaxValues();
                if (Selector != null)
                {
                    if (UseExcitationFilter)
                    {
                        // With a filter in use and legal values on the first method parameter, the
                        // range becomes the smallest and largest numeric filter names. For
                        // ExFilters "485", "340" and "x" it is 340 to 485, with the non-numeric
                        // entry skipped. If none parse, the base range stays.
                        if (mMethod.Parameters[0].LegalValues.Count > 0)
                        {
                            List<int> wls = new List<int>();
                            foreach (string wl in ExFilters)
                            {
                                int intValue;
                                if (int.TryParse(wl, out intValue))
                                    wls.Add(intValue);
                            }

                            wls.Sort();
                            if (wls.Count > 0)
                            {
                                MinExcitation = wls[0];
                                MaxExcitation = wls[wls.Count - 1];
                            }
                        }
                    }
                }
            }
            else
            {
                // Spectrum reads skip the base update and pin each range to the current tune
                // wavelength, truncated to an integer, so 485.7 gives a minimum and maximum of
                // 485.
                int wavelength = (int)mTuneWlSettings.Excitation;
                MinExcitation = wavelength;
                MaxExcitation = wavelength;
                wavelength = (int)mTuneWlSettings.Emission;
                MinEmission = wavelength;
                MaxEmission = wavelength;
            }
        }
    }
}
