/*
 * Exposes the auto-save switch of an AutoSaveOptions object to a WPF view, reading and writing the
 * option directly so no separate copy is kept.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// View model part of MVVM for AutoSaveUserControl
    /// </summary>
    public class AutoSaveOptionsViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        private AutoSaveOptions mAutoSaveOptions;

        public AutoSaveOptionsViewModel(AutoSaveOptions autoSaveOptions)
        {
            mAutoSaveOptions = autoSaveOptions;
        }

        public bool IsAutoSaveTurnedOn
        {
            get
            {
                return mAutoSaveOptions.IsAutoSaveTurnedOn;
            }
            // Writes through to the options object and raises the notification even when the value
            // is unchanged.
            set
            {
                mAutoSaveOptions.IsAutoSaveTurnedOn = value;
                OnPropertyChanged("IsAutoSaveTurnedOn");
            }
        }
    }
}
