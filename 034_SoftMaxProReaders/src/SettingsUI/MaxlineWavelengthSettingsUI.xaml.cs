/*
 * Edits luminescence wavelengths by keeping one LumiUI row per selected wavelength in the
 * spWavelength panel, each row built from the matching entry of the view model's
 * LuminescenceWavelengths list. When the count combo changes, rows are appended or trimmed from
 * the end to match, and each added row's IsError property is watched through a TypeDescriptor
 * value-changed subscription so that a change in any row reruns the error check. The control is in
 * error when any child row reports an error, and that state is pushed to the shared pane model
 * with the wavelength settings navigation name. Dispose removes the subscriptions from the rows
 * still in the panel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineLuminescenceWavelengthSettingsUI.xaml
    /// </summary>
    public partial class MaxlineLuminescenceWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private MaxlineLuminescenceWavelengthSettingsViewModel mMaxlineLuminescenceWavelengthSettingsViewModel;
        private MaxlineSettingsPaneViewModel mViewModel;
        private bool disposed = false;

        /// <summary>
        /// Only builds the UI; mViewModel stays null here, so the selection handler skips its
        /// timing and error checks.
        /// </summary>
        public MaxlineLuminescenceWavelengthSettingsUI()
        {
            InitializeComponent();
        }

        public MaxlineLuminescenceWavelengthSettingsUI( MaxlineSettingsPaneViewModel settingsModel)
            : this()
        {
            mMaxlineLuminescenceWavelengthSettingsViewModel = new MaxlineLuminescenceWavelengthSettingsViewModel(settingsModel);
            mViewModel = settingsModel;
            this.DataContext = mMaxlineLuminescenceWavelengthSettingsViewModel;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AddRemoveLumiUI();
            // The timing and error checks need the pane model, which only the second constructor
            // sets.
            if (mViewModel != null)
            {
                mViewModel.CheckTimingIsInError();
                CheckForError();
            }
            e.Handled = true;
        }

        private void AddRemoveLumiUI()
        {
            // Example: SelectedWavelength 3 with 1 row gives 2, so rows for entries 1 and 2 are
            // added; SelectedWavelength 1 with 4 rows gives -3, so rows 3, 2 and 1 are removed. A
            // difference of zero leaves the panel unchanged.
            int NumOfRows = mMaxlineLuminescenceWavelengthSettingsViewModel.SelectedWavelength - spWavelength.Children.Count;
            if (NumOfRows > 0)
            {
                for (int i = spWavelength.Children.Count; i < mMaxlineLuminescenceWavelengthSettingsViewModel.SelectedWavelength; i++)
                {
                    LumiUI row = new LumiUI(mMaxlineLuminescenceWavelengthSettingsViewModel.LuminescenceWavelengths[i]);
                    // Listening through the property descriptor makes OnTextChangedEvent run
                    // whenever this row's IsError value changes; the subscription is removed again
                    // before the row is dropped.
                    TypeDescriptor.GetProperties(row)["IsError"].AddValueChanged(row, OnTextChangedEvent);
                    spWavelength.Children.Add(row);
                }
            }
            else if (NumOfRows < 0)
            {
                // Removing from the highest index down keeps the lower indexes valid while
                // RemoveAt shifts the collection.
                for (int i = spWavelength.Children.Count - 1; i >= mMaxlineLuminescenceWavelengthSettingsViewModel.SelectedWavelength; i--)
                {
                    UnSubscribeValueChanged(spWavelength.Children[i] as LumiUI);
                    spWavelength.Children.RemoveAt(i);
                }
            }
        }

        private void UnSubscribeValueChanged(LumiUI lumiUi)
        {
            // A child that is not a LumiUI arrives here as null and is skipped.
            if (lumiUi != null)
            {
                TypeDescriptor.GetProperties(lumiUi)["IsError"].RemoveValueChanged(lumiUi, OnTextChangedEvent);
            }
        }

        private void OnTextChangedEvent(object sender, EventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            string errorString = string.Empty;
            mViewModel.ErrorNavigationObjectName = SoftMaxPro.ReadersCommon.Properties.Resources.WavelengthSettings;
            mViewModel.IsError = IsUserControlInErrorState(out errorString);
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            foreach (object child in spWavelength.Children)
            {
                ISettingsUserControl settingsUC = child as ISettingsUserControl;
                // The first row in error ends the loop and its errorString is returned; with no
                // rows the result is false with an empty string.
                if (settingsUC.IsUserControlInErrorState(out errorString)) { return true; }
            }
            return false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeated calls into no-ops; subscriptions are removed only when
        /// disposing is true, which is the only way it is called here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();         
                }

                // Indicate that the instance has been disposed.

                disposed = true;
            }
        }

        private void UnsubscribeEvents()
        { 
            foreach (object child in spWavelength.Children)
            {
                UnSubscribeValueChanged(child as LumiUI);
            }               
        }

        #endregion
   }
}
