/*
 * Drives the locked-session dialog, which asks the session's current user to re-enter their
 * password. Unlocking sends a VerifyLogin authentication request to the plugin, and the result
 * goes to the supplied log-on request handler rather than back to this class. There are three
 * other ways to finish. Success is called externally and closes the dialog. Cancel reports
 * UserCancel to the handler. Stop-read reports UserStopInstrumentRead. Each of these exits sets
 * IsSuccess to true before closing.
 */
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using System.Resources;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class LockViewModel : ViewModelBase
    {
        #region Data Members

        private string mPassword = string.Empty;
        private string mErrorMessage = string.Empty;
        private string mSessionId = string.Empty;
        private IGxPInterface mGxPPlugin;
        private RelayCommand mUnlockCommand;
        private RelayCommand mCancelUnlockCommand;
        private RelayCommand mStopReadCommand;
        /// <summary>
        /// Receives the authentication outcome from the plugin, and the cancel and stop-read errors
        /// from this class.
        /// </summary>
        private ILogOnRequestHandler mRequestHandler;
        private ISoftMaxProGxP mSoftMaxProGxP;

        private Visibility mIsCapsLockOnErrorMessageVisible;
        /// <summary>
        /// Fixed at construction; it is exposed as StopReadEnable, so the stop-read button reflects
        /// only the state when the dialog opened.
        /// </summary>
        private bool mInstrumentReadInProgress;
        private bool mSuppressDialog;
        private bool mShowPasswordBoxIsChecked;
        #endregion

        #region Class Constructors

        /// <summary>
        /// With suppressDialog set, cancel closes without asking for confirmation.
        /// </summary>
        public LockViewModel(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, string sessionId, ILogOnRequestHandler requestHandler, bool instrumentReadInProgress, bool suppressDialog = false)
        {
            mGxPPlugin = pluginGxP;
            mSessionId = sessionId;
            mRequestHandler = requestHandler;
            mSoftMaxProGxP = softMaxProGxP;
            IsCapsLockOnErrorMessageVisible = Visibility.Hidden;
            IsSuccess = false;
            mInstrumentReadInProgress = instrumentReadInProgress;
            mSuppressDialog = suppressDialog;
        }

        #endregion

        #region Public Command

        public ICommand UnlockCommand
        {
            get
            {
                // The command is created once and cached. Unlock is allowed only while Password is
                // non-empty.
                return mUnlockCommand ?? (mUnlockCommand = new RelayCommand(param => OnUnlock(), param => OnCanUnlock()));
            }
        }
        public ICommand CancelUnlockCommand
        {
            get
            {
                return mCancelUnlockCommand ?? (mCancelUnlockCommand = new RelayCommand(param => OnCancelUnlock()));
            }
        }

        public ICommand StopReadCommand
        {
            get
            {
                return mStopReadCommand ?? (mStopReadCommand = new RelayCommand(param => OnStopRead()));
            }
        }

        #endregion

        #region Public Properties

        public string UserId
        {
            // Asks the plugin for the session summary on every read, so it always reflects the
            // session given at construction.
            get { return mGxPPlugin.GetSessionSummary(mSessionId).GetUserId(); }
        }
        public string Password
        {
            get { return mPassword; }
            set
            {
                mPassword = value;
                // Typing a password clears any earlier error message.
                ErrorMessage = string.Empty;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("Password");
            }
        }
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                mErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        public static string DialogTitle
        {
            // A fixed English string, unlike the other captions, which come from resources.
            get { return "Session Is Currently Locked"; }
        }
        public static string VerifyButtonContent
        {
            get { return Resources.VerifyUserButton; }
        }
        public static string CloseSMPButtonContent
        {
            get { return Resources.CloseSMPButtonContent; }
        }
        public static string StopReadButtonContent
        {
            get { return Resources.StopReadButtonContent; }
        }
        public bool StopReadEnable
        {
            get { return mInstrumentReadInProgress; }
        }
        public Visibility IsCapsLockOnErrorMessageVisible
        {
            get
            {
                return mIsCapsLockOnErrorMessageVisible;
            }
            set
            {
                mIsCapsLockOnErrorMessageVisible = value;
                OnPropertyChanged("IsCapsLockOnErrorMessageVisible");
            }
        }
        
        public bool ShowPasswordBoxIsChecked
        {
            get
            {
                return mShowPasswordBoxIsChecked;
            }
            set
            {
                mShowPasswordBoxIsChecked = value;
                OnPropertyChanged("IsPasswordBoxVisible");
                OnPropertyChanged("IsPasswordTextBoxVisible");
            }
        }

        public Visibility IsPasswordBoxVisible
        {
            get
            {
                return (ShowPasswordBoxIsChecked == false) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility IsPasswordTextBoxVisible
        {
            get
            {
                return (ShowPasswordBoxIsChecked == true) ? Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion
        
        #region Public Functions

        /// <summary>
        /// Set to true by Success, by a confirmed cancel and by stop-read. A true value therefore
        /// means the dialog was finished through one of these routes, not necessarily that
        /// authentication passed.
        /// </summary>
        public bool IsSuccess { get; internal set; }

        /// <summary>
        /// The session summary argument is not used here; the call only marks the dialog finished
        /// and closes it.
        /// </summary>
        public void Success(ISessionSummary sessionSummary)
        {
            IsSuccess = true;
            
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }
        #endregion

        #region Private Functions

        private void OnCancelUnlock()
        {
            // Cancel acts after an explicit Yes, or at once when the dialog is suppressed. No
            // leaves the session locked and the dialog open.
            if (mSuppressDialog || MessageBox.Show(Resources.CloseSMPConfirmationMessage, Resources.CloseSMPConfirmationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                IsSuccess = true;
                // The handler is told the user cancelled before the dialog closes.
                mRequestHandler.Error(Resources.LogOnUserHitCancel, LogOnRequestHandlerErrorType.UserCancel);

                if (DialogManagerUI != null)
                {
                    DialogManagerUI.CloseUI();
                }
            }
            
        }

        /// <summary>
        /// No confirmation is asked. The handler receives the UserStopInstrumentRead error type, so
        /// it can tell this apart from a cancel.
        /// </summary>
        private void OnStopRead()
        {           
            IsSuccess = true;
            mRequestHandler.Error(Resources.LogOnUserHitCancel, LogOnRequestHandlerErrorType.UserStopInstrumentRead);
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }

        private bool OnCanUnlock()
        {
            return !string.IsNullOrEmpty(Password);
        }

        private void OnUnlock()
        {
            // The user ID is taken from the session, not typed, so only the password comes from
            // the dialog.
            ILogOnCredentials credentials = new LogOnCredentials();
            credentials.UserId = UserId;
            credentials.Password = Password;
            // The plugin reports the outcome through mRequestHandler; this method neither waits
            // for it nor closes the dialog.
            mGxPPlugin.AuthenticateUser(credentials, mRequestHandler, AuthenticationRequestType.VerifyLogin);
        }

        /// <summary>
        /// Releases the commands, plugin and handler; after this, UserId and OnUnlock can no longer
        /// reach the plugin.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mUnlockCommand = null;
            mCancelUnlockCommand = null;
            mGxPPlugin = null;
            mRequestHandler = null;
        }
        #endregion
    }
}
