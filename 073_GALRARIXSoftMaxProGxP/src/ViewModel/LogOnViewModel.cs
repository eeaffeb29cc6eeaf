/*
 * Runs a two-step log-on dialog: the user's ID and password are authenticated, then a project is
 * chosen and the session is finalized. A private DialogState (Login, then ProjectionSelection)
 * decides which controls show, what the OK and cancel buttons say and what OK does. OK starts one
 * of two BackgroundWorkers. mBackgroundWorker runs AuthenticateUser, which on success loads the
 * project list. mSelectProjectWorker sends the chosen project and a permission mask and, on
 * success, closes the dialog. Each step's outcome is read from mManualLogOn.Successful after the
 * interface calls return; on failure the completion handlers show ErrorMessage and re-enable OK.
 */
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.SoftMaxProGxP.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class LogOnViewModel : ViewModelBase
    {

        #region Fields

        private IGxPProject mGxPProject;
        private RelayCommand mRefreshCommand;
        private RelayCommand mLogOnOkCommand;
        private RelayCommand mLogOnCancelCommand;
        private RelayCommand mChangeDatabaseCommand;
        private RelayCommand mCopyContactCommand;
        /// <summary>
        /// Holds the last non-empty user ID, so the Logout audit entry in OnWindowClosing still has
        /// a name after ResetLogOnInformation clears UserId.
        /// </summary>
        private string mUserForAuditTrail = string.Empty;
        private string mUserId = string.Empty;
        private string mPassword = string.Empty;
        private string mDatabaseSource = string.Empty;
        private IGxPInterface mIGxPInterface;
        private ILogOnCredentials mLogOnCredentials;
        /// <summary>
        /// Shared outcome object: the workers and completion handlers read Successful and SessionId
        /// from it, and the SessionId and Successful properties forward to it.
        /// </summary>
        private ManualLogOn mManualLogOn;
        private BackgroundWorker mBackgroundWorker = new BackgroundWorker();
        private BackgroundWorker mSelectProjectWorker = new BackgroundWorker();
        private bool mIsWorkerBusy;
        private bool mIsProjectWorkerBusy;
        /// <summary>
        /// LogOnOk sets this to true before starting authentication; while it is false,
        /// AuthenticateUser sends empty credentials instead of the typed ones.
        /// </summary>
        private bool mIsUserLogonHit;
        /// <summary>
        /// When true, LogOnOk writes a UserLogOnAttempt audit entry before authenticating.
        /// </summary>
        private bool mAuditAction = true;
        private Visibility mIsCapsLockOnErrorMessageVisible;
        /// <summary>
        /// -1 means no project is selected; CanLogOnOkEnable needs a value of 0 or more on the
        /// project step.
        /// </summary>
        private int m_ProjectIndexSelection = -1;
        /// <summary>
        /// When false and SelectProject holds a name, AuthenticateUser preselects the project by
        /// that name instead of using the default project.
        /// </summary>
        private bool mShowInTaskbar;
        #endregion Fields 

        #region Constructors

        /// <summary>
        /// Private; instances come from NewInstance. Both workers are wired here once and allow
        /// cancellation so StopBackgroundWorker can request it. The dialog starts on the Login
        /// step, and SetControlData loads the admin contact and any offline notice.
        /// </summary>
        private LogOnViewModel(IGxPInterface gxPInterface, ManualLogOn manualLogOn, bool auditAction, bool showInTaskbar)
        {
            mShowInTaskbar = showInTaskbar;
            mAuditAction = auditAction;
            mBackgroundWorker.DoWork += new DoWorkEventHandler(OnBackgroundWorkerDoWork);
            mBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnRunWorkerCompleted);
            mBackgroundWorker.WorkerSupportsCancellation = true;

            mSelectProjectWorker.DoWork += new DoWorkEventHandler(OnSelectProjectBackgroundWorkerDoWork);
            mSelectProjectWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSelectProjectRunWorkerCompleted);
            mSelectProjectWorker.WorkerSupportsCancellation = true;

            mManualLogOn = manualLogOn;
            mIGxPInterface = gxPInterface;
            mDialogState = DialogState.Login;
            mGxPProject = null;
            SetControlData();
            IsCapsLockOnErrorMessageVisible = Visibility.Hidden;
        }
        #endregion Constructors 

        #region Properties
        /// <summary>
        /// Name of a project to preselect after authentication (used only when ShowInTaskbar is
        /// false); raises no change notification.
        /// </summary>
        public string SelectProject
        {
            get { return mSelectProject; }
            set
            {
                mSelectProject = value;
            }
        }

        public string OkButtonText
        {
            // On the credential step the button reads Next because a project step follows; on the
            // project step it reads Log In.
            get { return !IsLoginSelected ? "Log In" : "Next"; }
        }

        public string UserId
        {
            get
            {
                return mUserId;
            }

            set
            {
                mUserId = value;
                // Empty values do not overwrite mUserForAuditTrail, so clearing the field keeps
                // the last real name for auditing.
                if (!string.IsNullOrEmpty(value))
                {
                    mUserForAuditTrail = value;
                }
                OnPropertyChanged("UserId");
                OnPropertyChanged("IsUserIdWatermarkVisible");
                OnPropertyChanged("IsLogOnOkEnable");
                // Any edit clears the previous error text.
                ResetErrorMessage();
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
                OnPropertyChanged("Password");
                OnPropertyChanged("IsPasswordWatermarkVisible");
                OnPropertyChanged("IsLogOnOkEnable");
                ResetErrorMessage();
            }
        }


        /// <summary>
        /// Assigned by AuthenticateUser on the worker thread; the change also re-evaluates
        /// IsLogOnOkEnable.
        /// </summary>
        public List<IGxPProject> ProjectEnumberables
        {
            get
            {
                return m_ProjectEnumberables;
            }
            set
            {
                m_ProjectEnumberables = value;
                OnPropertyChanged("ProjectEnumberables");
                OnPropertyChanged("IsLogOnOkEnable");
            }
        }

        public int ProjectIndexSelection
        {
            get
            {
                return m_ProjectIndexSelection;
            }
            set
            {
                m_ProjectIndexSelection = value;
                OnPropertyChanged("ProjectIndexSelection");
                OnPropertyChanged("IsLogOnOkEnable");
            }
        }

        private bool mShowPasswordBoxIsChecked;
        /// <summary>
        /// Toggles between the masked PasswordBox and a plain TextBox; only the two visibility
        /// properties are notified.
        /// </summary>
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
                // Outside the login step both password controls are hidden; on the login step
                // exactly one of this and IsPasswordTextBoxVisible is Visible, chosen by the
                // checkbox.
                return  (((IsLoginControlsVisible == Visibility.Visible) && (!ShowPasswordBoxIsChecked)) ? Visibility.Visible : Visibility.Hidden);
            }
        }

        public Visibility IsPasswordTextBoxVisible
        {
            get
            {
                return (((IsLoginControlsVisible == Visibility.Visible) && (ShowPasswordBoxIsChecked)) ? Visibility.Visible : Visibility.Hidden);
            }
        }

        /// <summary>
        /// The project that OnSelectProjectBackgroundWorkerDoWork sends. AuthenticateUser assigns
        /// it only on a name match, and the setter raises no change notification.
        /// </summary>
        public IGxPProject SelectedProject
        {
            get
            {
                return mGxPProject;
            }
            set
            {
                mGxPProject = value;
            }
        }

        public Visibility IsUserIdWatermarkVisible
        {
            get
            {
                // Shows the placeholder text only while the field is null or empty.
                return String.IsNullOrEmpty(UserId) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility IsPasswordWatermarkVisible
        {
            get
            {
                return String.IsNullOrEmpty(Password) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility IsCancelButtonVisible
        {
            get
            {
                return Visibility.Visible;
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
        public Visibility IsLoginControlsVisible
        {
            get { return IsLoginSelected ? Visibility.Visible : Visibility.Hidden; }
        }

        public Visibility IsProjectionSelectionVisible
        {
            get { return (mDialogState == DialogState.ProjectionSelection) ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Clears the text and hides it, raising both notifications so bound controls update.
        /// </summary>
        public void ResetErrorMessage()
        {
            ErrorMessage = string.Empty;
            ErrorMessageVisibility = Visibility.Hidden;
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("ErrorMessageVisibility");
        }

        public ILogOnRequestHandler LogOnRequestHandler { get; set; }

        public Visibility RefreshVisibility
        {
            // Shown only on the login step after a server error; Collapsed rather than Hidden, so
            // the button takes no layout space otherwise.
            get { return IsLoginSelected && IsServerError ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion Properties 

        public ICommand RefreshCommand
        {
            get
            {
                // Each command is created on first access and reused after that.
                if (mRefreshCommand == null)
                {
                    mRefreshCommand = new RelayCommand(param => RefreshConnection());
                }
                return mRefreshCommand;
            }
        }

        public ICommand LogOnOkCommand
        {
            get
            {
                if (mLogOnOkCommand == null)
                {
                    mLogOnOkCommand = new RelayCommand(param => LogOnOk());
                }
                return mLogOnOkCommand;
            }
        }

        public ICommand LogOnCancelCommand
        {
            get
            {
                if (mLogOnCancelCommand == null)
                {
                    mLogOnCancelCommand = new RelayCommand(param => LogOnCancel());
                }
                return mLogOnCancelCommand;
            }
        }

        public ICommand CopyContactCommand
        {
            get
            {
                if (mCopyContactCommand == null)
                {
                    mCopyContactCommand = new RelayCommand(param => CopyAdminContact());
                }
                return mCopyContactCommand;
            }
        }

        public string CancelButtonContent
        {
            get
            {
                // Matches LogOnCancel: Exit on the login step (ExitSmp), Back on the project step
                // (GoBack).
                return !IsLoginSelected ? Properties.Resources.Back : Properties.Resources.Exit;
            }
        }

        public Visibility ErrorMessageVisibility { get; private set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Write-only mapping of one error type to two flags: ServerError sets IsServerError,
        /// UnAuthorized sets IsCredentialError, and any other value clears both.
        /// </summary>
        public LogOnRequestHandlerErrorType ErrorType
        {
            set
            {
                IsServerError = value == LogOnRequestHandlerErrorType.ServerError;
                IsCredentialError = value == LogOnRequestHandlerErrorType.UnAuthorized;
            }
        }

        public bool IsCredentialError
        {
            get { return mIsCredentialError; }
            set
            {
                mIsCredentialError = value;
                OnPropertyChanged("IsCredentialError");
            }
        }

        public bool IsServerError
        {
            get { return mIsServerError; }
            set
            {
                mIsServerError = value;
                OnPropertyChanged("IsServerError");
                // RefreshVisibility depends on this flag, so it is notified too.
                OnPropertyChanged("RefreshVisibility");
            }
        }

        public string PrimaryAdmin { get; private set; }
        public string LastLoggedOnUserName { get; private set; }

        public bool IsWorkerBusy
        {
            get
            {
                return mIsWorkerBusy;
            }
        }

        public bool IsProjectWorkerBusy
        {
            get
            {
                return mIsProjectWorkerBusy;
            }
        }

        public bool IsLogOnOkEnable
        {
            get
            {
                // Computed on every read; every setter and handler that changes an input raises
                // "IsLogOnOkEnable" so the button re-reads it.
                return CanLogOnOkEnable();
            }
        }

        public string SessionId
        {
            get
            {
                return mManualLogOn.SessionId;
            }
            set
            {
                mManualLogOn.SessionId = value;
            }
        }

        public bool Successful
        {
            get
            {
                return mManualLogOn.Successful;
            }
            set
            {
                mManualLogOn.Successful = value;
            }
        }

        public string DatabaseSource
        {
            get { return mDatabaseSource; }
            set
            {
                mDatabaseSource = value;
                OnPropertyChanged("DatabaseSource");
            }
        }
        public bool IsDatabaseConnected
        {
            get
            {
                // Reading this getter also sets IsServerError to the inverse of the live
                // connection state, which updates RefreshVisibility.
                bool IsDatabaseConnected = mIGxPInterface.IsDatabaseConnected;
                IsServerError = !IsDatabaseConnected;
                // True when connected or when a previous user name is known. For example, a
                // disconnected database with a stored last user name returns true while
                // IsServerError becomes true.
                return (!string.IsNullOrEmpty(mIGxPInterface.LastLoggedOnUserName) || IsDatabaseConnected);
            }
        }

        public bool ShowInTaskbar
        {
            get
            {
                return mShowInTaskbar;
            }
        }
        #region Methods

        public static LogOnViewModel NewInstance(IGxPInterface gxPInterface, ManualLogOn manualLogOn, bool auditAction, bool showInTaskbar)
        {
            return new LogOnViewModel(gxPInterface, manualLogOn, auditAction, showInTaskbar);
        }

        internal void ResetLogOnInformation()
        {
            UserId = string.Empty;
            Password = string.Empty;
            mLogOnCredentials = null;
            // Resets the application-wide session id to the empty-Guid string, the same form
            // OnSelectProjectRunWorkerCompleted compares against.
            SoftMaxProGxP.Instance.SetSessionId(Guid.Empty.ToString());
        }

        public void StopBackgroundWorker()
        {
            // Only requests cancellation on both workers; LogOnCancel calls this before closing
            // the dialog.
            mBackgroundWorker.CancelAsync();
            mSelectProjectWorker.CancelAsync();
        }

        /// <summary>
        /// Runs on the worker thread once the user confirms a project. It sends the selection, and
        /// if mManualLogOn then reports success, publishes the session id and reports the user's
        /// permissions as a bit mask.
        /// </summary>
        private void OnSelectProjectBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            mIGxPInterface.SetProjectSelection(mGxPProject, LogOnRequestHandler);
            if (mManualLogOn.Successful)
            {
                SoftMaxProGxP.Instance.SetSessionId(mManualLogOn.SessionId);
                // Each permission the user holds is OR-ed into the mask; for example, held
                // permissions with values 1 and 4 give 5.
                long permissions = 0;
                foreach (SMPAdminPermissions item in Enum.GetValues(typeof(SMPAdminPermissions)).Cast<SMPAdminPermissions>())
                {
                    if (SoftMaxProGxP.Instance.HasUserPermission(item))
                    {
                        object convertedItem = Convert.ChangeType(item, item.GetTypeCode());
                        permissions = (long)(permissions | (long)convertedItem);
                    }
                }

                mIGxPInterface.SetSessionSelection(permissions, LogOnRequestHandler);
            }
        }
        /// <summary>
        /// Runs on the UI thread after the project worker finishes.
        /// </summary>
        private void OnSelectProjectRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (mManualLogOn.Successful)
            {
                if (mManualLogOn.SessionId.Equals(Guid.Empty.ToString()))
                {
                    // When the session id is still the empty-Guid string, an audit entry is
                    // written here.
                    CreateAuditEntry(new string[] { }, "UserLogOnAttempt");
                }
                OnPropertyChanged("SessionId");

                OnPropertyChanged("SelectedProject");
                // Set before CloseDialog so that OnWindowClosing, if raised by this close, skips
                // the logout audit and the cancel error.
                mLoginCompleteSuccess = true;
                CloseDialog();
                mIsProjectWorkerBusy = false;
            }
            else
            {
                // On failure the dialog stays on the project step, shows the error and re-enables
                // OK.
                ErrorMessageVisibility = Visibility.Visible;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("ErrorMessageVisibility");
                mIsWorkerBusy = false;
                mIsProjectWorkerBusy = false;
                OnPropertyChanged("IsWorkerBusy");
                OnPropertyChanged("IsProjectWorkerBusy");
                OnPropertyChanged("IsLogOnOkEnable");
                mSelectProjectWorker.CancelAsync();
            }
            mSelectProjectWorker.CancelAsync();
        }
        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the result is read in OnRunWorkerCompleted.
            AuthenticateUser();
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (mManualLogOn.Successful)
            {
                // On success the dialog moves to the project step; the properties below are
                // computed from mDialogState and have no setters, so each one is notified
                // explicitly.
                mDialogState = DialogState.ProjectionSelection;
                mIsWorkerBusy = false;
                mIsProjectWorkerBusy = false;
                OnPropertyChanged("IsWorkerBusy");
                OnPropertyChanged("IsProjectWorkerBusy");
                OnPropertyChanged("IsLogOnOkEnable");
                OnPropertyChanged("IsLoginControlsVisible");
                OnPropertyChanged("IsProjectionSelectionVisible");
                OnPropertyChanged("OkButtonText");
                OnPropertyChanged("ProjectEnumberables");
                OnPropertyChanged("ProjectIndexSelection");
                OnPropertyChanged("CancelButtonContent");
                ResetErrorMessage();
            }
            else
            {
                // On failure the dialog stays on the login step, shows the error and clears the
                // busy flags so OK can be pressed again.
                ErrorMessageVisibility = Visibility.Visible;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("ErrorMessageVisibility");
                mIsWorkerBusy = false;
                mIsProjectWorkerBusy = false;
                OnPropertyChanged("IsWorkerBusy");
                OnPropertyChanged("IsProjectWorkerBusy");
                OnPropertyChanged("IsLogOnOkEnable");
                OnPropertyChanged("CancelButtonContent");
            }
            mBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Runs synchronously on the UI thread, so the busy flags go true and back to false within
        /// one call. It reloads the admin contact and offline notice and re-reads
        /// IsDatabaseConnected.
        /// </summary>
        private void RefreshConnection()
        {
            mIsWorkerBusy = true;
            mIsProjectWorkerBusy = false;
            OnPropertyChanged("IsWorkerBusy");
            OnPropertyChanged("IsProjectWorkerBusy");
            SetControlData();
            mIsWorkerBusy = false;
            mIsProjectWorkerBusy = false;
            OnPropertyChanged("IsWorkerBusy");
            OnPropertyChanged("IsProjectWorkerBusy");
        }

        /// <summary>
        /// This method is used for audit trail.
        /// </summary>
        public void CreateAuditEntry(string[] args, string auditMessage)
        {
            // Sends the message and arguments to the application-wide audit trail under the
            // interface's currently selected audit key.
            SoftMaxProGxP.Instance.AddAuditTrail(auditMessage, args, mIGxPInterface.SelectedAuditKey);
        }

        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Acts only when the user closes the window after passing the login step without
            // finishing. It writes a Logout entry unless mManualLogOn.Back is set, then reports a
            // cancel error. e.Cancel is never set, so the close goes ahead.
            if (mDialogState != DialogState.Login && !mLoginCompleteSuccess)
            {
                if (!mManualLogOn.Back)
                {
                    CreateAuditEntry(new string[] { mUserForAuditTrail }, Properties.Resources.Logout);
                }
                LogOnRequestHandler.Error(Properties.Resources.LogOnUserHitCancel, LogOnRequestHandlerErrorType.GeneralError);
            }
        }

        private void LogOnOk()
        {
            // Clears both error flags before either step runs.
            ClearError();
            if (IsLoginSelected)
            {
                mIsUserLogonHit = true;
                // The busy flag disables OK through CanLogOnOkEnable, which keeps RunWorkerAsync
                // from being called while the worker is running; that call throws
                // InvalidOperationException if the worker is busy.
                mIsWorkerBusy = true;
                OnPropertyChanged("IsWorkerBusy");
                OnPropertyChanged("IsLogOnOkEnable");
                if (mAuditAction)
                {
                    CreateAuditEntry(new string[] { }, "UserLogOnAttempt");
                }
                mBackgroundWorker.RunWorkerAsync();
            }
            else if (mDialogState == DialogState.ProjectionSelection)
            {
                mIsUserLogonHit = true;
                mIsWorkerBusy = true;
                mIsProjectWorkerBusy = true;
                OnPropertyChanged("IsWorkerBusy");
                OnPropertyChanged("IsProjectWorkerBusy");
                OnPropertyChanged("IsLogOnOkEnable");
                 mSelectProjectWorker.RunWorkerAsync();
            }
        }

        private void CopyAdminContact()
        {
            // Copies the trimmed contact that SetControlData stored.
            Clipboard.SetText(PrimaryAdmin);
        }

        /// <summary>
        /// Runs on the worker thread. It logs on with the typed credentials against the configured
        /// web address, and on success loads the project list and picks an initial selection.
        /// </summary>
        private void AuthenticateUser()
        {
            mLogOnCredentials = new LogOnCredentials();
            mLogOnCredentials.UserId = UserId;
            mLogOnCredentials.Password = Password;
            if (!mIsUserLogonHit)
            {
                mLogOnCredentials.UserId = string.Empty;
                mLogOnCredentials.Password = string.Empty;
            }
            mIGxPInterface.LogOnUser(mLogOnCredentials, mIGxPInterface.GetConfiguration().WebAddress, LogOnRequestHandler);
            if (mManualLogOn.Successful)
            {
                IGxPProject defaultProject;
                ProjectEnumberables = mIGxPInterface.GetProjectList(LogOnRequestHandler, out defaultProject).ToList();
                // Starts with no selection; the branches below may replace it.
                ProjectIndexSelection = -1;
                // -1 when no entry matches the default project's ID.
                var indexId = ProjectEnumberables.FindIndex(a => (defaultProject?.ProjectId == a.ProjectId));
                // Order of choice: a name preselection (only when not in taskbar mode and a name
                // is set), then the default project, then the only project if there is exactly
                // one. For example, three projects with the default at position 1 give index 1,
                // and one project with no default gives 0. In the name path an unmatched name
                // leaves -1 and does not fall back to the default.
                if (!ShowInTaskbar && !string.IsNullOrEmpty(SelectProject))
                {
                    ProjectIndexSelection = ProjectEnumberables.FindIndex(a => (a.ProjectName == SelectProject));
                    if (ProjectIndexSelection >= 0)
                    {
                        SelectedProject = ProjectEnumberables[ProjectIndexSelection];
                    }   
                }
                else if (indexId >= 0 && indexId < ProjectEnumberables.Count)
                {
                    ProjectIndexSelection = indexId;
                } 
                else if(ProjectEnumberables.Count == 1)
                {
                    ProjectIndexSelection = 0;
                }

            }
        }

        /// <summary>
        /// Drops the references to the commands and stored credentials.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mLogOnCancelCommand = null;
            mLogOnOkCommand = null;
            mLogOnCredentials = null;
            mRefreshCommand = null;
        }

        /// <summary>
        /// Does nothing when no DialogManagerUI is attached.
        /// </summary>
        private void CloseDialog()
        {
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }

        #endregion Methods 
       private bool CanLogOnOkEnable()
        {
            // Login step: both fields are non-empty and no worker is busy. Project step: a valid
            // index, a non-empty list and no worker busy. For example, on the project step an
            // index of 0 with two projects enables OK, while -1 does not.
            return IsLoginSelected ? (!(string.IsNullOrEmpty(UserId)) && !(string.IsNullOrEmpty(Password)) && !IsWorkerBusy) :
                ((mDialogState == DialogState.ProjectionSelection) && (ProjectIndexSelection >= 0 && ProjectEnumberables.Count > 0 && !IsWorkerBusy));
        }


        private bool IsLoginSelected
        {
            get { return mDialogState == DialogState.Login; }
        }

        /// <summary>
        /// Login step: exits through ExitSmp; project step: goes back through GoBack. Then it
        /// closes, clears credentials and reports LogOnUserHitExit or LogOnUserHitCancel;
        /// mDialogState is unchanged by these calls, so the message matches the step chosen above.
        /// </summary>
        private void LogOnCancel()
        {
            StopBackgroundWorker();
            if (IsLoginSelected)
            {
               mManualLogOn.ExitSmp();
            }
            else
            {
                mManualLogOn.GoBack();
            }
            CloseDialog();
            ResetLogOnInformation();
            LogOnRequestHandler.Error(IsLoginSelected ? Properties.Resources.LogOnUserHitExit : Properties.Resources.LogOnUserHitCancel, LogOnRequestHandlerErrorType.GeneralError);
        }

        /// <summary>
        /// Loads the admin contact and hides the error. If an offline database is connected, it
        /// shows an offline notice whose text depends on whether a previous user name is known.
        /// Notifying IsDatabaseConnected makes bindings re-read that getter, which also updates
        /// IsServerError.
        /// </summary>
        private void SetControlData()
        {
            string key = mIGxPInterface.GetAdminContactInformation();
            PrimaryAdmin = key.Trim();
            OnPropertyChanged("PrimaryAdmin");
            OnPropertyChanged("LastLoggedOnUserName");
            ErrorMessageVisibility = Visibility.Hidden;
            OnPropertyChanged("ErrorMessageVisibility");
            if (mIGxPInterface.IsOfflineDatabaseConnected)
            {
                ErrorMessage = string.IsNullOrEmpty(mIGxPInterface.LastLoggedOnUserName) ? Properties.Resources.OfflineLogOnDialogNoLogOnNotification :  Properties.Resources.OfflineLogOnDialogNotification;
                ErrorMessageVisibility = Visibility.Visible;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("ErrorMessageVisibility");
            }

            OnPropertyChanged("IsCancelButtonVisible");
            OnPropertyChanged("IsDatabaseConnected");
        }
        private void ClearError()
        {
            // Both setters notify, so the refresh button hides again.
            IsCredentialError = false;
            IsServerError = false;
        }
        /// <summary>
        /// Steps of the dialog in the order they are visited.
        /// </summary>
        private enum DialogState
        {
            Login,
            ProjectionSelection
        }
        private String mSelectProject;
        private DialogState mDialogState;
        /// <summary>
        /// Set only when project selection succeeds; checked by OnWindowClosing.
        /// </summary>
        private bool mLoginCompleteSuccess;
        private List<IGxPProject> m_ProjectEnumberables;
        private bool mIsCredentialError;
        private bool mIsServerError;
    }
}
