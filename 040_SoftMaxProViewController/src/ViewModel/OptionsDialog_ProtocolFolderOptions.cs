/*
 * Manages the list of protocol folders shown in the options dialog, and saving the current
 * document as the default protocol. ProtocolFolderList is one row: a folder path plus a bindable
 * selection flag. ProtocolManager seeds its list from the initial folders, or from the default
 * protocol path when there are none. It lets the user add folders through a folder browser, with
 * checks for drive roots, duplicates and read access, and remove selected rows other than the
 * first. SaveAsDefault asks the user to confirm and then writes the document twice into the
 * default protocol folder.
 */
using SoftMaxPro.ViewController.Utilities;
using SoftMaxPro.ViewController.OptionsModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Constants;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.Services.Notification;
using GALRARIX.CommonDialogs;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ProtocolFolderList : NotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get {return _isSelected;}
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Changes to the path raise no notification; only IsSelected does.
        /// </summary>
        public string FolderLocation { get; set; }
    }

    class ProtocolManager : IProtocolManager
        {
            /// <summary>
            /// Receives every message and confirmation; the constructor rejects null.
            /// </summary>
            private readonly IUser _user;
            private readonly string _defaultProtocolPath;

            /// <summary>
            /// initialFolderList must not be null, because ToArray on a null list throws
            /// ArgumentNullException. Example: ["A", "B"] gives two unselected rows, and an empty
            /// list gives one row for defaultProtocolPath.
            /// </summary>
            public ProtocolManager(IUser user, string defaultProtocolPath, IEnumerable<string> initialFolderList)
            {
                if (user == null) throw new ArgumentNullException("user");
                _user = user;
                _defaultProtocolPath = defaultProtocolPath;
                FolderList = new ObservableCollection<ProtocolFolderList>();
                FileUtilities = new FileUtilities();
                var readOnlyFolderList = initialFolderList as string[] ?? initialFolderList.ToArray();
                if (readOnlyFolderList.Any())
                {
                    foreach (var item in readOnlyFolderList)
                    {
                        FolderList.Add(new ProtocolFolderList {IsSelected = false, FolderLocation = item});
                    }
                }
                else
                {
                    FolderList.Add(new ProtocolFolderList { IsSelected = false, FolderLocation = _defaultProtocolPath });
                }
            }

            public ObservableCollection<ProtocolFolderList> FolderList { get; private set; }
            /// <summary>
            /// Defaults to a new FileUtilities and can be replaced afterwards; the directory and
            /// access checks go through it.
            /// </summary>
            internal IFileUtilities FileUtilities { get; set; }

            public void AddFolderLocation()
            {
                var folderBrowserDialog = new FolderBrowserDialog {SelectedPath = ""};

                var browserDialogResult = folderBrowserDialog.ShowDialog(Application.Current.MainWindow.Owner);

                // The checks run whether or not the dialog was confirmed, in this order: a path
                // equal to a drive root from GetLogicalDrives (such as "C:\") is refused, then a
                // path already in the list, then one failing the read-access check. A row is added
                // only when all of these pass and the dialog returned true with a non-empty path.
                if (Directory.GetLogicalDrives().Contains(folderBrowserDialog.SelectedPath))
                {
                    var notificationParameters = new NotificationParameters(ResourceHelper.GetString("RootFolderSelection"),
                                                                            ConfirmationOption.Ok,
                                                                            MessageBoxImage.Exclamation);
                    _user.NotifyOrConfirm(notificationParameters);
                }
                else if (CheckIfFolderLocationAlreadyExist(folderBrowserDialog.SelectedPath))
                {
                    var notificationParameters = new NotificationParameters(ResourceHelper.GetString("FolderLocationExist"),
                                                                            ConfirmationOption.Ok,
                                                                            MessageBoxImage.Exclamation);
                    _user.NotifyOrConfirm(notificationParameters);
                }
                else if (!FileUtilities.CheckDirectoryContentReadAccess(folderBrowserDialog.SelectedPath))
                {
                    // The access-denied message is skipped for an empty path, so an empty
                    // selection that reaches this branch ends without any message.
                    if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
                    {
                        var notificationParameters = new NotificationParameters(String.Empty, ConfirmationOption.Ok,
                            MessageBoxImage.Exclamation);
                        // The selected path is inserted into the localized FolderAccessDenied
                        // text.
                        notificationParameters.MessageText = string.Format(CultureInfo.CurrentCulture,
                                                               ResourceHelper.GetString(
                                                                   "FolderAccessDenied"),
                                                               folderBrowserDialog.SelectedPath);
                        _user.NotifyOrConfirm(notificationParameters);
                    }
                }
                else if (browserDialogResult && !string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
                {
                    FolderList.Add(new ProtocolFolderList { IsSelected = false, FolderLocation = folderBrowserDialog.SelectedPath });
                }
            }

            /// <summary>
            /// Nothing is saved unless the user answers Yes to the warning.
            /// </summary>
            public void SaveAsDefault(IDocument documentToSave)
            {
                var dialogMessage = string.Format(CultureInfo.CurrentCulture,
                                                  ResourceHelper.GetString("SaveAsDefaultProtocolWarningMessage"));
                var title = ResourceHelper.GetString("SoftMaxPro");
                var response = _user.NotifyOrConfirm(new NotificationParameters(title, dialogMessage,
                    ConfirmationSequence.YesNo, ConfirmationOption.Yes));
                if (response == ConfirmResponse.Confirmed)
                {
                    // Writes two files, first one prefixed with the reader name and then a plain
                    // one. Example: reader "R1" gives R1_Default.<ext> and Default.<ext> in the
                    // default protocol folder, where <ext> comes from the GxP plugin.
                    SaveDefaultFile(documentToSave, documentToSave.DocumentController.ReadController.ReaderName + "_");
                    SaveDefaultFile(documentToSave);
                }
            }

            /// <summary>
            /// Builds the target path as defaultProtocolPath, a separator, instrumentName,
            /// "Default." and the protocol extension, creates the folder if it is missing, and
            /// saves the document there as a protocol file.
            /// </summary>
            private void SaveDefaultFile(IDocument documentToSave, string instrumentName = "")
            {
                FileSelection selectedFileFilter = new FileSelection
                {
                    FileName = string.Format(CultureInfo.CurrentCulture, (_defaultProtocolPath+ Path.DirectorySeparatorChar + instrumentName + "Default." + PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension())),
                    FileType = SMPFileType.Protocol,
                    FileOperationResult = FileOperationResult.Save,
                    UseFilebased = true
                };
                if (!FileUtilities.DirectoryExists(_defaultProtocolPath))
                {
                    FileUtilities.CreateDirectory(_defaultProtocolPath);
                }

                documentToSave.Save(selectedFileFilter, true);
            }

            public void RemoveFolderLocation()
            {
                // Collects the indexes of selected rows but excludes index 0, so the first folder
                // is never removed. Because FolderList is enumerated in order, the indexes come
                // out ascending.
                IEnumerable<int> indexOfSelectedItemsToRemove = from tempFolderListItem in FolderList
                                                                 where tempFolderListItem.IsSelected == true
                                                                 where FolderList.IndexOf(tempFolderListItem) != 0
                                                                 select FolderList.IndexOf(tempFolderListItem);

                // ToArray runs the lazy query once before the list changes; enumerating the query
                // while removing items would modify the collection mid-enumeration.
                var tempIndexOfSelectedItemsToRemove = indexOfSelectedItemsToRemove.ToArray();
                int startIndex = tempIndexOfSelectedItemsToRemove.Count();

                // Removes from the highest index down so earlier indexes stay valid. Example: rows
                // 1 and 3 selected give [1, 3]; removing 3 and then 1 works, whereas removing 1
                // first would shift the old row 3 to index 2.
                while (startIndex > 0)
                {
                    FolderList.RemoveAt(tempIndexOfSelectedItemsToRemove.ElementAt(startIndex - 1));
                    --startIndex;
                }
            }

            /// <summary>
            /// Uses an exact, case-sensitive comparison, so "C:\Data" and "c:\data" count as
            /// different folders; the loop returns true at the first match.
            /// </summary>
            private bool CheckIfFolderLocationAlreadyExist(string folderLocation)
            {
                var duplicateFoundFlag = false;

                foreach (var folderListElement in FolderList)
                {
                    if (!folderListElement.FolderLocation.Equals(folderLocation))
                    {
                        continue;
                    }
                    duplicateFoundFlag = true;
                    break;
                }

                return duplicateFoundFlag;
            }
        }
    }
