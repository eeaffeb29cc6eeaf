/*
 * Runs a password re-entry dialog that confirms the signed-in user before a statement is signed or
 * signatures are removed. The user ID comes from the session summary for the given session id, so
 * only the password is typed. SignCommand is enabled once a password is entered and sends the
 * credentials to the GxP interface with a signing or unsigning request type. Success applies the
 * signature or removal through the statement manager and closes the dialog; cancelling writes an
 * audit entry and closes it.
 */
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.SoftMaxProGxP.Properties;
using System;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class UserVerificationViewModel : ViewModelBase
    {
        private IGxPInterface mGxPPlugin;
        private IStatementManager mStatementManager;
        private RelayCommand mSignCommand;
        private RelayCommand mCancelSign;
        private ILogOnRequestHandler mRequestHandler = null;
        private ISoftMaxProGxP mSoftMaxProGxP;

        /// <summary>
        /// Chooses between signing and removing signatures in OnSign, Success and OnCancelSign.
        /// </summary>
        public bool IsRemoveSign { get; set; }

        /// <summary>
        /// Used only when IsRemoveSign is true: removes every signature instead of only the one at
        /// StatementIndex.
        /// </summary>
        public bool IsRemoveAllSignature { get; private set; }

        /// <summary>
        /// Set only at the end of Success.
        /// </summary>
        public bool Successful { get; private set; }

        private string mPassword = string.Empty;
        private string mErrorMessage = string.Empty;
        private string mSessionId = string.Empty;
        private Visibility mIsCapsLockOnErrorMessageVisible;

        public UserVerificationViewModel(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId, IStatement statement, ILogOnRequestHandler requestHandler, bool isRemoveSign, bool removeAllSignature)
        {
            mGxPPlugin = pluginGxP;
            mStatementManager = statementManager;
            mSessionId = sessionId;
            mRequestHandler = requestHandler;
            Statement = statement;
            IsRemoveSign = isRemoveSign;
            mSoftMaxProGxP = softMaxProGxP;
            IsCapsLockOnErrorMessageVisible = Visibility.Hidden;
            IsRemoveAllSignature = removeAllSignature;
        }

        public ICommand SignCommand
        {
            get
            {
                // OnCanSign supplies CanExecute, so the button stays disabled while the password
                // is empty.
                return mSignCommand ?? (mSignCommand = new RelayCommand(param => OnSign(), param => OnCanSign()));
            }
        }

        public ICommand CancelSignCommand
        {
            get
            {
                return mCancelSign ?? (mCancelSign = new RelayCommand(param => OnCancelSign()));
            }
        }

        public string UserId
        {
            get
            {
                // Looked up from the session summary on each read, not typed by the user.
                return mGxPPlugin.GetSessionSummary(mSessionId).GetUserId();
            }
        }

        public string Password
        {
            get
            {
                return mPassword;
            }

            set
            {
                mPassword = value;
                // Typing clears any previous error.
                ErrorMessage = string.Empty;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Position of the statement passed to SignStatement or RemoveSignature; defaults to 0
        /// unless the caller sets it.
        /// </summary>
        public int StatementIndex { get; set; }

        public IStatement Statement { get; set; }

        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                mErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public static string DialogTitle
        {
            get
            {
                return Properties.Resources.UserVerificationDialogTitle;
            }
        }

        public static string VerifyButtonContent
        {
            get
            {
                return Properties.Resources.VerifyUserButton;
            }
        }

        public Visibility IsCapsLockOnErrorMessageVisible
        {
            get { return mIsCapsLockOnErrorMessageVisible; }
            set
            {
                mIsCapsLockOnErrorMessageVisible = value;
                OnPropertyChanged("IsCapsLockOnErrorMessageVisible");
            }
        }


        /// <summary>
        /// Applies the verified action. To sign, it copies the session user's name, ID and GUID
        /// into Statement, timestamps it and marks both the statement and the document as signed.
        /// To remove, it deletes all signatures or the one at StatementIndex. Then it closes the
        /// dialog.
        /// </summary>
        public void Success(ISessionSummary sessionSummary)
        {
            if (!IsRemoveSign)
            {
                Statement.SignatureUserName = mGxPPlugin.GetSessionSummary(mSessionId).GetUserName();
                Statement.SignatureUserId = mGxPPlugin.GetSessionSummary(mSessionId).GetUserId();
                Statement.SignatureUserGuid = mGxPPlugin.GetSessionSummary(mSessionId).GetUserGuid();
                // An empty user name falls back to the user ID, so the signature always has a
                // display name when an ID exists.
                if (string.IsNullOrEmpty(Statement.SignatureUserName))
                {
                    Statement.SignatureUserName = Statement.SignatureUserId;
                }
                Statement.SignatureTimeStamp = SignatureTimeStamp();
                Statement.IsSigned = true;
                mStatementManager.IsDocumentSigned = true;
                mStatementManager.SignStatement(StatementIndex, Statement);
            }
            else
            {
                if (IsRemoveAllSignature)
                {
                    mStatementManager.RemoveAllSignatures();
                }
                else
                {
                    mStatementManager.RemoveSignature(StatementIndex);
                }
            }
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
            Successful = true;
        }

        private void CreateAuditEntry(string[] args, string auditAction)
        {
            mSoftMaxProGxP.AddAuditTrail(auditAction, args, mGxPPlugin.SelectedAuditKey);
        }


        private void OnCancelSign()
        {
            // Cancelling a sign records the statement title; cancelling a removal records no
            // arguments.
            string[] statementTitle = IsRemoveSign ? new string[] { } : new string[] { Statement.StatementTitle };
            string message = IsRemoveSign ? "PasswordVerificationCanceledForRemoveSign" : "PasswordVerificationCanceledForSign";
            CreateAuditEntry(statementTitle, message);
            DialogManagerUI.CloseUI();
        }

        private bool OnCanSign()
        {
            return !string.IsNullOrEmpty(Password);
        }

        private void OnSign()
        {
            ILogOnCredentials loginCredentials = new LogOnCredentials();
            loginCredentials.UserId = UserId;
            loginCredentials.Password = Password;
            // Signing is the default; a removal request switches the type so the server checks for
            // unsigning.
            var authenticationRequestType = AuthenticationRequestType.VerifySigning;
            if (IsRemoveSign)
            {
                authenticationRequestType = AuthenticationRequestType.VerifyUnsigning;
            }
            mGxPPlugin.AuthenticateUser(loginCredentials, mRequestHandler, authenticationRequestType);
        }

        private string SignatureTimeStamp()
        {
            // DateTime.ToBinary packs the local time's ticks and Kind into one long, which is
            // stored as its decimal string; DateTime.FromBinary turns it back into a DateTime.
            return DateTime.Now.ToBinary().ToString();
        }

        /// <summary>
        /// Drops the references to the commands, plugin, statement manager and request handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mSignCommand = null;
            mCancelSign = null;
            mGxPPlugin = null;
            mStatementManager = null;
            mRequestHandler = null;
        }
    }
}
