/*
 * Manages two tools in the ribbon's instrument diagnostics wrap panel. It appends a log-export
 * button once, and it keeps the diagnostics-mode button's icon and caption in line with the read
 * controller's state. The constructor subscribes to ReaderDiagnosticsModeChanged and Dispose
 * detaches that handler, so updates continue until Dispose is called. Both UI-touching methods
 * re-post themselves to the WPF dispatcher when called off the UI thread. Clicking log export zips
 * the top-level files of the logger's folder, plus Apex2.Config, into a file the user chooses.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Nordanix.Controls;
using Nordanix.Controls.IInteractionServices;
using Nordanix.Controls.InteractionServices;
using Nordanix.ResourceReader;
using GALRARIX.CommonDialogs;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.Properties;
using Resources = SoftMaxPro.ViewController.Properties.Resources;
using Infragistics.Windows.Ribbon;

namespace SoftMaxPro.ViewController.ViewModel
{

    public class InstrumentDiagnosticsGroupViewModel : ViewModelControllerBase
    {
        private IDocumentController _documentController;
        private ToolHorizontalWrapPanel _wrapPanel;
        /// <summary>
        /// Reloaded from the read controller on each ExchangeDiagnosticsModeIcon call and only used
        /// inside that call.
        /// </summary>
        private Collection<IInternalReaderCommandBase> mInternalReaderCommands;
        /// <summary>
        /// Keeps AddLogExportButton from adding the button more than once; setting it back to false
        /// through IsLogExportButtonCreated lets a later call add a second button.
        /// </summary>
        private bool _isLogExportButtonCreated = false;

        public InstrumentDiagnosticsGroupViewModel(IDocumentController documentController, ToolHorizontalWrapPanel wrapPanel) : base(documentController)
        {
            _documentController = documentController;
            _wrapPanel = wrapPanel;
            _documentController.ReadController.ReaderDiagnosticsModeChanged += ReadController_DiagnosticsModeChanged;
        }

        /// <summary>
        /// Removes the event handlers from DocumentController and ReadController event handlers.
        /// </summary>
        public void Dispose()
        {
            _documentController.ReadController.ReaderDiagnosticsModeChanged -= ReadController_DiagnosticsModeChanged;
        }

        /// <summary>
        /// Get and set the state of creation of LogExport button
        /// </summary>
        public bool IsLogExportButtonCreated
        {
            get { return _isLogExportButtonCreated; }
            set { _isLogExportButtonCreated = value; }
        }

        /// <summary>
        /// Append LogExport button to the bottom of InstrumentDiagnosticsGroup
        /// Only trigger this function once on Pro7 start, check the state by bool variable
        /// </summary>
        public void AddLogExportButton()
        {
            if (!_isLogExportButtonCreated)
            {
                // Off the UI thread the call is queued with BeginInvoke and returns at once
                // without waiting. The queued call starts over from the top, so the flag is tested
                // again on the UI thread and a second queued call does nothing.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(AddLogExportButton));
                    return;
                }
                string name = "LogExport";
                ButtonTool _logExportButtonTool = new ButtonTool
                {
                    Name = name,
                    Caption = Resources.HelpLogExport,
                    LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/HelpImages/logexport.png", UriKind.RelativeOrAbsolute)),
                    ToolTip = new XamRibbonScreenTip()
                    {
                        Header = Resources.HelpLogExport,
                        Content = Resources.HelpLogExportTooltipContent,
                        FooterSeparatorVisibility = Visibility.Collapsed
                    },

                };

                // Pins the button to the large image-and-text layout within its ribbon group.
                _logExportButtonTool.SetValue(RibbonGroup.MaximumSizeProperty, RibbonToolSizingMode.ImageAndTextLarge);
                _logExportButtonTool.Click += LogExport_Click;

                _wrapPanel.Children.Add(_logExportButtonTool);
                // The flag is set only after the button has joined the panel.
                _isLogExportButtonCreated = true;
            }
        }

        /// <summary>
        /// Event handler for clicking on LogExport button.
        /// Import all the files under SMPx.Logs folder and Apex2.Config file to a Zip file and export to a user-specified location
        /// </summary>
        private void LogExport_Click(object sender, RoutedEventArgs e)
        {
            // The suggested name is "SMP_Log" followed by the current time in the form
            // _yyyyMMdd_HHmmss, and the dialog opens on the desktop.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = "SMP_Log" + DateTime.Now.ToString("_yyyyMMdd_HHmmss"),
                Filter = "Zip Files(*.zip) |*.zip | All Files(*.*) | *.* ",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            var showDlogResult = saveFileDialog.ShowDialog(Application.Current.MainWindow);
            string zipFilePath = string.Empty;
            // ShowDialog returns a nullable bool; a cancelled or closed dialog (false or null)
            // ends the handler before any file work.
            if (showDlogResult == true)
            {
                zipFilePath = saveFileDialog.FileName;
                // The extension check ignores case: "logs.Zip" is kept as is, while "logs" becomes
                // "logs.zip" and "logs.txt" becomes "logs.txt.zip".
                if (!zipFilePath.ToUpper().EndsWith(".ZIP"))
                    zipFilePath += ".zip";
            }
            else return;

            string sourceFilePath = SMPLoggerSetup.GetLogFolder();

            // Any exception while zipping, such as a missing Apex2.Config or an I/O error, is
            // logged to both SmpLogger and ExceptionLogger and then shown to the user through a
            // newly generated interaction service instead of propagating.
            try
            {
                SafelyCreateZipFromDirectory(sourceFilePath, zipFilePath);
            }
            catch (Exception ex)
            {
                SmpLogger.Error(ex.Message);
                ExceptionLogger.LogException(ex);
                DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
                IInteractionService IntService = InteractionService.Generate();
                IntService.NotifyUser(Properties.Resources.ErrorZippingLogFiles, Properties.Resources.Error);
            }
        }

        /// <summary>
        /// Custom ZipArchive creation function, to overcome the undisposed FileStream from original .Net function
        /// This function will exclude the files of which file names contains "akka"
        /// </summary>
        /// <param name="sourceDirectoryName"></param>
        /// <param name="zipFilePath"></param>
        internal void SafelyCreateZipFromDirectory(string sourceDirectoryName, string zipFilePath)
        {
            // FileMode.Create replaces an existing file at the chosen path; the using blocks
            // dispose every stream even when copying throws.
            using (FileStream fs = new FileStream(zipFilePath, FileMode.Create))
            {
                using (ZipArchive zipArchive = new ZipArchive(fs, ZipArchiveMode.Create))
                {
                    // Directory.GetFiles without a search option lists only the folder's top
                    // level, so subfolders are not zipped, and each entry is named by the bare
                    // file name, giving a flat archive. The akka test is a case-sensitive
                    // substring match on the whole path, not just the file name.
                    foreach (string filePath in Directory.GetFiles(sourceDirectoryName))
                    {
                        //Exclude all the files with containing "akka" in name
                        if (filePath.Contains("akka")) 
                            continue;
                        string filename = Path.GetFileName(filePath);
                        ZipArchiveEntry entry = zipArchive.CreateEntry(filename);
                        // Copies the file's last write time into the entry so the archive keeps
                        // the original timestamps.
                        entry.LastWriteTime = File.GetLastWriteTime(filePath);
                        // FileShare.ReadWrite allows the read while another handle still has the
                        // file open for writing, as a live log file may be.
                        using (FileStream originalFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (Stream destinationStream = entry.Open())
                            {
                                originalFileStream.CopyTo(destinationStream);
                            }
                        }
                    }

                    //Append Apex2.Config file to the Zip
                    SMPLoggerSetup.GetLogFolder();
                    // Apex2.Config is read from the all-users base directory; if it is absent,
                    // opening it throws and the exception reaches the catch in LogExport_Click.
                    string apex2Path = DirectoryLookup.GetAllUsersBaseDir + "\\Apex2.Config";
                    ZipArchiveEntry apex2Entry = zipArchive.CreateEntry(Path.GetFileName(apex2Path));
                    apex2Entry.LastWriteTime = File.GetLastWriteTime(apex2Path);
                    using (FileStream originalFileStream = new FileStream(apex2Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (Stream destinationStream = apex2Entry.Open())
                        {
                            originalFileStream.CopyTo(destinationStream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the icon of Diagnostics Mode button in Instrument Diagnostics group in ribbon.
        /// </summary>
        public void ExchangeDiagnosticsModeIcon()
        {
            // Uses the same dispatcher hand-off as AddLogExportButton, so a
            // ReaderDiagnosticsModeChanged event raised on a worker thread is queued to the UI
            // thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ExchangeDiagnosticsModeIcon));
                return;
            }
            string diagnosticsModeTag = "";
            IInternalReaderCommandsList mInternalReaderCommandsList = _documentController.ReadController.GetReaderCommandsList();
            mInternalReaderCommands = mInternalReaderCommandsList.GetCommandsList();

            if (mInternalReaderCommands == null)
                return;

            // The tag ends up as the name of the last Internal-group command, after any leading
            // separators are skipped. Example: internal commands [separator, A, B] give "B"; with
            // no internal commands the tag stays empty.
            foreach (var command in mInternalReaderCommands.Where(command => command.Group == CommandGroup.Internal).SkipWhile(command => command.IsSeparator))
            {
                diagnosticsModeTag = command.Name;
            }

            // Only the button whose Name equals the tag gets the enabled or disabled icon and
            // caption. Both loops cast every panel child to ButtonTool, so the panel must hold
            // only ButtonTool children.
            if (_documentController.ReadController.DiagnosticsModeEnabled)
            {
                foreach (ButtonTool item in _wrapPanel.Children)
                    if (item.Name == diagnosticsModeTag)
                    {
                        item.LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeEnabled.png", UriKind.RelativeOrAbsolute));
                        item.Caption = Resources.HelpDiagnosticsModeEnabled;
                    }

            }
            else if (!_documentController.ReadController.DiagnosticsModeEnabled)
            {
                foreach (ButtonTool item in _wrapPanel.Children)
                    if (item.Name == diagnosticsModeTag)
                    {
                        item.LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SoftMaxPro.ReadersCommon;component/Resources/DiagnosticsModeDisabled.png", UriKind.RelativeOrAbsolute));
                        item.Caption = Resources.HelpDiagnosticsMode;
                    }
            }
        }

        /// <summary>
        /// Raised by the read controller; forwards to ExchangeDiagnosticsModeIcon, which handles
        /// the thread hand-off itself.
        /// </summary>
        private void ReadController_DiagnosticsModeChanged(object sender, EventArgs e)
        {
            ExchangeDiagnosticsModeIcon();
        }
    }
}
