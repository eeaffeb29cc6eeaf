using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmMembraneReadAreaSettingsUI.xaml
    /// </summary>
    public partial class ParadigmMembraneReadAreaSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private ReaderSettings mReaderSettings;
        private ParadigmMembraneReadAreaSettingsViewModel mReadAreaViewModel;
        private ParadigmSettingsPaneViewModel mViewModel;
        private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite;
        private Size mMaximumSize = new Size(300.0, 230.0);
        private Size mMembraneSize = new Size(0.0, 0.0);

        /// <summary>
        /// Initializes a new instance of the ParadigmMembraneReadAreaSettingsUI class.
        /// </summary>
        /// <param name="settingsModel">The paradigm settings pane model.</param>
        public ParadigmMembraneReadAreaSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            this.InitializeComponent();
            this.mViewModel = settingsModel;
            this.mReadAreaViewModel = new ParadigmMembraneReadAreaSettingsViewModel(settingsModel);
            // The combo box bindings resolve against this view model, so the selection it shows
            // comes from here rather than from the pane model.
            this.DataContext = this.mReadAreaViewModel;
            // Assigning through the setter also pushes the membrane help suite to the shared pane
            // model, so the pane shows help for this tab once it is built.
            this.HelpInformationParameterSuite = this.GetHelpInformation();
        }

        #region Help information

        /// <summary>
        /// Gets or sets the HelpInformation
        /// </summary>
        private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
                return;
            }
        }

        #endregion Help information

        #region Private Methods
        /// <summary>
        /// Gets Help Information
        /// </summary>
        /// <returns></returns>
        private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
        {
            // The tab key comes from the shared resource map; the lookup throws if the map has no
            // Membrane entry.
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Membrane], this.mViewModel.Settings);
        }
        #endregion Private Methods

        #region Side Panel - User Control Tab Error

        /// <summary>
        /// This method returns if there is an invalid input in the user
        /// control.
        /// </summary>
        /// <param name="errorString">Contains error information</param>
        /// <returns>Returns true if there is an error.</returns>
        private bool IsError(out string errorString)
        {
            errorString = string.Empty;
            // This panel has no free-form input, so it never reports an error and the error text
            // is always empty.
            return false;
        }

        #endregion Side Panel - User Control Tab Error

        /// <summary>
        /// The side panel calls this to decide whether the tab is flagged; here it always answers
        /// false.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            return this.IsError(out errorString);
        }

        #region Dispose pane

        /// <summary>
        /// Following the Basic Dispose Pattern (BDP) specified in: http://msdn.microsoft.com/en-us/library/b1yfkh5e(v=VS.100).aspx
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Implement IDisposable. Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Take yourself off of the finalization queue 
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the 
        /// runtime from inside the finalizer and you should not reference 
        /// other objects. Its is most only the unmanaged resources can be
        /// disposed.
        /// </summary>
        /// <param name="disposing">
        /// For 'managed' resources.  You can safely reference other 
        /// managed objects.
        /// For 'unmanaged' resources.  Never reference other managed
        /// objects.
        /// </param>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // This panel holds nothing that needs releasing, so both paths only mark the
                // instance as disposed.
                if (disposing)
                {
                }
            }
            // Set outside the check so repeated calls stay harmless and leave the flag true.
            this.disposed = true;
        }

        #endregion Dispose pane

        /// <summary>
        /// This function handles changes to the selected membrane combo box and updates the drawn image accordingly.
        /// </summary>
        /// <param name="sender">The object that sent this event</param>
        /// <param name="e">The arguments accompanying this change</param>
        private void chkMembraneReadareaSelection1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The image is redrawn from the view model's selection, so the binding must have
            // written SelectedMembrane before this runs.
            this.MembraneSizeControl.SizeOfSelectedMembraneReadArea = this.mReadAreaViewModel.SelectedMembrane;
        }
    }
}
