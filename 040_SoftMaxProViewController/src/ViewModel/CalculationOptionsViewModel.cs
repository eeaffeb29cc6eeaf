/*
 * Exposes the calculation settings of a CalculationOptions object as bindable properties. Each
 * setter writes the value into that object and then raises a change notification under the
 * property's own name. Nothing is cached here, so the getters always read the wrapped object.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class CalculationOptionsViewModel : NotifyPropertyChanged
    {
        private CalculationOptions mCalculationOptionsTabOptions;

        public CalculationOptionsViewModel(CalculationOptions tabOptions)
        {
            mCalculationOptionsTabOptions = tabOptions;
        }

        public bool DuringAcquisition
        {
            get
            {
                return mCalculationOptionsTabOptions.DuringAcquisition;
            }
            set
            {
                mCalculationOptionsTabOptions.DuringAcquisition = value;
                OnPropertyChanged(nameof(DuringAcquisition));
            }
        }

        public int CycleInterval
        {
            get
            {
                return mCalculationOptionsTabOptions.CycleInterval;
            }
            set
            {
                // No range check is made here: any int, including zero or a negative value, is
                // passed to the options object as given.
                mCalculationOptionsTabOptions.CycleInterval = value;
                OnPropertyChanged(nameof(CycleInterval));
            }
        }

        public bool LegacyRounding
        {
            get
            {
                return mCalculationOptionsTabOptions.LegacyRounding;
            }
            set
            {
                // A notification is raised even when the new value equals the old one, so bound
                // views refresh on every assignment.
                mCalculationOptionsTabOptions.LegacyRounding = value;
                OnPropertyChanged(nameof(LegacyRounding));
            }
        }
    }
}
