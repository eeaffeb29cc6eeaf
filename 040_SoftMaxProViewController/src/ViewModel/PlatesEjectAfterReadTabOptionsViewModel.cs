/*
 * Exposes the plate-eject-after-read switch for binding, reading and writing straight through to
 * the wrapped PlateEjectOptions, so a set changes that options instance immediately.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class PlatesEjectAfterReadTabOptionsViewModel : NotifyPropertyChanged
    {
        private PlateEjectOptions mPlateEjectTabOptions;

        public PlatesEjectAfterReadTabOptionsViewModel(PlateEjectOptions plateEjectTabOptions)
        {
            mPlateEjectTabOptions = plateEjectTabOptions;
        }

        public bool IsPlateEjectafterReadDisabled
        {
            get { return mPlateEjectTabOptions.IsPlateEjectAfterReadDisabled; }
            set
            {
                mPlateEjectTabOptions.IsPlateEjectAfterReadDisabled = value;
                OnPropertyChanged("IsPlateEjectAfterReadDisabled");
            }
        }
    }
}
