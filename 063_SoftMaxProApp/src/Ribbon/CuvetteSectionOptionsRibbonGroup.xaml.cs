/*
 * Handles ribbon commands that add and delete cuvettes in the selected cuvette-set section of the
 * current document. Each command has a CanExecute handler and an Executed handler. The CanExecute
 * handler gates the button on user permission, command-controller flags, a single selected
 * CuvetteSetSection and its lock state. The Executed handler fetches the same section again
 * through the application's document controller and calls into it. Deletion asks the current user
 * for confirmation when the selected cuvettes hold data. The Loaded handler calls a binding hook
 * only outside the designer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for CuvetteSectionOptionsRibbonGroup.xaml
    /// </summary>
    public partial class CuvetteSectionOptionsRibbonGroup : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CuvetteSectionOptionsRibbonGroup class.
        /// </summary>
        public CuvetteSectionOptionsRibbonGroup()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs only when exactly one section of the selected document is selected and it is a
        /// cuvette-set section; otherwise the command does nothing.
        /// </summary>
        private void CommandBindingAddCuvetteToSection(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.CuvetteSetSection cuvetteSetSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.CuvetteSetSection;
            if (cuvetteSetSection != null)
            {
                cuvetteSetSection.AddCuvette();
            }
        }

        private void CommandBindingAddCuvetteToSectionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The permission check and the controller's add-cuvette flag come first, and either
            // one disables the command outright.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission
                || !ApplicationController.ApplicationController.DocumentController.CommandController.IsAddCuvetteSetButtonEnabled)
            {
                e.CanExecute = false;
                return;
            }
            // If no single section is selected, or the selected section is not a cuvette-set
            // section, CanExecute is left at its default of false.
            if (ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                SoftMaxPro.ViewController.CuvetteSetSection cuvetteSetSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.CuvetteSetSection;
                if (cuvetteSetSection != null)
                {
                    // A locked section disables adding regardless of how many cuvettes it holds.
                    if (cuvetteSetSection.IsSelectedSectionLocked)
                    {
                        e.CanExecute = false;
                        return;
                    }
                    // Adding stays possible until the set holds one cuvette per grid slot: with 2
                    // rows and 4 columns, 7 cuvettes leave the button enabled and 8 disable it.
                    e.CanExecute = cuvetteSetSection.CuvetteSet.Count !=
                                   (cuvetteSetSection.NumberOfColumns*cuvetteSetSection.NumberOfRows);
                }
            }
        }

        private void CommandBindingDeleteCuvetteFromSection(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;
            SoftMaxPro.ViewController.CuvetteSetSection cuvetteSetSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.CuvetteSetSection;
            if (cuvetteSetSection != null)
            {
                // Deletion goes ahead unless a prompt is shown and not confirmed; with no current
                // user, or no data in the selected cuvettes, no prompt appears and the delete runs
                // at once.
                bool cancelDelete = false;
                if (ApplicationController.ApplicationController.DocumentController.User != null)
                {
                    if (cuvetteSetSection.SelectedCuvetteSetHasData())
                    {
                        string caption = ResourceHelper.GetString("DeleteCuvetteDialogCaption");

                        // The plural wording is used when more than one cuvette index is selected.
                        string question = cuvetteSetSection.SelectedCuvetteIndices.Count > 1
                                              ? ResourceHelper.GetString("DeleteCuvetteDialogQuestionPlural")
                                              : ResourceHelper.GetString("DeleteCuvetteDialogQuestionSingular");

                        // Any response other than Confirmed, not only an explicit refusal, cancels
                        // the deletion.
                        if (ApplicationController.ApplicationController.DocumentController.User.NotifyOrConfirm(
                            new NotificationParameters(
                                caption,
                                question,
                                ConfirmationSequence.Single,
                                ConfirmationOption.Yes)) != ConfirmResponse.Confirmed)
                        {
                            cancelDelete = true;
                        }
                    }
                }
                if (!cancelDelete)
                {
                    cuvetteSetSection.DeleteCuvette();
                }
            }
        }

        private void CommandBindingDeleteCuvetteFromSectionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DeleteCuvetteCanExecute();
        }

        /// <summary>
        /// Unlike the add check, deletion also requires permission to overwrite plate and cuvette
        /// data. Single selection, section type and lock state are then checked in that order, and
        /// the section itself decides through CanDeleteCuvettes.
        /// </summary>
        private static bool DeleteCuvetteCanExecute()
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission
                || !ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData)
                return false;
            if (
                !ApplicationController.ApplicationController.DocumentController.CommandController
                                       .IsDocumentAndSingleSectionSelected)
                return false;
            SoftMaxPro.ViewController.CuvetteSetSection section =
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment
                                     .SingleSelectedSection as SoftMaxPro.ViewController.CuvetteSetSection;
            if (section == null)
                return false;
            if (section.IsSelectedSectionLocked)
                return false;
            return section.CanDeleteCuvettes();
        }

        private static void BindUIWithReadController()
        {
        }

        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event data associated with the event</param>
        private void UserControl_Loaded(object sender, System.EventArgs e)
        {
            // The design-time check keeps the binding hook from running inside the XAML designer.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                BindUIWithReadController();
            }
        }
        #endregion
    }
}
