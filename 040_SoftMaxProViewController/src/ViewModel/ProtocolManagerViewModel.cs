/*
 * Builds a context menu that mirrors the configured protocol folders and opens whichever protocol
 * file the user clicks. It also exposes commands that add and remove folder locations, save the
 * selected document as the default, and export it as DOT text. It writes the folder list back to
 * configuration. The folder list lives in a ProtocolManager, which the constructor builds from the
 * configured locations and the document controller's default protocol folder. CreateMenuItem wires
 * every file entry's Click to ContextMenuItemClick, and Dispose(ContextMenu) detaches those
 * handlers for items one level under each top folder entry. A permission-change event from the
 * command controller re-raises IsFolderLocationEnabled so bound buttons refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.Utilities;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Protocol Manager View Model.
    /// </summary>
    public class ProtocolManagerViewModel : ViewModelControllerBase
    {
        #region Private Variable
        #region Import Region

        /// <summary>
        /// Command fields are created lazily by their property getters and reused afterwards, so
        /// each property returns the same instance every time.
        /// </summary>
        private RelayCommand _addFolderLocation;
        private RelayCommand _removeFolderLocation;
        private RelayCommand _saveAsDefault;
        /// <summary>
        /// Owns the folder list behind FolderList; the add, remove and save-as-default commands
        /// delegate to it.
        /// </summary>
        private readonly IProtocolManager _protocolManager;
        private RelayCommand _exportProtocolAsDot;

        #endregion Import Region
        /// <summary>
        /// Used for the read-access checks that decide which folders and subfolders appear in the
        /// menu.
        /// </summary>
        private IFileUtilities _fileUtility;
        #endregion Private Variable

        #region Constructor
        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="documentController"></param>
        public ProtocolManagerViewModel(IDocumentController documentController)
            : base(documentController)
        {
            _fileUtility = UtilityFactory.GetFileUtilities();
            // Only the full path strings of the configured locations are passed on, in the order
            // the configuration returns them.
            IEnumerable<string> fileInfoLocations = SettingsUtility.GetFolderLocationFromConfig().Select(info => info.FullName);
            _protocolManager = new ProtocolManager(DocumentController.User, documentController.DefaultProtocolFolder, fileInfoLocations);
            // Subscribing here keeps IsFolderLocationEnabled in step with permission changes for
            // the life of the command controller's event.
            documentController.CommandController.OnUpdatePermissionChangedEventHandler += this.CommandController_OnUpdatePermissionChangedEventHandler;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Create a menu item
        /// </summary>
        /// <returns></returns>
        public ContextMenu CreateMenuItem()
        {
            // Each readable folder location becomes a bold, size 13 top-level entry. A location
            // whose contents can't be read is left out entirely rather than shown empty.
            ContextMenu returnMenuItem = new ContextMenu();
            foreach (ProtocolFolderList protocolFolder in this.FolderList)
            {
                if (_fileUtility.CheckDirectoryContentReadAccess(protocolFolder.FolderLocation))
                {
                    DirectoryInfo directoryInfoFolderLocation = new DirectoryInfo(protocolFolder.FolderLocation);
                    MenuItem menuItemFolderLocation = new MenuItem();
                    menuItemFolderLocation.Header = directoryInfoFolderLocation.Name;
                    menuItemFolderLocation.FontSize = 13;
                    menuItemFolderLocation.FontWeight = FontWeights.Bold;
                    returnMenuItem.Items.Add(menuItemFolderLocation);
                    // The subtree is filled after the folder entry is added. A readable folder
                    // with no protocol files still appears, with no children.
                    this.CreateSubMenuItem(ref menuItemFolderLocation, directoryInfoFolderLocation);
                }
            }

            return returnMenuItem;
        }

        /// <summary>
        /// Context Menu item click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The Tag holds the full file path that CreateSubMenuItem stored on each file entry;
            // folder entries carry no Tag and get no Click handler.
            MenuItem menuItem = sender as MenuItem;
            FileSelection selection = new FileSelection();
            selection.FileName = menuItem.Tag as string;
            selection.UseFilebased = true;

            // The selection is marked file-based before it is handed to the opened-documents
            // collection. The second argument is passed as true here.
            FileSelection result = DocumentController.OpenedDocuments.OpenProtocolOrDataFile(selection,true);

            // Listeners receive the FileSelection returned by the open call, not the one built
            // above.
            if (FileOpenResult != null)
                FileOpenResult(this, result);

            // When AutoSaveDocument reports false, the currently selected document is closed right
            // after opening.
            if (!DocumentController.AutoSaveDocument(null))
            {
                DocumentController.CloseDocument(DocumentController.SelectedDocument);
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Update the module along folder
        /// </summary>
        /// <param name="mainMenuItem"></param>
        /// <param name="directoryInfoFolderLocation"></param>
        private void CreateSubMenuItem(ref MenuItem mainMenuItem, DirectoryInfo directoryInfoFolderLocation)
        {
            //Get all Subdirectories
            foreach (DirectoryInfo item in directoryInfoFolderLocation.GetDirectories())
            {
                // A subfolder item is created for every subdirectory but is attached to the parent
                // only if one of the branches below adds it.
                MenuItem menuItem = new MenuItem();
                // Subfolders whose contents can't be read are skipped along with everything
                // beneath them.
                if (_fileUtility.CheckDirectoryContentReadAccess(item.FullName))
                {
                    //Get all the File.
                    IEnumerable<FileInfo> files = item.GetFiles().Where(tempGetFile =>
                        tempGetFile.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture) == ".spr" ||
                        tempGetFile.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture) == "." + PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension().ToLower(System.Globalization.CultureInfo.CurrentCulture));
                    // If the folder directly holds a matching file, it is always added, and the
                    // recursion fills in its files and deeper folders.
                    if (files.Count() > 0)
                    {
                        this.CreateSubMenuItem(ref menuItem, item);
                        menuItem.Header = item.Name;
                        menuItem.FontSize = 11;
                        menuItem.FontWeight = FontWeights.Normal;
                        mainMenuItem.Items.Add(menuItem);
                    }
                    else if (item.GetDirectories().Length != 0)
                    {
                        this.CreateSubMenuItem(ref menuItem, item);
                        if (menuItem.HasItems)
                        {
                            menuItem.Header = item.Name;
                            menuItem.FontSize = 11;
                            menuItem.FontWeight = FontWeights.Normal;
                            mainMenuItem.Items.Add(menuItem);
                        }
                    }
                }
            }

            // Files in the current folder are listed after its subfolders. Only extensions
            // matching ".spr" or the GxP plugin's protocol extension, compared lower-cased, become
            // entries.
            foreach (FileInfo item in directoryInfoFolderLocation.GetFiles())
            {
                // An access, security or I/O failure on one file is logged at debug level and only
                // skips that file; the remaining files are still listed.
                try
                {
                    if (item.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture) == ".spr" ||
                        item.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture) == "." + PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension().ToLower(System.Globalization.CultureInfo.CurrentCulture))
                    {
                        MenuItem fileMenuItem = new MenuItem();
                        // The header drops the extension; for "Assay.SPR" the name length 9 minus
                        // extension length 4 leaves "Assay".
                        fileMenuItem.Header = item.Name.Substring(0, item.Name.Length - item.Extension.Length);
                        // The full path is kept on the item so ContextMenuItemClick can open it.
                        fileMenuItem.Tag = item.FullName;
                        fileMenuItem.Click += this.ContextMenuItemClick;
                        fileMenuItem.FontSize = 11;
                        fileMenuItem.FontWeight = FontWeights.Normal;
                        mainMenuItem.Items.Add(fileMenuItem);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    LoggerFactory.Logger.Debug("Getting file information : " + item.Name);
                    LoggerFactory.Logger.Debug(ex.Message);
                }
                catch (System.Security.SecurityException ex)
                {
                    LoggerFactory.Logger.Debug("Getting file information : " + item.Name);
                    LoggerFactory.Logger.Debug(ex.Message);
                }
                catch (IOException ex)
                {
                    LoggerFactory.Logger.Debug("Getting file information : " + item.Name);
                    LoggerFactory.Logger.Debug(ex.Message);
                }
            }
        }

        /// <summary>
        /// Dispose the menu item from context menu.
        /// </summary>
        /// <param name="contextMenu"></param>
        public void Dispose(ContextMenu contextMenu)
        {
            // Walks only the top-level folder entries and their immediate children, removing the
            // ContextMenuItemClick handler from each.
            if (contextMenu != null)
            {
                foreach (MenuItem menuItemFolderLocation in contextMenu.Items)
                {
                    if (menuItemFolderLocation.Items.Count > 0)
                    {
                        foreach (MenuItem menuItemExecuteFile in menuItemFolderLocation.Items)
                        {
                            menuItemExecuteFile.Click -= new RoutedEventHandler(ContextMenuItemClick);
                        }
                    }
                }
            }
        }
        #endregion Private Methods

        #region Public Properties
        public bool IsOkClicked { get; set; }
        /// <summary>
        /// Exposes the manager's collection directly, so additions and removals made through the
        /// commands reach bindings without extra notification.
        /// </summary>
        public ObservableCollection<ProtocolFolderList> FolderList
        {
            get
            {
                return _protocolManager.FolderList;
            }
        }

        /// <summary>
        /// Command for Add Folder location
        /// </summary>
        public ICommand AddFolderLocationCommand
        {
            get
            {
                if (null == _addFolderLocation)
                {
                    _addFolderLocation = new RelayCommand(param => _protocolManager.AddFolderLocation());
                }

                return _addFolderLocation;
            }
        }

        /// <summary>
        /// Command to Remove folder location
        /// </summary>
        public ICommand RemoveFolderLocationCommand
        {
            get
            {
                if (null == _removeFolderLocation)
                {
                    // Removal is enabled only when CanExecuteRemoveFolderLocationCommand finds a
                    // removable selected entry.
                    _removeFolderLocation = new RelayCommand(param => _protocolManager.RemoveFolderLocation(),
                                                             param => CanExecuteRemoveFolderLocationCommand());
                }

                return _removeFolderLocation;
            }
        }

        public ICommand ExportProtocolAsDot
        {
            get
            {
                if (null == _exportProtocolAsDot)
                {
                    _exportProtocolAsDot = new RelayCommand(
                        o =>
                        {
                            string filePath = string.Empty;
                            // The dialog is filtered to DOT files and suggests the selected
                            // document's name plus ".dot".
                            if (DocumentController.User.GetSaveFileName("Dot|*.dot", out filePath, DocumentController.SelectedDocument.Name + ".dot"))
                            {
                                // Adds the extension when the chosen path lacks it; a path of
                                // "Plate1" is written as "Plate1.dot".
                                if (!filePath.EndsWith(".dot"))
                                {
                                    filePath = filePath + ".dot";
                                }
                                // The file content is the document's Graphviz text, and an
                                // existing file at that path is overwritten.
                                System.IO.File.WriteAllText(filePath, DocumentController.SelectedDocument.GetGraphVizRepresentation());
                            }
                        }
                        , o => DocumentController.SelectedDocument != null);
                }

                return _exportProtocolAsDot;
            }
        }

        /// <summary>
        /// Command to Save as Default command
        /// </summary>
        public ICommand SaveAsDefaultCommand
        {
            get
            {
                if (null == _saveAsDefault)
                {
                    // Saves whichever document is selected when the command runs, not when it was
                    // created.
                    _saveAsDefault = new RelayCommand(param => _protocolManager.SaveAsDefault(DocumentController.SelectedDocument),
                                                      param => CanExecuteSaveAsDefaultCommand());
                }

                return _saveAsDefault;
            }
        }

        /// <summary>
        /// Is add/Remove folder location buttons enabled
        /// </summary>
        public bool IsFolderLocationEnabled
        {
            get
            {
                // Read from the command controller on every access; the permission handler below
                // raises the change so the UI re-reads it.
                return DocumentController.CommandController.IsProtocolFolderLocationEnabled;
            }
        }


        /// <summary>
        /// To check whether Remove Folder Location command can be executed
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteRemoveFolderLocationCommand()
        {
            // The first folder in the list never counts. With folders [A, B], selecting only A
            // gives false, and selecting B gives true.
            IEnumerable<ProtocolFolderList> isSelected = FolderList.Where(tempFolderListItem =>
                                                                          tempFolderListItem.IsSelected &&
                                                                          FolderList.IndexOf(tempFolderListItem) != 0);


            return isSelected.Any();
        }

        /// <summary>
        /// To enable or disable Save As Default option
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteSaveAsDefaultCommand()
        {
            // Three conditions must all hold: the user has the default permission, a document is
            // selected, and the GxP plugin grants SMPAdminPermissions.None.
            if (!DocumentController.CommandController.IsUserHasDefaultPermission)
                return false;
            return DocumentController.SelectedDocument != null && PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasUserPermission(SMPAdminPermissions.None);
        }
        #endregion Public Properties

        #region Save and Load
        public void SaveDataToConfig()
        {
            // Clearing first means the configuration ends up with exactly the current list, in
            // display order, with removed folders gone.
            SettingsUtility.ClearFolderLocationInConfig();

            List<FileInfo> list = new List<FileInfo>();
            foreach (ProtocolFolderList item in FolderList)
            {
                // Each folder path is wrapped in a FileInfo only because the settings API takes
                // that type.
                list.Add(new FileInfo(item.FolderLocation));
            }
            SettingsUtility.SetFolderLocationToConfig(list.ToArray());
        }
        #endregion Save and Load

        private void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            OnPropertyChanged("IsFolderLocationEnabled");
        }
        /// <summary>
        /// Raised after a protocol file is opened from the context menu, carrying the open result.
        /// </summary>
        public delegate void OpenFileResultProtocolManagerEventHandler(object sender, FileSelection args);
        public event OpenFileResultProtocolManagerEventHandler FileOpenResult;
    }
}
