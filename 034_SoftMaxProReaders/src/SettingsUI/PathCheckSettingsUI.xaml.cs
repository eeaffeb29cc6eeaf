namespace SoftMaxPro.Readers.SettingsUI
{
    using System;
    using System.Windows;

    using SoftMaxPro.Readers.SettingsViewController;

    public partial class PathCheckSettingsUI : ISettingsUserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// The view model and DataContext are set before InitializeComponent, so bindings resolve
        /// against the view model while the XAML loads.
        /// </summary>
        public PathCheckSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.PathCheckSettingsViewModel = new PathCheckSettingsViewModel(settingsModel);
            this.DataContext = this.PathCheckSettingsViewModel;

            this.InitializeComponent();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Read-through to the view model's settings; it is null if the view model property was
        /// replaced with null.
        /// </summary>
        public SettingsModel.PathCheckSettings PathCheckSettings { get { return this.PathCheckSettingsViewModel.PathCheckSettingsProp; } }

        public PathCheckSettingsViewModel PathCheckSettingsViewModel { get; set; }

        #endregion

        #region Implemented Interfaces

        #region ISettingsUserControl

        public bool IsUserControlInErrorState(out string errorString)
        {
            return this.PathCheckSettingsViewModel.IsSettingValuesInError(out errorString);
        }
        #endregion
        #endregion

        #region IDisposable Members
        bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag is set even on the finalizer path, so a second call does nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    PathCheckSettingsUI.UnsubscribeEvents();
                }
            }

            this.disposed = true;
        }

        #endregion

        #region Private methods

        static void UnsubscribeEvents()
        {
        }

        void PathCheckSettingsUI_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Event handler if one of the radio buttons in the UI is checked
        /// </summary>
        /// <param name="sender">
        /// Event source
        /// </param>
        /// <param name="e">
        /// Event object
        /// </param>
        void RadioButtons_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckForError();
        }

        /// <summary>
        /// Eventhandler for the checkbox pathcheck
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Eventobject.
        /// </param>
        void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckForError();
        }

        /// <summary>
        /// Verify if the path check settings are valid.
        /// </summary>
        void CheckForError()
        {
            string error;
            // calling this method updates the ViewModel with the error status.
            bool tmp =  this.PathCheckSettingsViewModel.IsSettingValuesInError(out error);
            // The error flag is copied into the view model so bound UI can react; the message text
            // is discarded here.
            this.PathCheckSettingsViewModel.IsError = tmp;

        }
        #endregion
    }
}
