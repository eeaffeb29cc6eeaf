using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.Utilities;
using System.Collections.ObjectModel;
using System.Windows;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Offers the document's allowed next states for its current status and writes the chosen one
    /// back.
    /// </summary>
    public class DocumentStatusViewModel : NotifyPropertyChanged
    {

        private SMPAdminPermissions mPermissions;
        private DocumentState mSelectedNextStatus;
        private IDocument mDocument = null;


        private ObservableCollection<DocumentState> mNextPossibleStatus = new ObservableCollection<DocumentState>();

        public DocumentStatusViewModel(IDocument document, SMPAdminPermissions permissions)
        {
            this.mDocument = document;
            this.CurrentStatus = document.DocumentState;
            this.mPermissions = permissions;
        }

        /// <summary>
        /// Sets the current state to the document
        /// </summary>
        public void SetStatusToDocument()
        {
            // Throws when nothing is selected, which happens when no transition exists.
            this.mDocument.DocumentState = this.SelectedNextStatus.State;
        }

        /// <summary>
        /// Current status of document
        /// </summary>
        public DocumentStatus CurrentStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Current status of document as translated resource
        /// </summary>
        public string CurrentStatusTranslated
        {
            get
            {
                return CurrentStatus.DisplayName();
            }
        }

        /// <summary>
        /// Checks, if the selected status requires an audit message
        /// </summary>
        private bool AuditRequired
        {
            get
            {
                // A null selection needs no audit note.
                return  mSelectedNextStatus != null && mSelectedNextStatus.AuditRequired;
            }
        }

        /// <summary>
        /// Visibility of the audit view
        /// </summary>
        public Visibility AuditVisibilty
        {
            get
            {
                return AuditRequired ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This setter raises no change, so the view must call Update for IsOKEnabled to react to
        /// typed text.
        /// </summary>
        public string AuditTrailMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Translated message that confirmation of the status change is required
        /// </summary>
        public string DocumentAcceptMessage
        {
            get
            {
                return Resources.HelpTextDocumentStatusChange;
            }
        }

        /// <summary>
        /// Translated message that open changes will be given away
        /// </summary>
        public string DocumentIsDirtyMessage
        {
            get
            {
                return mDocument.IsDirty ? Resources.HelpTextDocumentStatusChangeOpenChanges : "";
            }
        }

        /// <summary>
        /// Indicates, if ok current status can be set
        /// </summary>
        public bool IsOKEnabled
        {
            get
            {
                // A note is required when the chosen state asks for one; any non-empty text is
                // enough.
                if (AuditRequired && (string.IsNullOrEmpty(AuditTrailMessage) || AuditTrailMessage.Length < 1))
                {
                    return false;
                }
                // With no allowed transition OK stays off.
                return mNextPossibleStatus.Count > 0;
            }
        }

        /// <summary>
        /// Currently selected status
        /// </summary>
        public DocumentState SelectedNextStatus
        {
            get
            {
                return mSelectedNextStatus;
            }
            set
            {
                mSelectedNextStatus = value;
                Update();
            }
        }

        /// <summary>
        /// Indicated, that current state is no longer valid
        /// </summary>
        public void Update()
        {
            OnPropertyChanged(nameof(SelectedNextStatus));
            OnPropertyChanged(nameof(AuditVisibilty));
            OnPropertyChanged(nameof(IsOKEnabled));
        }

        /// <summary>
        /// Collection of the next possible stati
        /// </summary>
        public ObservableCollection<DocumentState> NextPossibleStatus
        {
            get
            {
                // Rules are read again and the collection rebuilt on every get, so each binding
                // read clears and refills it.
                var allFlows = new DocumentStatusReader().GetStatusRules(mPermissions);
                mNextPossibleStatus.Clear();

                foreach (var flow in allFlows.Flows)
                {
                    // Only flows starting at the current status contribute; several matching flows
                    // append their next states in order.
                    if (flow.ActualStatus != CurrentStatus)
                    {
                        continue;
                    }
                    foreach (var state in flow.NextStati)
                    {
                        mNextPossibleStatus.Add(state);
                    }
                }

                // The first option is preselected once; later reads keep the existing selection
                // even if it comes from an earlier list.
                if (SelectedNextStatus == null && mNextPossibleStatus.Count > 0)
                    SelectedNextStatus = mNextPossibleStatus[0];

                return mNextPossibleStatus;
            }
        }
    }
}
