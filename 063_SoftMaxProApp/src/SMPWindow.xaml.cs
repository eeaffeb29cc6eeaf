/*
 * Handles the main ribbon window's keyboard shortcuts, file drag-and-drop, and the routed command
 * handlers for creating, opening, saving, closing, exporting and printing documents. Nearly every
 * handler works on the selected document of the static ApplicationController's DocumentController.
 * The CanExecute handlers combine that controller's CommandController flags with GxP plugin state:
 * whether the GxP menu is present, the user's permissions, and whether GxP services are reachable.
 * Settings dialogs share one pattern: get an editable view model from the document, show it
 * modally, commit the view model only when the dialog returns true, then dispose the dialog. Print
 * handlers load statement and audit-trail images into the shared mSMPPrintManager before handing
 * it the selected document pane.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using GALRARIX.Printing;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Logger;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Services.PrintSection;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;
using PluginManager = GALRARIX.PluginManager;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for SMPWindow.xaml
	/// </summary>
	public sealed partial class SoftMaxProWindow : XamRibbonWindow, IUser, ISectionImageProvider, IDisposable
    {
        /// <summary>
        /// Branch order matters here. Ctrl+Shift+Alt must be tested before Ctrl+Shift, otherwise
        /// the three-key chord would fall into the view-switching branch. The modifier branches
        /// must also come before the Delete and Ctrl+R checks, so Ctrl+Shift+Delete switches views
        /// instead of deleting.
        /// </summary>
        private void SMPWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifier checks read the live keyboard device state, not e.Key, so any key
            // pressed while Ctrl, Shift and Alt are held takes this branch.
            if (IsCtrlKeyDown(e.KeyboardDevice) &&
              IsShiftKeyDown(e.KeyboardDevice) &&
              IsAltKeyDown(e.KeyboardDevice))
            {
                // show chat
                ApplicationController.ApplicationController.DocumentController.CommandController.IsChatPanelVisible = true;
            }
            else if (IsCtrlKeyDown(e.KeyboardDevice) &&
              IsShiftKeyDown(e.KeyboardDevice))
            {
                // switch between open document views
                ApplicationController.ApplicationController.DocumentController.SwitchBetweenViews(true);
            }
            else if (IsF1KeyDown(e.KeyboardDevice))
            {
                //SMPAPP-740
                //Display Online Help on F1 Key down.
                SoftMaxPro.DynamicHelp.DynamicHelp.ShowApplicationHelp();
            }
            else if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // Delete and Backspace are treated the same way. The document controller decides
                // what, if anything, is deleted in the current selection.
                ApplicationController.ApplicationController.DocumentController.HandleDeleteKey();
            }
            else if (instrumentControlReadStatus.ViewModel.ReadStopCommand.IsReadButtonEnabled &&
              IsCtrlKeyDown(e.KeyboardDevice) &&
              e.Key == Key.R)
            {
                // Ctrl+R passes two separate gates: the read-status panel's Read button must be
                // enabled (the branch condition), and the controller must agree that a read can
                // start. StartRead is then called with no argument object and false.
                if (ApplicationController.ApplicationController.DocumentController.ReadCanBeStarted())
                    ApplicationController.ApplicationController.DocumentController.StartRead(null, false);
            }
            else
            {
                // Only keys that match none of the shortcuts are marked unhandled, so they keep
                // routing to other handlers.
                e.Handled = false;
            }
        }

        #region Key Helper methods
        /// <summary>
        /// Queries the device for F1's current state, so the F1 branch fires whenever F1 is held
        /// during a key event that did not already match a Ctrl+Shift chord.
        /// </summary>
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
        #endregion

        /// <summary>
        /// Handle file or multiple file drop for opeing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SMPWindow_Drop(object sender, DragEventArgs e)
        {
            // Only the FileDrop format is handled; drags of text or other data formats are
            // ignored.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                // The `as` cast yields null if the drop data is not a string array, and the next
                // check covers that case as well as an empty array.
                var paths = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];

                if (paths != null && paths.Length > 0)
                {
                    //Open the files in the order they were dragged
                    foreach (var path in paths)
                    {
                        // Each dropped path is opened on its own through OpenFile with true, in
                        // the same order the shell supplied the paths.
                        OpenFile(path, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the drag cursor feedback when a drag enters the window. In GxP mode the effect is
        /// None, so the user sees a no-drop cursor; otherwise the effect is Move.
        /// </summary>
        private void SMPWindow_DragEnter(object sender, DragEventArgs e)
        {
            // If SMP is in GxP mode, OpenGxPToolbar must be disabled and will also change the mouse cursor on drop event
            if (mGxPPlugin.HasGxPMenu)
            {
                e.Effects= System.Windows.DragDropEffects.None;
                return;
            }            

            e.Effects = System.Windows.DragDropEffects.Move;
        }

        /// <summary>
        /// Shows the auto-export settings for the selected document and does nothing when no
        /// document is selected.
        /// </summary>
        private void CommandBinding_ShowAutoExportDialog(object sender, ExecutedRoutedEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument == null)
                return;
            AutoSaveViewModel viewModel = ApplicationController.ApplicationController.DocumentController.SelectedDocument.EditAutoExportSettings();
            // Despite its name, `enabled` is true when the document is read-only: locked, signed,
            // or in a state that is not editable. The dialog therefore receives the negation,
            // meaning "editable". For example, a signed document gives enabled = true, and the
            // dialog is opened with false.
            var enabled = ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsLocked ||
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDocumentSigned ||
                    !ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable();
            var autoExportSetting = new AutoExport(viewModel, !enabled);
            //Created with the intention of preventing the unsaved settings to be implemented in the datapersistence layer
            if (autoExportSetting.ShowDialog() == true)
            {
                // Edits are made on the view model returned by EditAutoExportSettings. They reach
                // the document only through this commit, when the user accepts the dialog;
                // cancelling leaves the document's settings unchanged.
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.CommitEditedAutoExportSettings(viewModel);
            }
            // The dialog is disposed whether the user accepted or cancelled.
            autoExportSetting.Dispose();
        }

        /// <summary>
        /// Follows the same edit, show, commit-on-true, dispose sequence as the auto-export
        /// handler, but uses the document's auto-save settings and the auto-save dialog.
        /// </summary>
        private void CommandBinding_ShowAutoSaveDialog(object sender, ExecutedRoutedEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument == null)
                return;
            AutoSaveViewModel viewModel = ApplicationController.ApplicationController.DocumentController.SelectedDocument.EditAutoSaveSettings();
            // The same inverted meaning applies here: true means locked, signed or not editable,
            // and the dialog gets !enabled as its editability flag.
            var enabled = ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsLocked ||
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDocumentSigned ||
                    !ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable();
            var autoSaveSetting = new AutoSaveSettingsDialog(viewModel, !enabled );
            //Created with the intention of preventing the unsaved settings to be implemented in the datapersistence layer
            if (autoSaveSetting.ShowDialog() == true)
            {
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.CommitEditedAutoSaveSettings(viewModel);
            }
            autoSaveSetting.Dispose();
        }

        /// <summary>
        /// Without a command parameter the new document is a protocol. File command types other
        /// than DataFile and Protocol do nothing here.
        /// </summary>
        private void CommandBinding_NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			FileCommandType fileType = FileCommandType.Protocol;
			if (e.Parameter != null)
			{
				fileType = (FileCommandType)e.Parameter;
			}

			if (fileType == FileCommandType.DataFile || fileType == FileCommandType.Protocol)
			{
				//New document should create a document with the given definition but not attach
				var newDocument = CreateDefaultDocument();
				// The new document must pass AutoSaveDocument before the plate wizard opens. If it
				// fails, the freshly created document is closed so it does not remain open
				// half-initialised.
				if (ApplicationController.ApplicationController.DocumentController.AutoSaveDocument(newDocument))
				{
                    ApplicationController.ApplicationController.DocumentController.OpenPlateWizard(newDocument);
				}
				else
					ApplicationController.ApplicationController.DocumentController.CloseDocument(newDocument);
			}
        }

        /// <summary>
        /// Wraps CanPerformGxPServiceAction(false) so the CanExecute handlers below read as a plain
        /// online check.
        /// </summary>
        private bool GxPIsOnline()
        {
            return ApplicationController.ApplicationController.DocumentController.CanPerformGxPServiceAction(false);
        }

        /// <summary>
        /// In non-GxP mode New is always enabled. In GxP mode it needs reachable services plus both
        /// the save-data-files and open-in-work permissions. For example, an online GxP user who
        /// lacks DocOpenInWork sees New disabled.
        /// </summary>
        private void CommandBinding_NewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //SMPAPP-3503 GxP - We need to disable the New toolbar button if GxP services are offline
            //GxP - if GxP services are offline a data file cannot be opened + need to check user has New Object permission
            e.CanExecute = !mGxPPlugin.HasGxPMenu ||
                            (GxPIsOnline() && mGxPPlugin.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission) &&
                             mGxPPlugin.HasUserPermission(SMPAdminPermissions.DocOpenInWork));
        }

        /// <summary>
        /// Unlike New, Open has no non-GxP shortcut. It requires both a logged-in user and a true
        /// result from the GxP online check.
        /// </summary>
        private void CommandBinding_OpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //a file can only be opened if user logged into Commander - non-GxP scenario
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserLoggedIn
                           && GxPIsOnline();
        }

        /// <summary>
        /// mIsFileSaving is set before saving so other handlers in the window can tell a save from
        /// an open, which resets it to false. SaveDocument(false) is plain Save.
        /// </summary>
        private void CommandBinding_SaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mIsFileSaving = true;
            ApplicationController.ApplicationController.DocumentController.SaveDocument(false);
        }

        /// <summary>
        /// SaveDocument(true) is Save As. After it returns, the user's default permissions are
        /// re-evaluated and the GxP information is refreshed, because the document may now be a
        /// different file.
        /// </summary>
        private void CommandBinding_SaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mIsFileSaving = true;
            ApplicationController.ApplicationController.DocumentController.SaveDocument(true);
            ApplicationController.ApplicationController.DocumentController.CommandController.CheckUserDefaultPermission(mIsUserLoggedIn);

            // SMPAPP - 1630
            // Refresh GxP information of the saved document
            ApplicationController.ApplicationController.DocumentController.RefreshGxPInfo();

        }

        /// <summary>
        /// Print All is disabled while the print manager reports a job in progress, which prevents
        /// overlapping print operations.
        /// </summary>
        private void PrintAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPrintEnabled &&
                    !mSMPPrintManager.PrintingInProgress;
        }

        private void CommandBinding_PrintAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PrintPreviewAll(PrintRequestType.Print);
        }

        private void CommandBinding_PrintAllPDFExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PrintPreviewAll(PrintRequestType.Pdf);
        }
        
        /// <summary>
        /// PDF printing adds a third condition: a PDF writer must be installed, as reported by
        /// PrintUtility.
        /// </summary>
        private void PrintAllPDF_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPrintEnabled &&
                !mSMPPrintManager.PrintingInProgress && PrintUtility.IsPdfWriterInstalled();
        }

        /// <summary>
        /// Uses the same condition as Print All, so preview and print are enabled and disabled
        /// together.
        /// </summary>
        private void PrintPreviewAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPrintEnabled &&
                !mSMPPrintManager.PrintingInProgress;
        }

        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowApplicationHelp();
        }

        private void CommandBinding_PrintPreviewAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PrintPreviewAll(PrintRequestType.Preview);
        }

        /// <summary>
        /// The out-of-memory warning is shown only while the main window is enabled. If a modal
        /// dialog has disabled the main window, the failure passes silently and printing continues
        /// without the audit trail.
        /// </summary>
        private void HandlePrintAuditTrailImageOutOfMemory()
        {
            if (Application.Current.MainWindow.IsEnabled)
            {
                MessageBox.Show(Application.Current.MainWindow,
                    SoftMaxProApp.Properties.Resources.PrintAuditTrailImageOutOfMemory,
                    SoftMaxProApp.Properties.Resources.SoftMaxPro,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

            }
        }

        /// <summary>
        /// The shared path for Print, PDF and Preview. In GxP mode a dirty document stops printing.
        /// Otherwise, statements and the audit trail are rendered into the print manager, and then
        /// the selected pane and request type are handed over.
        /// </summary>
        private void PrintPreviewAll(PrintRequestType printRequestType)
        {
            //SMPAPP-1113
            //Audit trail print : Provide save dialog if the data is not saved.
            if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).HasGxPMenu &&
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDirty)
            {
                // The user's answer to the save prompt is not used. Printing stops whichever
                // button is pressed, so the user has to save and then issue the print command
                // again.
                SaveDocumentPriorToPrintMessage();
                return;
            }

             // The GxP plugin is looked up again for each access rather than cached in a local
             // variable.
             if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).HasGxPMenu)
            {
                if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin)
                    .GetSoftMaxProStatementData()
                    .Count() > 0)
                {
                    // Statements are rendered only when the plugin reports at least one statement
                    // record. The result is cast to RenderTargetBitmap for the print manager.
                    mSMPPrintManager.StatementImage = (RenderTargetBitmap)PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).PrintStatements();
                }
                try
                {
                    double[] auditTrailImagePageBreaks;
                    // The audit-trail render also returns, through the out parameter, the
                    // page-break positions that the print manager uses to split the image across
                    // pages.
                    mSMPPrintManager.AuditTrailImage = (RenderTargetBitmap)PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).PrintAuditTrail(out auditTrailImagePageBreaks);
                    mSMPPrintManager.AuditTrailImagePageBreaks = auditTrailImagePageBreaks;
                }
                catch (OutOfMemoryException)
                {
                    
                    // A large audit trail can exhaust memory while rendering. Both the image and
                    // its page breaks are cleared together so the print manager never holds breaks
                    // without an image, and the print request below still goes ahead.
                    mSMPPrintManager.AuditTrailImage = null;
                    mSMPPrintManager.AuditTrailImagePageBreaks = null;

                    HandlePrintAuditTrailImageOutOfMemory();
                }

            }
            // The `as` cast leaves PrintingDocumentPane null when the selected tab item is not a
            // DocumentPane.
            mSMPPrintManager.PrintingDocumentPane = mSelectedTabGroupPane.SelectedItem as DocumentPane;
            var printRequest = new PrintRequest { RequestType = printRequestType };
            mSMPPrintManager.DoPrintOperation(printRequest);
        }

        /// <summary>
        /// Builds a Yes/No/Cancel prompt from resource strings and returns the user's choice.
        /// string.Format is given no arguments, so the resource text is used as it stands under the
        /// current culture.
        /// </summary>
        private ConfirmResponse SaveDocumentPriorToPrintMessage()
        {
            string message =
              string.Format(CultureInfo.CurrentCulture,
                  ResourceHelper.GetString("SaveDataFileBeforePrintMessage"));

            string applicationName = ResourceHelper.GetString("SoftMaxPro");

            return NotifyOrConfirm(new NotificationParameters(applicationName, message, ConfirmationOption.YesNoCancel));

        }

        /// <summary>
        /// Advanced print needs a print selection to be enabled and the user to hold the
        /// edit-print-options permission.
        /// </summary>
        private void AdvancePrint_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPrintSelectedEnabled &&
                mGxPPlugin.HasUserPermission(SMPAdminPermissions.EditPrintOptionsPermission);
        }

        /// <summary>
        /// Builds the section tree for the advanced print dialog. GxP statements and the audit
        /// trail go first, followed by the plugin print sections that can produce a bitmap. The
        /// tree and the prepared print manager are then passed to the modal dialog.
        /// </summary>
        private void CommandBinding_AdvancePrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //SMPAPP-1113
            //Audit trail print : Provide save dialog if the data is not saved.
            if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).HasGxPMenu &&
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDirty)
            {
                SaveDocumentPriorToPrintMessage();
                return;
            }

            var advancePrintViewModel = new AdvancePrintViewModel(ApplicationController.ApplicationController.DocumentController.SelectedDocument);
            if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).HasGxPMenu)
            {

                #region Statements

                // sectionsCount is the insert position that keeps the GxP sections at the top in a
                // fixed order. With statements, Statements goes at index 0 and Audit Trail at
                // index 1; without them, Audit Trail goes at index 0.
                int sectionsCount = 0;

                if (PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin)
                    .GetSoftMaxProStatementData()
                    .Count() > 0)
                {
                    mSMPPrintManager.StatementImage = (RenderTargetBitmap)PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).PrintStatements();

                    // The Statements section starts unselected when the document locks statement
                    // printing, but it stays enabled.
                    var statements = new TreeViewSection { Name = "Statements", IsEnabled = true, IsSectionSelected = !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsStatementPrintLocked };
                    
                    advancePrintViewModel.DocumentTreeView.DocumentContent.Insert(sectionsCount,statements);
                    sectionsCount++;
                }

                #endregion

                #region Audit trail

                try
                {
                    double[] auditTrailImagePageBreaks;
                    mSMPPrintManager.AuditTrailImage = (RenderTargetBitmap) PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.PluginManager.GxPPlugin).PrintAuditTrail(out auditTrailImagePageBreaks);
                    mSMPPrintManager.AuditTrailImagePageBreaks = auditTrailImagePageBreaks;
                }
                catch (OutOfMemoryException)
                {

                    // As in the print-all path, a render that runs out of memory clears the image
                    // and breaks, and the audit-trail section is still added below.
                    mSMPPrintManager.AuditTrailImage = null;
                    mSMPPrintManager.AuditTrailImagePageBreaks = null;

                    HandlePrintAuditTrailImageOutOfMemory();
                }

                // The audit-trail section is inserted even when rendering failed. It starts
                // unselected when the document locks audit-trail printing.
                var auditTrailSection = new TreeViewSection { Name = SoftMaxProApp.Properties.Resources.GxPAuditTrail, IsEnabled = true, IsSectionSelected = !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsAuditTrailPrintLocked };
                advancePrintViewModel.DocumentTreeView.DocumentContent.Insert(sectionsCount, auditTrailSection);

                #endregion
            }

            // Plugin sections are appended after the GxP entries and start selected. Sections that
            // cannot supply a bitmap are left out of the tree.
            IEnumerable<IPrintSection> printSections = ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.PrintSection.GetPrintSections();
            if (printSections != null)
            {
                foreach (IPrintSection section in printSections)
                {
                    if (section.CanGetBitmapForPrinting())
                    {
                        var pluginsSection = new TreeViewSection { Name = section.DisplayName, IsEnabled = true, IsSectionSelected = true };

                        advancePrintViewModel.DocumentTreeView.DocumentContent.Add(pluginsSection);
                    }
                }
            }
            mSMPPrintManager.PrintingDocumentPane = mSelectedTabGroupPane.SelectedItem as DocumentPane;
            var advancedPrintDialog = new AdvancePrintDialog(advancePrintViewModel,mSMPPrintManager);
            // The modal dialog drives printing through mSMPPrintManager. The dialog and then the
            // view model are disposed once it closes.
            advancedPrintDialog.ShowDialog();
            advancedPrintDialog.Dispose();
            advancePrintViewModel.Dispose();
        }

        private void CommandBinding_PrintingOptionsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The header/footer view model is constructed from the document's own instance, so the
            // dialog edits a separate object until the commit below.
            var headerAndFooterViewModel =
                new CustomizableHeaderAndFooterViewModel(
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument.CustomizableHeaderAndFooterViewModel);

            // Here `enabled` has the straightforward meaning: true only when the document is
            // unlocked, unsigned and editable. This is the opposite sense from the variable of the
            // same name in the auto-save and auto-export handlers.
            var enabled = !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsLocked &&
                !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDocumentSigned &&
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable();

            var smpPrintingOptions = new PrintingOptionSelectionDialog(headerAndFooterViewModel, enabled);

            //Created with the intention of preventing the unsaved settings to be implemented in the datapersistence layer
            if (smpPrintingOptions.ShowDialog() == true)
            {
                // Print options reach the document only when the user accepts the dialog.
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.CommitEditedPrintOptions(headerAndFooterViewModel);
            }
            smpPrintingOptions.Dispose();
        }

        /// <summary>
        /// Requires a selected document, which the Executed handler above dereferences without a
        /// null check.
        /// </summary>
        private void PrintingOptions_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.SelectedDocument != null &&
                mGxPPlugin.HasUserPermission(SMPAdminPermissions.EditPrintOptionsPermission);
        }

        /// <summary>
        /// The command parameter selects a data file or a protocol, defaulting to a data file.
        /// mIsFileSaving is cleared so later handling treats this as an open rather than a save.
        /// </summary>
        private void CommandBinding_OpenExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mIsFileSaving = false;
			FileCommandType fileType = FileCommandType.DataFile;
			if (e.Parameter != null)
			{
				fileType = (FileCommandType)e.Parameter;
			}
			var selection = new FileSelection();
			
			switch (fileType)
			{
				case FileCommandType.DataFile:
					// The open call's result is passed to ShowOpenFileResult for reporting to the
					// user.
					ShowOpenFileResult(ApplicationController.ApplicationController.DocumentController.OpenedDocuments.OpenDataFile());
					break;
				case FileCommandType.Protocol:
					ShowOpenFileResult(ApplicationController.ApplicationController.DocumentController.OpenedDocuments.OpenProtocolFile());
					break;
			}
            //Auto save system is taking reference of the recent opened file from GxPDocumentAccessor.LastSavedUrl which is set during this OpenFile() method
            //We expect the application should auto save only when we find a opened file. if the document pane is null then we are  not saving any thing. 
            //If we try to save a new document it will fail saying new document cannot be saved automatically
            //Once the control comes to error coder we are setting the last save URL to null.
            if (!ApplicationController.ApplicationController.DocumentController.AutoSaveDocument(null))
            {
                // When auto-save cannot be set up for the document that was just opened, that
                // document is closed rather than left open without auto-save.
                ApplicationController.ApplicationController.DocumentController.CloseDocument(ApplicationController.ApplicationController.DocumentController.SelectedDocument);
            }
            else
            {
                // GxP information is refreshed only when the selected document is a concrete
                // Document, because RefreshGxPInfo takes that type.
                if (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null && ApplicationController.ApplicationController.DocumentController.SelectedDocument is Document)
                {
                    ApplicationController.ApplicationController.DocumentController.RefreshGxPInfo(ApplicationController.ApplicationController.DocumentController.SelectedDocument as Document);
                }
            }
            // Permissions are re-evaluated after every open attempt, whether it succeeded or not.
            ApplicationController.ApplicationController.DocumentController.CommandController.CheckUserDefaultPermission(mIsUserLoggedIn);
        }

        /// <summary>
        /// Importing legacy files requires GxP mode, the import-legacy permission and reachable GxP
        /// services.
        /// </summary>
        private void CommandBinding_OpenLegacyCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mGxPPlugin.HasGxPMenu
                && mGxPPlugin.HasUserPermission(SMPAdminPermissions.DocImportLegacy)
                && ApplicationController.ApplicationController.DocumentController.CanPerformGxPServiceAction(false);
            //if GxP services are offline a data file cannot be opened
        }

        private void CommandBinding_OpenLegacyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mIsFileSaving = false;
            var viewModel = new ImportLegacyFilesViewModel(mGxPPlugin);
            Window importFiles = new ImportLegacyFilesDialog(viewModel);
            // Setting Owner makes the import dialog modal to this window and keeps it in front of
            // it.
            importFiles.Owner = this;

            //Created with the intention of preventing the unsaved settings to be implemented in the datapersistence layer
            if (importFiles.ShowDialog() == true)
            {
                //Write legacy file(s) import activity to Audit Log

                try
                {
                    // The imported and not-imported file lists from the dialog are recorded in one
                    // audit message. An audit failure is logged as an error and not rethrown, so
                    // the import itself stands.
                    ApplicationController.ApplicationController.DocumentController.AuditLog.Audit(
                        new ImportLegacyDocumentsAuditMessage(viewModel.ImportedFiles, viewModel.NotImportedFiles));
                }
                catch (Exception err)
                {
                    SmpLogger.Trace(TraceEventId.Error, "[SoftMaxPro] AuditLog Error", err.Message);
                }

                // The lists are cleared after auditing so the view model holds no stale file
                // names.
                viewModel.ImportedFiles.Clear();
                viewModel.NotImportedFiles.Clear();
            }
        }

        /// <summary>
        /// Close is routed through the pane's own close command, so the pane's normal closing
        /// handling runs. If the selected tab item is not a ContentPane, nothing happens.
        /// </summary>
        private void CommandBinding_CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var contentPane = mSelectedTabGroupPane.SelectedItem as ContentPane;

            if (contentPane != null)
            {
                contentPane.ExecuteCommand(ContentPaneCommands.Close);
            }
        }

        /// <summary>
        /// A selected document blocks Save in any of these cases: it is signed and unchanged, it is
        /// locked, or its state is not editable. For example, a signed document with pending edits
        /// passes this check and falls through to the command-controller flags.
        /// </summary>
        private void CommandBinding_SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null)
            {
                if ((ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDocumentSigned &&
                    !ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsDirty) ||
                     (ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsLocked) ||
                    (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.IsEditable()))
                {
                    // can not be saved if signed and unchanged
                    // can not be saved if it is locked or under review / approval / rejection
                    //SMPAPP-10313 Signed documents cannot be edited, therefore cannot be saved
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentSaveOrCloseEnabled
                && ApplicationController.ApplicationController.DocumentController.CommandController.IsSaveButtonEnabled;
        }

        /// <summary>
        /// Save As requires reachable GxP services as well as the controller's save-or-close and
        /// Save As flags.
        /// </summary>
        private void CommandBinding_SaveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //if GxP services are offline then protocol and data files are not allowed to be saved
            e.CanExecute = GxPIsOnline()
                && ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentSaveOrCloseEnabled
                && ApplicationController.ApplicationController.DocumentController.CommandController.IsSaveAsButtonEnabled;
        }

        /// <summary>
        /// Close uses the same save-or-close flag that gates Save and Save As.
        /// </summary>
        private void CommandBinding_CloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController
                .IsDocumentSaveOrCloseEnabled;
        }

        /// <summary>
        /// The add-note and add-plate commands are forwarded unchanged to the new-section ribbon
        /// group, which owns their logic.
        /// </summary>
        private void CommandBinding_AddNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newSectionRibbonGroup.CommandBindingAddNoteExecuted(sender, e);
        }

        private void CommandBindingAddPlateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            newSectionRibbonGroup.CommandBindingAddPlateExecuted(sender, e);
        }

        private void CommandBindingAddPlateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            newSectionRibbonGroup.CommandBindingAddPlateCanExecute(sender, e);
        }

        //SMPAPP-2121: Add commandBinding for NVRAM update
        private void CommandBinding_NvramUpdate(object sender, ExecutedRoutedEventArgs e)
        {
            // The NVRAM update is delegated entirely to the read controller.
            ApplicationController.ApplicationController.DocumentController.ReadController.NvramUpdate();
        }

        /// <summary>
        /// Plain export is available only for data documents, never for protocols.
        /// </summary>
        private void CommandBinding_ExportCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsExportCommandEnabled
                && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null
                    && ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentType == DocumentType.Data;
        }

        /// <summary>
        /// The GxP data export and protocol export below differ only in the required document type.
        /// Both need GxP mode and the save-data-files permission.
        /// </summary>
        private void CommandBinding_ExportDataCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mGxPPlugin.HasGxPMenu 
                && mGxPPlugin.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission) 
                    && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null 
                        && ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentType == DocumentType.Data;
        }

        private void CommandBinding_ExportProtocolCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mGxPPlugin.HasGxPMenu
                && mGxPPlugin.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission)
                    && ApplicationController.ApplicationController.DocumentController.SelectedDocument != null
                        && ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentType == DocumentType.Protocol;
        }

        /// <summary>
        /// Auto-export is gated on the save-or-close flag as well, so the button is not offered
        /// while a file is closing.
        /// </summary>
        private void ShowAutoExportDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //Work around to do not show the save or close button in case if the file is closed
            //When attempted to close also seen that there is a open file, hence to resolve this issue using file closing property.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentSaveOrCloseEnabled
                && ApplicationController.ApplicationController.DocumentController.CommandController.IsAutoExportButtonEnabled
                    && mGxPPlugin.HasUserPermission(SMPAdminPermissions.ChangeAutoExportPermission);
        }

        /// <summary>
        /// Auto-save adds the GxP online check on top of the controller flags and the
        /// change-autosave permission.
        /// </summary>
        private void ShowAutoSaveDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //Work around to do not show the save or close button in case if the file is closed
            //When attempted to close also seen that there is a open file, hence to resolve this issue using file closing property.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentSaveOrCloseEnabled
                && ApplicationController.ApplicationController.DocumentController.CommandController.IsAutoSaveButtonEnabled
                    && mGxPPlugin.HasUserPermission(SMPAdminPermissions.ChangeAutosavePermission)
                        && GxPIsOnline();
        }

        private void CommandBinding_Export(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog's view model receives a Clone() of the controller's data export options
            // rather than the shared options object, together with the document controller. The
            // dialog result is not inspected here.
            var exportOptions =
               new ExportOptionsDialog(new ExportOptionsViewModel(ApplicationController.ApplicationController.DocumentController.SmpOptions.DataExportOptions.Clone() as DataExportOptions, ApplicationController.ApplicationController.DocumentController));
           
            exportOptions.ShowDialog();
            exportOptions.Dispose();
            
        }
    }
}
