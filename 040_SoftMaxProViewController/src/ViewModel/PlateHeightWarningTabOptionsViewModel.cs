/*
 * Exposes the plate-height-warning switch of a PlateHeightWarningTabOptions object for binding.
 * The property reads and writes the wrapped object directly, so changes go straight into that
 * options instance, and every set raises a notification even when the value is unchanged.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class PlateHeightWarningTabOptionsViewModel : NotifyPropertyChanged
    {
        private PlateHeightWarningTabOptions mPlateHeightWarningTabOptions;

        public PlateHeightWarningTabOptionsViewModel(PlateHeightWarningTabOptions plateHeightWarningTabOptions)
        {
            mPlateHeightWarningTabOptions = plateHeightWarningTabOptions;
        }

        public bool IsPlateHeightWarningDisabled
        {
            get { return mPlateHeightWarningTabOptions.IsPlateHeightWarningDisabled; }
            set
            {
                mPlateHeightWarningTabOptions.IsPlateHeightWarningDisabled = value;
                OnPropertyChanged("IsPlateHeightWarningDisabled");
            }
        }
    }
}
