/*
 * A settings pane that wraps the shared MaxlineSettingsPaneViewModel in a
 * Series1WavelengthSettingsViewModel and binds it as its DataContext. Error checks go to that view
 * model in two ways: SettingsWindow asks through ISettingsUserControl, and each combo box
 * selection change writes the result into the view model's IsError.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for Series1WavelengthSettingsUI.xaml
    /// </summary>
    public partial class Series1WavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Only the constructor that takes a MaxlineSettingsPaneViewModel sets this. Every error
        /// method below reads it, so that constructor must have run first.
        /// </summary>
        Series1WavelengthSettingsViewModel mViewModel                   = null;
        private bool                       disposed;

//--------------------------------------------------------------------------------
//
//  Public Methods
//
//--------------------------------------------------------------------------------
        public Series1WavelengthSettingsUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the DataContext is
        /// set.
        /// </summary>
        public Series1WavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
            : this()
        {
            mViewModel                                          = new Series1WavelengthSettingsViewModel(settingsModel);
            this.DataContext                                    = mViewModel;
        }

        /// <summary>
        /// SettingsWindow calls this through ISettingsUserControl to decide whether this pane is
        /// kept in its error list. Both the flag and the message come straight from the view model.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            return (mViewModel.IsSettingValuesInError(out errorString));
        }

        void CheckForError()
        {
            string error;
            bool isError        = mViewModel.IsSettingValuesInError(out error);

            // The message from the check is dropped and only the flag is kept on the view model.
            mViewModel.IsError  = isError;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }
            }

            disposed    = true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-checks on every selection change, so the view model's error flag follows each
            // choice as it is made.
            CheckForError();
        }
    }
}
