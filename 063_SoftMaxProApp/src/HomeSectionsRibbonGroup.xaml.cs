using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.ViewController;
using SoftMaxPro.Services.Notification;
using SoftMaxProApp.Properties;
using System.ComponentModel.Composition;
using ApplicationController = SoftMaxPro.ApplicationController;


namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for HomeSectionsRibbonGroup.xaml
    /// </summary>
    public partial class HomeSectionsRibbonGroup : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HomeSectionsRibbonGroup()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// related with adding experiment in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddExperimentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // SelectedDocument is dereferenced without a null check; the command relies on
            // CommandBindingAddExperimentCanExecute having required a selected document before
            // this can run.
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.AddNewExperimentSectionCommand();
        }

        /// <summary>
        /// related with plate experiment in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddPlateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // SelectedDocument and SelectedExperiment are both dereferenced directly;
            // CommandBindingAddPlateCanExecute only enables the command when both are non-null.
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.AddNewPlateSectionCommand();
            // The document is recalculated after the new plate section is added so that dependent
            // results pick it up; the argument true is passed as the shown code gives it.
            ApplicationController.ApplicationController.DocumentController.Calculate(true);
        }

        /// <summary>
        /// relted with adding note in home rebbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Relies on CommandBindingAddNoteCanExecute having required a selected document and
            // experiment.
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.AddNewNoteSectionCommand();
            // Recalculate after the section is added, the same order as for plates and cuvette
            // sets.
            ApplicationController.ApplicationController.DocumentController.Calculate(true);
        }

        /// <summary>
        /// related with add new plate cuvette set in home Ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddCuvetteSetExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Relies on CommandBindingAddCuvetteSetCanExecute, which also requires that cuvettes
            // can be read.
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.AddNewCuvetteSetSectionCommand();
            ApplicationController.ApplicationController.DocumentController.Calculate(true);
        }

        /// <summary>
        /// related with graph in graph Ribbon Page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddGraphExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //Create a new clone.
            GraphSectionEditVM graphViewModel = ApplicationController.ApplicationController.
                                                        DocumentController.SelectedDocument.
                                                        SelectedExperiment.
                                                        GetNewGraphSectionEditVM();
            // The view model wraps a new graph section; the dialog edits it, and the section is
            // only committed or removed after the dialog closes.
            GraphSectionEditDialog dialog = new GraphSectionEditDialog(graphViewModel)
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog returns null or false when the dialog is cancelled or closed, so anything
            // but true is treated as a cancel.
            bool? dialogResult = dialog.ShowDialog();
            if ((dialogResult == true))
            {
                // Only an explicit OK commits the graph section built in the view model to the
                // experiment.
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.
                    SelectedExperiment.CommitAddOrEditGraphSection(graphViewModel);
            }
            else
            {
                // On cancel the cloned graph section is removed again so the experiment is not
                // left with an uncommitted section.
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.
                              SelectedExperiment.RemoveClonedGraphSection(graphViewModel.EditedGraphSection);
            }
            // The dialog is disposed on both paths; an exception thrown from the commit or remove
            // calls would skip this.
            dialog.Dispose();
        }


        /// <summary>
        /// related with delete section in plate home Ribbon Page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ExecutedRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingDeleteSectionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The wait visual is shown first, so every early return below must hide it again or it
            // stays visible.
            ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
            var selectedDoc = ApplicationController.ApplicationController.DocumentController.SelectedDocument;
            // Stays false when no document is selected, so deleting then runs without any save
            // before or after.
            bool saveRequired = false;
            if (selectedDoc != null)
            {
                // Only documents that ask for a save before data operations go through the save
                // and confirm steps.
                saveRequired = selectedDoc.IsSaveBeforeDataOperations();
                if (saveRequired)
                {
                    // An unsaved document asks the user first; an already saved document is saved
                    // again without asking.
                    if (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsSaved)
                    {
                        // Any answer other than Ok aborts the delete before anything is saved or
                        // removed.
                        if (ApplicationController.ApplicationController.DocumentController.User.NotifyOrConfirm(
                                            new NotificationParameters(Properties.Resources.SoftMaxPro, Properties.Resources.SaveDocumentBeforePerfromingOperation, ConfirmationOption.OkCancel)) != ConfirmResponse.Confirmed)
                        {
                            ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
                            return;
                        }

                    }

                    // This save must succeed before sections are deleted; the argument false is
                    // passed as the shown code gives it.
                    var result = ApplicationController.ApplicationController.DocumentController.SaveDocument(
                        ApplicationController.ApplicationController.DocumentController.SelectedDocument, false);

                    // A failed save aborts the delete, so sections are never removed from a
                    // document that could not be saved first.
                    if (result == false)
                    {
                        ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
                        return;
                    }
                }

            }
            // This runs even when no document is selected; what happens then is left to
            // DeleteSections.
            ApplicationController.ApplicationController.DocumentController.DeleteSections();
            if (saveRequired)
            {
                // The document is saved a second time so that the deletion is also written when a
                // save was required.
                ApplicationController.ApplicationController.DocumentController.SaveDocument(false);
            }
            ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
           
        }

        /// <summary>
        /// related to enable or disable the adding experiment button in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddExperimentCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding an experiment also needs permission to save the data file, a condition the
            // other add commands do not check.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddExperimentButtonEnabled
                           && ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasPermissionToSaveDataFile
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null;

        }

        /// <summary>
        /// related to enable or disable the add plate button in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddPlateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddPlateButtonEnabled
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment != null;
        }

        /// <summary>
        /// related to enable or disable the add note button in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddNoteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddNoteButtonEnabled
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment != null;
        }

        /// <summary>
        /// related to enable or disable the cuvette set button in home ribbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddCuvetteSetCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            // The cuvette hardware check comes first; if cuvettes cannot be read the command is
            // disabled no matter what the other flags say.
            if (!ApplicationController.ApplicationController.DocumentController.ReadController.CanReadCuvettes())
            {
                e.CanExecute = false;
                return;
            }
                e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddCuvetteSetButtonEnabled
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null
                           && ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment != null;
        }

        /// <summary>
        /// related to enable or disable  the add graph button in home rbbon page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingAddGraphCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the other add commands, no null check on document or experiment is made here,
            // so the handler relies on IsNewGraphButtonEnabled alone.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsNewGraphButtonEnabled;
        }

        /// <summary>
        /// related to enable or disable the delete section in home page
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CanExecuteRoutedEventArgs instance containing the event data.</param>
        public void CommandBindingDeleteSectionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsSectionDeleteMenuEnabled;
        }

        #endregion
    }
}
