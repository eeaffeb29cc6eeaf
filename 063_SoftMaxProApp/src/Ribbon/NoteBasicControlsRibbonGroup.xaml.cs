/*
 * Adds an image to the single selected summary container section from the ribbon. Whether the
 * command is enabled comes only from the command controller's add-image flag. The Executed handler
 * re-checks the selection itself and does nothing unless exactly one section is selected and it is
 * a summary container section.
 */
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using System.Windows.Input;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for NoteBasicControlsRibbonGroup.xaml
    /// </summary>
    public sealed partial class NoteBasicControlsRibbonGroup 
    {
        #region Constructors
        /// <summary>
        /// Initialize a new instance of the NoteBasicControlsRibbonGroup class.
        /// </summary>
        public NoteBasicControlsRibbonGroup()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handlers        
        private void commandBinding_AddImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SummaryContainerSection section = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;
            if (section != null)
            {
                section.AddImage();
            }
        }

        /// <summary>
        /// Only the flag decides here; this handler does not inspect the section type, so the
        /// Executed handler's own checks are what keep AddImage from being called on another kind
        /// of section.
        /// </summary>
        private void CommandBinding_CanAddImageExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddSectionImageButtonEnabled;
        }
        #endregion
    }
}
