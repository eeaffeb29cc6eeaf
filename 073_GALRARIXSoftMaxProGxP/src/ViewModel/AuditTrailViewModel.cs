/*
 * Backs the audit-trail window. It wraps each IAudit in a SoftMaxProAudit inside a bound list and
 * offers three commands. Add hands note entry to a ManualAddNoteToAuditTrail handler and then
 * reloads the trail for the stored audit key. Copy puts a tab-indented text version of the header
 * and every entry on the clipboard. Print lock flips the audit manager's print setting. Add needs
 * a session id that parses to a non-empty Guid, and print lock also needs an unlocked document and
 * the edit-print-options permission.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Input;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxPInterface;
using System.Collections.Generic;
using System;
using System.Windows;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class AuditTrailViewModel : ViewModelBase
    {
        public string DialogTitle
        {
            get
            {
                return Resources.AuditTrailDialogTitle;
            }
        }
        
        /// <summary>
        /// The getter inserts the stored text into the AuditTrailHeader resource format while the
        /// setter keeps the raw value, so reading Header and writing it back would apply the format
        /// twice.
        /// </summary>
        public string Header
        {
            get
            {
                return string.Format(Resources.AuditTrailHeader, mHeader);
            }
            set
            {
                mHeader = value;
            }
        }

        public BindingList<ISoftMaxProAudit> Audits
        {
            get
            {
                return softmaxProAuditPoints;
            }

            set
            {
                softmaxProAuditPoints = value;
                OnPropertyChanged(nameof(Audits));
            }
        }

        /// <summary>
        /// Stays "Auto" unless the constructor that takes a width is used; that constructor stores
        /// the number with ToString, which uses the current culture's decimal separator.
        /// </summary>
        public string Width
        {
            get
            {
                return _mWidth;
            }
        }

        private RelayCommand mAddCommand;
        private readonly IAuditManager mAuditManager;
        private RelayCommand mCopyCommand;
        private IAddNoteToAuditTrailRequestHandler mAddNoteToAuditTrailRequestHandler;
        private string mSessionId;
        private string mAuditKey;
        private string mHeader;
        private RelayCommand mPrintLockCommand;
        private IGxPInterface mGxPPlugin;
        private BindingList<ISoftMaxProAudit> softmaxProAuditPoints = new BindingList<ISoftMaxProAudit>();
        private string _mWidth = "Auto";

        public AuditTrailViewModel(IGxPInterface gxPPlugin, IAuditManager iAuditManager, string auditKey, string sessionId, string header, IEnumerable<IAudit> audits)
        {
            mGxPPlugin = gxPPlugin;
            mAuditManager = iAuditManager;
            mAuditKey = auditKey;
            mAddNoteToAuditTrailRequestHandler = new ManualAddNoteToAuditTrail();
            mSessionId = sessionId;
            Header = header;
            GetSoftmaxProAuditPoints(audits);
        }

        public AuditTrailViewModel(IGxPInterface gxPPlugin, IAuditManager iAuditManager, string auditKey, string sessionId, string header, double width, IEnumerable<IAudit> audits)
        {
            mGxPPlugin = gxPPlugin;
            mAuditManager = iAuditManager;
            mAuditKey = auditKey;
            mAddNoteToAuditTrailRequestHandler = new ManualAddNoteToAuditTrail();
            mSessionId = sessionId;
            Header = header;
            _mWidth = width.ToString();
            GetSoftmaxProAuditPoints(audits);
        }

        public static string CloseContent
        {
            get { return Resources.CloseButtonContent; }
        }

        public static string AddNoteToAuditTrailContent
        {
            get
            {
                return Resources.AddNoteToAuditTrailButtonContent;
            }
        }
        public ICommand AddCommand
        {
            get
            {
                return mAddCommand ?? (mAddCommand = new RelayCommand(param => OnAdd(), param => OnCanAdd()));
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                return mCopyCommand ?? (mCopyCommand = new RelayCommand(param => OnCopy(), param => OnCanCopy()));
            }
        }
        public ICommand PrintLockCommand
        {
            get
            {
                return mPrintLockCommand ?? (mPrintLockCommand = new RelayCommand(parm => OnPrintLock(), param => OnCanPrintLock()));
            }
        }

        private void OnAdd()
        {
            mAddNoteToAuditTrailRequestHandler.AddNoteToAuditTrail(mAuditManager, mSessionId);
            // The trail is reloaded from the plugin after the handler returns, so a note added
            // there shows up in the list.
            GetSoftmaxProAuditPoints(mGxPPlugin.GetAuditTrails(mAuditKey));
        }

        private void OnCopy()
        {
            StringBuilder copyText = new StringBuilder();
            copyText.AppendLine(Header);
            foreach (ISoftMaxProAudit audit in Audits)
            {
                // Each entry starts with a blank line, then a line of tab, date, tab, label and
                // user name, space and tab, and the UserID label with the id; the note follows on
                // its own line.
                copyText.AppendLine("");
                copyText.AppendLine("\t" + audit.DateTime + "\t" + audit.UserNameLabel + audit.UserName + " \t" + Resources.UserID + audit.UserId);
                // Two tabs are added after each newline inside the note, so "a\nb" becomes two
                // lines, both indented by two tabs.
                copyText.AppendLine("\t\t" + audit.Note.Replace("\n", "\n\t\t"));
            }
            Clipboard.SetText(copyText.ToString());
        }

        private bool OnCanAdd()
        {
            bool userIsLoggedIn = false;
            if (!string.IsNullOrEmpty(mSessionId))
            {
                Guid test;
                // A session id that does not parse leaves test as Guid.Empty, so both malformed
                // ids and the empty Guid disable Add.
                Guid.TryParse(mSessionId, out test);
                userIsLoggedIn = test != Guid.Empty;
            }
            return userIsLoggedIn;
        }

        private bool OnCanCopy()
        {
            return true;
        }

        private void GetSoftmaxProAuditPoints(IEnumerable<IAudit> audits)
        {
            // The same bound list is cleared and refilled rather than replaced, so the window sees
            // the item changes without the Audits setter running.
            Audits.Clear();
            foreach (IAudit audit in audits)
            {
                Audits.Add(new SoftMaxProAudit(audit));
            }
        }

        public bool IsAuditTrailToBePrinted
        {
            // Read from the audit manager on every access; OnPrintLock raises the change
            // notification after toggling.
            get { return mAuditManager.IsAuditTrailToBePrinted(); }
        }

        private void OnPrintLock()
        {
            // Toggles by writing the inverse of the current state back to the audit manager.
            mAuditManager.ChangePrintLockState(!mAuditManager.IsAuditTrailToBePrinted());
            OnPropertyChanged(nameof(IsAuditTrailToBePrinted));
        }
        
        private bool OnCanPrintLock()
        {
            // All three conditions must hold: the session id is not the string form of the empty
            // Guid, the document is not locked, and the session's user has the edit-print-options
            // permission.
            return (mSessionId != Guid.Empty.ToString() && !mGxPPlugin.IsDocumentLocked && mGxPPlugin.HasUserPermission(GxPAdminPermission.kEditPrintOptionsPermission, mSessionId));
        }
    }
}
