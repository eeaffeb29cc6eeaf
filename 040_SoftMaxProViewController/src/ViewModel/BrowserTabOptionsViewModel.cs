/*
 * Wraps a BrowserTabOptions object so a WPF view can bind to its hidden-tab flag and be told when
 * it changes.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class BrowserTabOptionsViewModel : NotifyPropertyChanged
    {
        private BrowserTabOptions mBrowserTabOptions;

        public BrowserTabOptionsViewModel(BrowserTabOptions browserTabOptions)
        {
            mBrowserTabOptions = browserTabOptions; 
        }

        public bool IsBrowserTabHidden
        {
            get
            {
                return mBrowserTabOptions.IsBrowserTabHidden;
            }
            set
            {
                // The value is written to the options object before the notification, so handlers
                // that read the property see the new flag; a notification is raised even when the
                // value is unchanged.
                mBrowserTabOptions.IsBrowserTabHidden = value;
                OnPropertyChanged(nameof(IsBrowserTabHidden));
            }
        }
    }
}
