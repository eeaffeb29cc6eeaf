/*
 * Exposes the switch that disables the plate wizard for the default protocol, reading and writing
 * straight through to the wrapped PlateWizardTabOptions. Every set raises a notification, whether
 * or not the value changed.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class PlateWizardTabOptionsViewModel : NotifyPropertyChanged
    {
        private PlateWizardTabOptions mPlateWizardTabOptions;

        public PlateWizardTabOptionsViewModel(PlateWizardTabOptions plateWizardTabOptions)
        {
            mPlateWizardTabOptions = plateWizardTabOptions;
        }

        public bool IsPlateWizardForDefaultProtocolDisabled
        {
            get { return mPlateWizardTabOptions.IsPlateWizardForDefaultProtocolDisabled; }
            set
            {
                mPlateWizardTabOptions.IsPlateWizardForDefaultProtocolDisabled = value;
                OnPropertyChanged("IsPlateWizardForDefaultProtocolDisabled");
            }
        }
    }
}
