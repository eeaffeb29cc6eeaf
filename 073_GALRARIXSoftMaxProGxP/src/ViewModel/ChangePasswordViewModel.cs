/*
 * Drives the change-password dialog: it collects the current, new and confirmed passwords, checks
 * them locally, then sends the change request on a BackgroundWorker. It writes audit entries for
 * the attempt, for success and for cancellation. The OK button is enabled only when the required
 * fields are filled and no request is running. The worker's completion handler reads the outcome
 * from the shared ManualChangePassword object passed in by the caller. On success it closes the
 * dialog. On failure it shows the error and enables OK again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using System.Resources;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class ChangePasswordViewModel : ViewModelBase
    {
        #region Data Members

        private string mUserId = string.Empty;
        private string mPassword = string.Empty;
        private string mNewPassword = string.Empty;
        private string mConfirmPassword = string.Empty;
        private string mSessionId = string.Empty;
        private RelayCommand mChangePasswordOkCommand;
        private RelayCommand mChangePasswordCancelCommand;
        /// <summary>
        /// The one worker is reused for every request, and DoWork and RunWorkerCompleted are
        /// attached once in the constructor. While it is running, a second RunWorkerAsync throws
        /// InvalidOperationException, so mIsWorkerBusy keeps OK disabled until completion.
        /// </summary>
        private BackgroundWorker mBackgroundWorker = new BackgroundWorker();

        private IGxPInterface mIGxPInterface;
        private IChangePasswordCredentials mChangePasswordCredentials;
        /// <summary>
        /// Shared with the caller; it carries the Successful and Cancelled state that this view
        /// model reads after the request and on cancel.
        /// </summary>
        private ManualChangePassword mManualChangePassword;

        private bool mIsWorkerBusy;
        /// <summary>
        /// Set only in ChangePasswordOk, just before the worker starts. When it is false,
        /// ChangePassword sends empty credentials instead of the typed values.
        /// </summary>
        private bool mIsUserChangePasswordHit;

        private Visibility mIsCapsLockOnErrorMessageVisible;

        private Visibility _mIsCurrentPasswordVisible;

        private bool mIsPasswordExpired;

        private bool mShowPasswordBoxIsChecked;

        #endregion

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no UI objects and only builds and sends the
        /// request.
        /// </summary>
        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            ChangePassword();
        }

        /// <summary>
        /// Started from the UI thread, BackgroundWorker raises this back on that thread, which lets
        /// it close the dialog and raise property changes directly.
        /// </summary>
        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (mManualChangePassword.Successful)
            {
                CreateAuditMessage("UserChangePasswordSuccessful");
                CloseDialog();
            }

            // ShowError runs after success as well as failure and makes the error area visible
            // with whatever ErrorMessage currently holds.
            ShowError();

            // Clearing busy and re-raising IsChangePasswordOkEnable re-enables OK so the user can
            // retry after a failed change.
            mIsWorkerBusy = false;
            OnPropertyChanged("IsWorkerBusy");
            OnPropertyChanged("IsChangePasswordOkEnable");
            StopBackgroundWorker();
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way to create the view model.
        /// </summary>
        public static ChangePasswordViewModel NewInstance(IGxPInterface gxPInterface, ManualChangePassword manualChangePassword, string sessionId)
        {
            return new ChangePasswordViewModel(gxPInterface, manualChangePassword, sessionId);
        }

        public string ChangePasswordDialogTitle
        {
            get { return Resources.ChangePassword; }
        }

        /// <summary>
        /// The interface must be assigned before the UserId lookup and the attempt audit, because
        /// both go through it. The "UserChangePasswordAttempt" entry is therefore written as soon
        /// as the dialog's view model exists.
        /// </summary>
        private ChangePasswordViewModel(IGxPInterface gxPInterface, ManualChangePassword manualChangePassword, string sessionId)
        {
            this.mSessionId = sessionId;
            mBackgroundWorker.DoWork += new DoWorkEventHandler(OnBackgroundWorkerDoWork);
            mBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnRunWorkerCompleted);
            mBackgroundWorker.WorkerSupportsCancellation = true;
            mManualChangePassword = manualChangePassword;
            mIGxPInterface = gxPInterface;
            UserId = mIGxPInterface.GetSessionSummary(mSessionId).GetUserId();
            SetControlData();
            CreateAuditMessage("UserChangePasswordAttempt");
            IsCapsLockOnErrorMessageVisible = Visibility.Hidden;
        }

        /// <summary>
        /// The key has two uses: it selects the localized audit text from AuditTrailMessages, and
        /// it is passed through unchanged as the last parameter. For example,
        /// "UserChangePasswordCancel" yields that resource's text plus that key.
        /// </summary>
        private void CreateAuditMessage(string key)
        {
            AddAuditTrailParameters parameters = new AddAuditTrailParameters(
                            mIGxPInterface.SelectedAuditKey,
                            AuditTrailMessages.ResourceManager.GetString(key),
                            Resources.GxPDateTimeFormat,
                            mSessionId,
                            key);

            mIGxPInterface.AddAuditTrail(parameters);
        }

        /// <summary>
        /// When true, the current password is not needed. CheckCurrentPasswordValidity passes, and
        /// the current-password watermark, box and text box are all hidden.
        /// </summary>
        public bool IsPasswordExpired
        {

            get
            {
                return mIsPasswordExpired;
            }
            set
            {
                mIsPasswordExpired = value;
                OnPropertyChanged("IsCurrentPasswordBoxVisible");
            }
        }
        public string UserId
        {
            get { return mUserId; }
            set { mUserId = value; }
        }
        /// <summary>
        /// Each of the three password setters re-evaluates its watermark and the OK enablement, and
        /// clears any shown error, so the message disappears as soon as the user edits a field.
        /// </summary>
        public string Password
        {
            get { return mPassword; }
            set
            {
                mPassword = value;
                OnPropertyChanged("Password");
                OnPropertyChanged("IsPasswordWatermarkVisible");
                OnPropertyChanged("IsChangePasswordOkEnable");
                ResetErrorMessage();
            }
        }
        public string NewPassword
        {
            get { return mNewPassword; }
            set
            {
                mNewPassword = value;
                OnPropertyChanged("NewPassword");
                OnPropertyChanged("IsNewPasswordWatermarkVisible");
                OnPropertyChanged("IsChangePasswordOkEnable");
                ResetErrorMessage();
            }
        }
        public string ConfirmPassword
        {
            get { return mConfirmPassword; }
            set
            {
                mConfirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
                OnPropertyChanged("IsConfirmPasswordWatermarkVisible");
                OnPropertyChanged("IsChangePasswordOkEnable");
                ResetErrorMessage();
            }
        }

        /// <summary>
        /// Hidden once text is entered, or when the password is expired and the field is not shown.
        /// </summary>
        public Visibility IsPasswordWatermarkVisible
        {
            get
            {
                if (IsPasswordExpired || !string.IsNullOrEmpty(Password))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public Visibility IsNewPasswordWatermarkVisible
        {
            get
            {
                if (!string.IsNullOrEmpty(NewPassword))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public Visibility IsConfirmPasswordWatermarkVisible
        {
            get
            {
                if (!string.IsNullOrEmpty(ConfirmPassword))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }

            }
        }

        /// <summary>
        /// Sets the message to empty and hides it, then notifies both properties so the view
        /// updates.
        /// </summary>
        private void ResetErrorMessage()
        {
            ErrorMessage = string.Empty;
            ErrorMessageVisibility = Visibility.Hidden;
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("ErrorMessageVisibility");
        }

        public IChangePasswordRequestHandler ChangePasswordRequestHandler
        {
            get;
            set;
        }

        public ICommand ChangePasswordOkCommand
        {
            get
            {
                if (mChangePasswordOkCommand == null)
                {
                    mChangePasswordOkCommand = new RelayCommand(param => ChangePasswordOk());
                }
                return mChangePasswordOkCommand;
            }
        }
        public ICommand ChangePasswordCancelCommand
        {
            get
            {
                if (mChangePasswordCancelCommand == null)
                {
                    mChangePasswordCancelCommand = new RelayCommand(param => ChangePasswordCancel());
                }
                return mChangePasswordCancelCommand;
            }
        }

        public Visibility ErrorMessageVisibility { get; private set; }

        public string ErrorMessage
        {
            get;
            set;
        }

        public bool IsWorkerBusy
        {
            get { return mIsWorkerBusy; }
        }

        /// <summary>
        /// Recomputed on every read. For example, Password "a", NewPassword "b", ConfirmPassword ""
        /// and an idle worker give false, because the confirmation is empty.
        /// </summary>
        public bool IsChangePasswordOkEnable
        {
            get { return CanChangePasswordOkEnable(); }
        }

        public bool Successful
        {
            get { return mManualChangePassword.Successful; }
            set { mManualChangePassword.Successful = value; }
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

        /// <summary>
        /// Together with the text-box property this gives a three-way choice. If the password has
        /// expired, both are hidden. If the show option is checked, only the plain text box is
        /// visible. Otherwise, only the masked box is visible.
        /// </summary>
        public Visibility IsCurrentPasswordBoxVisible
        {

            get
            {
                if (IsPasswordExpired || ShowPasswordBoxIsChecked)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public Visibility IsCurrentPasswordTextBoxVisible
        {

            get
            {
                if (IsPasswordExpired || !ShowPasswordBoxIsChecked)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Raises the visibility properties for both the current-password pair and the general
        /// password pair, because all four depend on this flag.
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
                OnPropertyChanged("IsCurrentPasswordBoxVisible");
                OnPropertyChanged("IsCurrentPasswordTextBoxVisible");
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

        /// <summary>
        /// This only requests cancellation on the worker, which supports it.
        /// </summary>
        public void StopBackgroundWorker()
        {
            mBackgroundWorker.CancelAsync();
        }

        public bool ChangePasswordResult()
        {
            return mManualChangePassword.ChangePasswordResult();
        }

        /// <summary>
        /// Drops the commands and the credentials object so they no longer hold references to this
        /// view model's data.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mChangePasswordCancelCommand = null;
            mChangePasswordOkCommand = null;
            mChangePasswordCredentials = null;
        }

        /// <summary>
        /// The checks run in order, and the first failure stops the request. For example, Password
        /// "abc" with NewPassword "abc" shows PasswordNotDifferent even if the confirmation
        /// differs. NewPassword "x" with ConfirmPassword "y" shows NewAndConfirmPasswordNotMatch.
        /// </summary>
        private void ChangePasswordOk()
        {
            if (Password == NewPassword)
            {
                ErrorMessage = Resources.PasswordNotDifferent;
                ShowError();
                return;
            }

            if (NewPassword != ConfirmPassword)
            {
                ErrorMessage = Resources.NewAndConfirmPasswordNotMatch;
                ShowError();
                return;
            }

            // Busy is set and announced before the worker starts, so OK is disabled before a
            // second click can reach RunWorkerAsync.
            mIsUserChangePasswordHit = true;
            mIsWorkerBusy = true;
            OnPropertyChanged("IsWorkerBusy");
            OnPropertyChanged("IsChangePasswordOkEnable");
            mBackgroundWorker.RunWorkerAsync();
        }

        public void ShowError()
        {
            ErrorMessageVisibility = Visibility.Visible;
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("ErrorMessageVisibility");
        }

        private void ChangePassword()
        {
            // A new credentials object is built on each run from the property values current at
            // that moment.
            mChangePasswordCredentials = new ChangePasswordCredentials();
            mChangePasswordCredentials.UserId = UserId;
            mChangePasswordCredentials.Password = Password;
            mChangePasswordCredentials.NewPassword = NewPassword;

            if (!mIsUserChangePasswordHit)
            {
                mChangePasswordCredentials.UserId = string.Empty;
                mChangePasswordCredentials.Password = string.Empty;
                mChangePasswordCredentials.NewPassword = string.Empty;
            }

            // ChangePasswordRequestHandler is passed as it stands and may be null if the caller
            // never set it.
            mIGxPInterface.ChangeUserPassword(mChangePasswordCredentials, ChangePasswordRequestHandler);
        }

        private void CloseDialog()
        {
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }

        /// <summary>
        /// All three conditions must hold: the current password (unless expired), both new-password
        /// fields non-empty, and no request in progress.
        /// </summary>
        private bool CanChangePasswordOkEnable()
        {
            return CheckCurrentPasswordValidity() && CheckNewPasswordValidity() && !IsWorkerBusy;
        }
        private bool CheckCurrentPasswordValidity()
        {
            if (IsPasswordExpired)
            {
                return true;
            }
            
            else
            {
               return !string.IsNullOrEmpty(Password);
            }
        }
        private bool CheckNewPasswordValidity()
        {
            return (!string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(ConfirmPassword));
        }

        /// <summary>
        /// The audit check runs before Cancel is called on the shared ManualChangePassword object,
        /// and the dialog closes afterwards.
        /// </summary>
        private void ChangePasswordCancel()
        {
            PasswordChangeCancelAudit();
            mManualChangePassword.Cancel();
            CloseDialog();
        }

        /// <summary>
        /// Public so it can also be called from outside the command. It stops the worker and audits
        /// only while the shared object does not yet report Cancelled.
        /// </summary>
        public void PasswordChangeCancelAudit()
        {
            if (mManualChangePassword.Cancelled == false)
            {
                StopBackgroundWorker();
                CreateAuditMessage("UserChangePasswordCancel");
            }
        }

        /// <summary>
        /// Starts with the error area hidden.
        /// </summary>
        private void SetControlData()
        {
            ErrorMessageVisibility = Visibility.Hidden;
            OnPropertyChanged("ErrorMessageVisibility");
            OnPropertyChanged("IsCancelButtonVisible");
        }
    }
}
