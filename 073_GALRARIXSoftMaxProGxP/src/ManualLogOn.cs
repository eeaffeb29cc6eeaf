/*
 * Runs a manual log-on by showing a log-on dialog on the calling thread and collecting the outcome
 * through handler callbacks. UserLogOn records the current dispatcher's thread, creates a view
 * model that is given this object as its handler, shows the dialog and disposes the view model
 * once ShowUI returns. During that time Success, Error, GoBack and ExitSmp set the flags and
 * SessionId that the caller reads afterwards. Error and OfflineUserTimeoutMessageBox use the view
 * model, interface and thread stored by UserLogOn, so they rely on UserLogOn having run first.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP
{
    public class ManualLogOn : ILogOnRequestHandler, IDisposable
    {
        ///<summary>
        /// Return the instance of the <see cref="ManualLogOn"/>.
        ///</summary>
        ///<returns> Return the instance of the <see cref="ManualLogOn"/> before the user login.</returns>
        public static ManualLogOn NewInstance()
        {
            return new ManualLogOn();
        }
        private LogOnViewModel mLogOnViewModel;
        private bool mDisposed;
        IGxPInterface mGxPInterface;
        /// <summary>
        /// Thread that ran UserLogOn; Error uses its dispatcher to show follow-up dialogs on the
        /// log-on UI thread.
        /// </summary>
        private Thread mThread;

        private bool mSuccess;
        public String SessionId { get; set; }
        public bool Back { get; set; }
        public bool ExitApp { get; set; }
        public bool Successful
        {
            get
            {
                return mSuccess;
            }
            set
            {
                mSuccess = value;
                // Setting Successful also sets ExitApp to the opposite value, so the constructor's
                // false leaves ExitApp true until Success runs; ExitSmp can set it true again
                // later.
                ExitApp = !mSuccess;
            }
        }
        public bool ErrorReported { get; set; }

        /// <summary>
        /// Private, so NewInstance is the only way for other code to create an instance.
        /// </summary>
        private ManualLogOn()
        {
            this.Back = false;
            this.ErrorReported = false;
            this.Successful = false;
            // Stays the text form of an empty Guid until Success stores a real session id.
            this.SessionId = Guid.Empty.ToString();
        }

        public void Error(string message, LogOnRequestHandlerErrorType errorType)
        {

            this.Successful = false;
            this.ErrorReported = true;
            // Precondition: UserLogOn has already created mLogOnViewModel.
            mLogOnViewModel.ErrorType = errorType;

            if (message == Resources.UserExpired || message == Resources.ForcePasswordChange)
            {
                // Dispatcher.FromThread returns null when the stored thread has no dispatcher, and
                // then no change-password dialog is shown.
                Dispatcher dispatcher = Dispatcher.FromThread(mThread);


                // The user id is saved here because ResetLogOnInformation clears the form, and it
                // is written back afterwards.
                String userId = mLogOnViewModel.UserId;
                if (dispatcher != null)
                {
                    // Invoke is synchronous, so the change-password flow finishes before the form
                    // is reset below.
                    dispatcher.Invoke(() => { //--Change Password Dialog (Expiration or Upgrade)
                        IChangePasswordRequestHandler changePasswordRequestHandler = ManualChangePassword.NewInstance(mLogOnViewModel.UserId);
                        mGxPInterface.ChangePassword(changePasswordRequestHandler, this.mGxPInterface.ActiveSessionId, message);
                    });
                }

                mLogOnViewModel.ResetLogOnInformation();
                mLogOnViewModel.UserId = userId;
            }
            else if(message == Resources.PasswordExpireWarning)
            {
                Dispatcher dispatcher = Dispatcher.FromThread(mThread);

                if (dispatcher != null)
                {
                    dispatcher.Invoke(() => { 
                        var msgDialog = new GxPMessageDialog(new GxPMessageViewModel
                        {
                            GxPMessageDialogTitle = Resources.PasswordExpireWarningDialogTitle,
                            GxPMessage = Resources.PasswordExpireWarning
                        });
                        msgDialog.ShowUI();
                    });
                }
                // A expiry warning is only informational, so ErrorReported is cleared again, while
                // Successful stays false from the start of this method.
                this.ErrorReported = false;
            }
            else
                mLogOnViewModel.ErrorMessage = message;
        }

        public void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar)
        {
            //--Execute all things related to the login window

            mThread = Dispatcher.CurrentDispatcher.Thread;

            mGxPInterface = iGxPInterface;

            mLogOnViewModel = LogOnViewModel.NewInstance(iGxPInterface, this, auditAction, showInTaskbar);
            mLogOnViewModel.LogOnRequestHandler = this;

            LogOnDialog.NewInstance(mLogOnViewModel).ShowUI();

            // ShowUI has returned by this point, so the view model used by the dialog is released
            // here.
            mLogOnViewModel.Dispose();
        }
        
        public void Success(ISessionSummary sessionSummary)
        {
            this.Successful = true;
            this.SessionId = sessionSummary.GetSessionId();
        }

        public void OfflineUserTimeoutMessageBox()
        {
            MessageBox.Show(Resources.OfflineTimeOutForLoggedInUser, Resources.OfflineTimeOut, MessageBoxButton.OK);
            // After the user acknowledges the timeout, the active session is logged off and the
            // form is cleared for a new log-on.
            mGxPInterface.LogOff(mGxPInterface.ActiveSessionId, true);
            mLogOnViewModel.ResetLogOnInformation();
        }

        public void GoBack()
        {
            this.Back = true;
        }

        public void ExitSmp()
        {
            this.ExitApp = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // mDisposed makes repeated Dispose calls do nothing.
            if (mDisposed)
                return;
            if (disposing && mLogOnViewModel != null)
            {
                mLogOnViewModel.Dispose();
                mLogOnViewModel = null;
            }
            mDisposed = true;
        }
    }
}
