/*
 * Exports the single selected graph section as a PNG image to a file chosen in a save dialog. The
 * CanExecute handler defers to the command controller's graph-export flag. The Executed handler
 * re-checks that one graph section is selected, expands it, asks for a file name, renders a
 * snapshot at a fixed resolution and writes the bytes to disk. It then calls SetUIOnViewController
 * on the section's UI when that UI is a SectionBase.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Infragistics.Windows.Ribbon;
using GALRARIX.Printing;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GraphSectionToolsRibbonGroup.xaml
    /// </summary>
    public sealed partial class GraphSectionToolsRibbonGroup : UserControl
    {
        /// <summary>
        /// Resolution passed to the print manager when taking the graph snapshot for export.
        /// </summary>
        private const int ExportImageResolution = 300;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the GraphSectionToolsRibbonGroup class.
        /// </summary>
        public GraphSectionToolsRibbonGroup()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event Handlers

        private void GraphExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
                return;

            SoftMaxPro.ViewController.GraphSection selectedGraphSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.GraphSection;
            if (selectedGraphSection == null) 
                return;

            // The section is expanded before the file dialog and before the snapshot below is
            // taken.
            selectedGraphSection.IsExpanded = true;

            string fileName = string.Empty;

            // Nothing is rendered or written when the dialog yields an empty path.
            if (SelectFileNameToExport(selectedGraphSection.Name, out fileName))
            {
                var selectedBaseSection = selectedGraphSection.SectionBaseUi as SectionBase;
                //Generate an image from the SnapshotPrinter
                byte[] image = PrintUtility.GetImageFromUI(SoftMaxProPrintManager.GetSnapshot(selectedGraphSection, ExportImageResolution));

                // FileMode.Create replaces any existing file at the chosen path, and the whole
                // image array is written in one call.
                var writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite));
                writer.Write(image);
                writer.Close();

                if (selectedBaseSection != null)
                {
                    selectedBaseSection.SetUIOnViewController();
                }
            }

            return;
        }

        private static bool SelectFileNameToExport(string fileName, out string exportFilePath)
        {
            // The section name is passed as the suggested file name and the filter allows only
            // .png files; string.Format with no placeholders returns the filter text unchanged.
            exportFilePath = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, fileName, string.Empty,
                                                   string.Format(CultureInfo.InvariantCulture,
                                                       "Image files (*.png)|*.png",
                                                       new object[0]), true,
                                                   string.Empty);
            // A null or empty path reports false, so the caller skips the export.
            return (!string.IsNullOrEmpty(exportFilePath));
        }
        private void GraphExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsGraphExportButtonEnabled;
        }
        #endregion
    }
}
