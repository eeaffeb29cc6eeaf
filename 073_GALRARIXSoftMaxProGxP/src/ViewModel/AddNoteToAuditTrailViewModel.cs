/*
 * Backs the dialog that adds a free-text note to the audit trail. AddCommand is enabled only while
 * Content holds text that is not just whitespace. Running the command writes the trimmed note as
 * an "AddNoteToAuditTrail" audit entry under the audit manager's selected key, closes the dialog
 * through its dialog manager, and then raises OnAddComplete.
 */
using System.Windows.Input;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class AddNoteToAuditTrailViewModel : ViewModelBase
    {
        public delegate void AddComplete();

        public event AddComplete OnAddComplete;

        public static string AddContent
        {
            get { return Resources.AddButtonContent; }
        }

        public static string Cancel
        {
            get { return Resources.CancelButtonContent; }
        }
        
        public string AddNoteToAuditTrailDialogTitle
        {
            get
            {
                return Resources.AddNoteToAuditTrailDialogTitle;
            }
        }

        public string AddNoteToAuditTrailLable
        {
            get
            {
                return Resources.AddNoteToAuditTrailLable;
            }
        }

        /// <summary>
        /// Text entered by the user; it starts empty, and OnCanAdd treats null the same as no note.
        /// </summary>
        public string Content
        {
            get { return mAddNoteToAuditTrailContent; }
            set
            {
                mAddNoteToAuditTrailContent = value;
                OnPropertyChanged("AddNoteToAuditTrailContent");
            }
        }

        private RelayCommand mAddCommand;
        private readonly IAuditManager mAuditManager;
        private string mSessionId;
        private string mAddNoteToAuditTrailContent = string.Empty;


        /// <summary>
        /// Leaves the audit manager null, and OnAdd reads it, so adding a note needs the other
        /// constructor.
        /// </summary>
        public AddNoteToAuditTrailViewModel() { }


        public AddNoteToAuditTrailViewModel(IAuditManager auditManager, string sessionId)
        {
            mAuditManager = auditManager;
            mSessionId = sessionId;
        }
        
        public ICommand AddCommand
        {
            get
            {
                // The command is created on first access and then reused; Dispose clears it, so a
                // later access builds a new one.
                return mAddCommand ?? (mAddCommand = new RelayCommand(param => OnAdd(), param => OnCanAdd()));
            }
        }
        
        private void OnAdd()
        {
            // Trim removes surrounding whitespace, and the note is passed as the only argument of
            // the audit message.
            CreateAuditEntry(new[] { Content.Trim() }, "AddNoteToAuditTrail");
            if (DialogManagerUI != null)
            {
                // The dialog closes before the completion event, so handlers run with the dialog
                // already closed.
                DialogManagerUI.CloseUI();
            }
            if (OnAddComplete != null)
            {
                OnAddComplete.Invoke();
            }
        }

        private void CreateAuditEntry(string[] args, string auditMessage)
        {
            SoftMaxProGxP.Instance.AddAuditTrail(auditMessage, args, mAuditManager.SelectedAuditKey);
        }

        private bool OnCanAdd()
        {
            bool userClickedAdd;
            // Example: "  " trims to empty and disables Add, while " ok " enables it.
            if (Content == null)
            {
                userClickedAdd = false;
            }
            else
            {
                userClickedAdd = !string.IsNullOrEmpty(Content.Trim());
            }

            return userClickedAdd;
        }

        protected override void Dispose(bool disposing)
        {
            mAddCommand = null;
        }
    }
}
