/*
 * Handles the template commands of a ribbon group: open the template editor, copy, paste, paste
 * with new groups, export and import. Each CanExecute handler mirrors one flag or permission from
 * the shared command controller. Each Executed handler first passes the command controller's
 * selection check, then works on the single selected section or on its experiment. Copy, export
 * and import act only when that section is a PlateSection and do nothing otherwise. Export and
 * import get a path from the file-dialog helper first, and an empty path ends the command.
 */
namespace SoftMaxProApp.Ribbon
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ApplicationController = SoftMaxPro.ApplicationController;
    using Enums = SoftMaxPro.Enums;
    using Utilities = SoftMaxPro.Utilities;
    using ViewController = SoftMaxPro.ViewController;

    /// <summary>
    /// Interaction logic for PlateOrCuvetteTemplateActionsRibbonGroup.xaml
    /// </summary>
    public partial class PlateOrCuvetteTemplateActionsRibbonGroup : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlateOrCuvetteTemplateActionsRibbonGroup" /> class.
        /// </summary>
        public PlateOrCuvetteTemplateActionsRibbonGroup()
            : base()
        {
            this.InitializeComponent();
        }

        private void CommandBindingTemplate(object sender, ExecutedRoutedEventArgs e)
        {
            // When the command controller's selection check fails, the handler returns silently;
            // the same guard opens every Executed handler in this class.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.TemplateEditor();
        }

        private void CanExecuteTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTemplateEditorEnabled;
        }

        private void CanExecutePasteTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTemplatePasteEnabled;
        }

        private void CanExecutePasteSpecialTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTeamplatePasteWithNewGroupsEnabled;
        }

        private void CanExecuteImportTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTemplateImportEnabled;
        }

        private void CanExecuteExportTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export requires the default permission alone.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission;
        }

        private void CanExecuteCopyTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            // True when either permission holds, so a guest user can copy a template but cannot
            // export one.
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission || ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;
        }

        /// <summary>
        /// Handles command binding 'Copy Template ' Executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandBindingCopyTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            // A section of any other type passes the guard but copies nothing.
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection is ViewController.PlateSection plateSection)
            {
                plateSection.CopyTemplate();
            }
        }

        /// <summary>
        /// Handles command binding 'Paste Template' Executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandBindingPasteTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike copy, paste goes to the selected experiment cast to ExperimentSection, not to
            // the single section itself.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }
            (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment as ViewController.ExperimentSection).PasteTemplate();
        }

        /// <summary>
        /// Commands the binding paste special template executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBindingPasteSpecialTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This is the same guard as plain paste; the experiment then pastes through
            // PasteTemplateWithGroupSection instead.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }
            (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment as ViewController.ExperimentSection).PasteTemplateWithGroupSection();
        }

        /// <summary>
        /// Handles command binding 'Export Template' Executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandBindingExportTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            string exportFilePath = string.Empty;
            // The && short-circuits, so the save dialog opens only for a PlateSection and suggests
            // that section's export file name. ExportTemplate runs only if a non-empty path comes
            // back.
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection is ViewController.PlateSection plateSection && SelectFileNameToExport(plateSection.GetExportTemplateFileName(), out exportFilePath))
            {
                plateSection.ExportTemplate(exportFilePath);
            }
        }

        private static bool SelectFileNameToExport(string fileName, out string exportFilePath)
        {
            // Builds a two-entry filter from the extensions registered for export and Excel files.
            // With extensions E and X it reads "Text files (*.E)| *.E|Excel files (*.X)| *.X".
            // InvariantCulture keeps the formatting independent of the user's locale.
            string filter = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Text files (*.{0})| *.{0}|Excel files (*.{1})| *.{1}", ViewController.DocumentController.GetExtensionForFileType(Enums.SMPFileType.ExportFile), ViewController.DocumentController.GetExtensionForFileType(Enums.SMPFileType.ExcelFile));
            exportFilePath = Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, fileName, string.Empty, filter, true, string.Empty);

            // A null or empty dialog result yields false, which stops the export.
            return !string.IsNullOrEmpty(exportFilePath);
        }

        /// <summary>
        /// Handles command binding 'Import Template' Executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandBindingImportTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            // The file dialog opens before the section type is checked, so for a non-plate section
            // the chosen file is then ignored.
            string importFile = GetFileNameToImport();

            if (!string.IsNullOrEmpty(importFile))
            {
                ViewController.PlateSection plateSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as ViewController.PlateSection;
                // The null-conditional call skips the read when the section is not a PlateSection.
                plateSection?.ReadTemplateDataFromFile(importFile);
            }
        }

        private static string GetFileNameToImport()
        {
            // The import filter lists .txt files only; the caller treats a null or empty result as
            // no file chosen.
            return Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, string.Empty, string.Empty, "Text Files (*.txt)|*.txt", false, string.Empty);
        }

        private static string GetFileExtension(Enums.SMPFileType fileType)
        {
            // Prefixes a dot to the registered extension, so an extension E becomes ".E".
            return "." + ViewController.DocumentController.GetExtensionForFileType(fileType);
        }
    }
}
