/*
 * Backs a dialog that chooses a protocol file (.sprx) for releasing a document. The constructor
 * takes a snapshot of the document's status and keeps the user list that is passed to the file
 * picker. BrowseForName and CreateProtocol both first check that the document controller can
 * perform a GxP service action. BrowseForName stores the chosen selection and its resolved name,
 * which enables OK. CreateProtocol then sets that selection's status to ReleaseProtocol, so it
 * relies on an earlier BrowseForName having stored a selection.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class DocumentReleaseProtocolViewModel : NotifyPropertyChanged
    {
        private string mSelectedProtocolName;
       
        private IDocument mDocument = null;

        private List<System.Tuple<System.Guid, string, string>> mListOfUsers = null;
        private FileSelection mFileSelection = null;

        public DocumentReleaseProtocolViewModel(IDocument document, List<System.Tuple<System.Guid, string, string>> listOfUsers)
        {
            this.mDocument = document;
            // The status is read once here; later changes to the document's state are not shown by
            // CurrentStatus or CurrentStatusTranslated.
            this.CurrentStatus = document.DocumentState;
            this.mListOfUsers = listOfUsers;
        }

        public FileSelection FileSelection
        {
            get
            {
                return mFileSelection;
            }
        }

        public string CurrentStatusTranslated
        {
            get
            {
                // The enum member's name is used as the resource key; if no resource has that key,
                // ResourceManager.GetString returns null and the translated text is empty.
                return global::SoftMaxPro.ViewController.Properties.Resources.ResourceManager.GetString(this.CurrentStatus.ToString());
            }
        }

        public void CreateProtocol()
        {
            // When the controller refuses the GxP action, nothing is changed and the selection
            // keeps its previous status.
            if (IsOnline())
            {
                this.mFileSelection.Status = DocumentStatus.ReleaseProtocol;
            }
        }

        public DocumentStatus CurrentStatus
        {
            get;
            private set;
        }

        private bool IsOnline()
        {
            return this.mDocument.DocumentController.CanPerformGxPServiceAction(true);
        }

        public void BrowseForName(System.Windows.Window owner)
        {
            if (!IsOnline())
            {
                return;
            }

            // The picker is filtered to .sprx files, given the document name and data file name as
            // defaults, and passed the stored user list.
            mFileSelection = OpenSaveDialogHelper.DataPersistence.AutoSelect.GetFileSelection(owner,
                                                                                              this.mDocument.Name,
                                                                                              mDocument?.DataFileName,
                                                                                              new Collection<FileTypeFilterEntry>() { new FileTypeFilterEntry() { Description = "Protocols", Extension = "*.sprx" } },
                                                                                              true,
                                                                                              string.Empty,
                                                                                              mListOfUsers);

            // A null selection leaves the protocol name null, which keeps OK disabled.
            this.mSelectedProtocolName = mFileSelection?.ResolvedFileName;
            // IsOKEnabled is computed from the selected name, so it must be notified together with
            // the name.
            OnPropertyChanged(nameof(ProtocolNameSelected));
            OnPropertyChanged(nameof(IsOKEnabled));
        }

        public string ProtocolNameSelected
        {
            get
            {
                return this.mSelectedProtocolName;
            }
        }

        public string DocumentIsDirtyMessage
        {
            get
            {
                // The answer is a localized yes or no, taken from the document's IsDirty flag each
                // time the property is read.
                return this.mDocument.IsDirty ? Resources.Yes : Resources.No;
            }
        }

        public bool IsOKEnabled
        {
            get
            {
                // OK stays disabled until a non-empty resolved file name has been chosen.
                return !string.IsNullOrEmpty(this.mSelectedProtocolName);
            }
        }
    }
}
