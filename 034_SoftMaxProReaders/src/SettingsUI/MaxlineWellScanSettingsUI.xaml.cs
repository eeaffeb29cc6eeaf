/*
 * Shows well-scan settings by binding to a WellScanSettingsViewModel built from the shared pane
 * model. It validates nothing itself: the error check always reports no error with an empty
 * message, and combo selection changes are only marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    public sealed partial class MaxlineWellScanSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private WellScanSettingsViewModel mMaxLineWellScanSettingsVC;
        public MaxlineWellScanSettingsUI( MaxlineSettingsPaneViewModel settingsModel)
        {
            mMaxLineWellScanSettingsVC = new WellScanSettingsViewModel(settingsModel);
            InitializeComponent();
            this.DataContext = mMaxLineWellScanSettingsVC;
        }

        #region ISettingsUserControl Members

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }

        #endregion

        #region SettingsViewController

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling further up to parent
            // controls.
            e.Handled = true;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
