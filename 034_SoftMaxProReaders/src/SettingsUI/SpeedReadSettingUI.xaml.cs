using System;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for SpeedReadSettingUI.xaml
    /// </summary>
    public partial class SpeedReadSettingUI : UserControl, ISettingsUserControl, IDisposable
    {




        SpeedReadSettingsViewModel mViewModel       = null;
        bool mIsDisposed                            = false;


//--------------------------------------------------------------------------------
//
//  Public Methods
//
//--------------------------------------------------------------------------------
        public SpeedReadSettingUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel                              = new SpeedReadSettingsViewModel(settingsModel);
            this.DataContext                        = mViewModel;
        }

        /// <summary>
        /// This page has no values that can be invalid, so it is never marked as in error and never
        /// blocks OK.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString                                         = string.Empty;
            return (false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds no resources yet; the flag only makes repeated Dispose calls harmless.
        /// </summary>
        void Dispose(bool disposing)
        {
            // Only dispose of the resources once.
            if (!mIsDisposed)
            {
                if (disposing)
                {
                }
            }

            mIsDisposed = true;
        }
    }
}
