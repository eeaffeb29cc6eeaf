using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.ViewModel;
using System;
using System.Windows;
using GALRARIX.SoftMaxProGxP.View;

namespace GALRARIX.SoftMaxProGxP
{
  /// <summary>
  /// Handles the mannual Change request handling, Error, success and cancelling Change Password Dialog.
  /// </summary>
  public class ManualChangePassword : IChangePasswordRequestHandler, IDisposable
  {
    /// <summary>
    /// Change Password related info.
    /// </summary>
    private ChangePasswordViewModel mChangePasswordViewModel;

    /// <summary>
    /// Flag indicates whether the Dispose method has been called.
    /// </summary>
    private bool mDisposed = false;

    /// <summary>
    /// Contains the UserName of the user if the Password is Expired.
    /// </summary>
    private string mUserId = string.Empty;

    /// <summary>
    /// Flag indicates whether the Password is Expired or Not.
    /// </summary>
    private bool mIsPasswordExpired = false;

    /// <summary>
    /// Initialises the constructor.
    /// </summary>
    private ManualChangePassword()
    {
      // All three result flags start false so a dialog closed without any callback reads as
      // neither cancelled, failed nor successful.
      Cancelled = false;
      ErrorReported = false;
      Successful = false;
    }

    #region Factory Methods
    /// <summary>
    /// Initializes a new instances of the ManualChangePassword
    /// </summary>
    /// <returns></returns>
    public static ManualChangePassword NewInstance()
    {
      return new ManualChangePassword();
    }

    /// <summary>
    /// Initializes a new instance for the given user.
    /// </summary>
    /// <param name="userId">The user identifier.</param>
    private ManualChangePassword(string userId)
    {
      Cancelled = false;
      ErrorReported = false;
      Successful = false;
      // A non-empty user id switches ChangePassword into the expired-password path that opens with
      // an error already shown.
      mUserId = userId;
    }

    /// <summary>
    /// Initializes a new instances of the ManualChangePassword with User Name.
    /// </summary>
    /// <returns></returns>
    public static ManualChangePassword NewInstance(string userId)
    {
      return new ManualChangePassword(userId);
    }
    #endregion
    /// <summary>
    /// Change Password with the given Interface and Session ID.
    /// </summary>
    /// <param name="iGxPInterface">Mandatory GxPInterface.</param>
    /// <param name="sessionId">Mandatory SessionId.</param>
    /// <param name="message"></param>
    /// <returns></returns>
    public bool ChangePassword(IGxPInterface iGxPInterface, string sessionId, string message)
    {
      // An empty user id means a plain manual change; any other value means the password expired
      // and the dialog must start with the message as an error.
      if (mUserId != string.Empty)
      {
        // The view model must exist before Error runs, because Error writes into it and would
        // throw on a null reference.
        mChangePasswordViewModel = ChangePasswordViewModel.NewInstance(iGxPInterface, this, sessionId);
        mChangePasswordViewModel.UserId = mUserId;
        mChangePasswordViewModel.IsPasswordExpired = true;
        Error(message);
        mChangePasswordViewModel.ShowError();
      }
      else
      {
        mChangePasswordViewModel = ChangePasswordViewModel.NewInstance(iGxPInterface, this, sessionId);
      }
     
      // Set again after creation so both paths route callbacks back to this handler.
      mChangePasswordViewModel.ChangePasswordRequestHandler = this;
      ChangePasswordDialog dlgChangePassword = ChangePasswordDialog.NewInstance(mChangePasswordViewModel);
      dlgChangePassword.ShowUI();
      // Reached once the dialog returns; the result comes from the view model's own flag, not from
      // this class's Successful property.
      return ChangePasswordResult();
    }

    /// <summary>
    /// Checks whether Password is changed successfully.
    /// </summary>
    /// <returns></returns>
    public bool ChangePasswordResult()
    {
      if (mChangePasswordViewModel.Successful)
      {
        GxPMessageViewModel dialogViewModel = new GxPMessageViewModel() { GxPMessageDialogTitle = mChangePasswordViewModel.ChangePasswordDialogTitle, GxPMessage = Properties.Resources.PasswordChangeSuccessful };
        GxPMessageDialog changepasswordSuccess = new GxPMessageDialog(dialogViewModel);
        changepasswordSuccess.ShowUI();
        // Clearing the user id makes a later ChangePassword call on this instance take the plain
        // manual path instead of the expired path.
        mUserId = string.Empty;
      }
      return mChangePasswordViewModel.Successful;
    }

    #region IChangePasswordRequestHandler
    /// <summary>
    /// Handles the Error Event.
    /// </summary>
    /// <param name="message">Error Message to be Handled.</param>
    public void Error(string message)
    {
      ErrorReported = true;
      // Needs a view model created by ChangePassword first; calling Error beforehand throws.
      mChangePasswordViewModel.ErrorMessage = message;
    }

    /// <summary>
    /// Handles the Success Event.
    /// </summary>
    public void Success()
    {
      Successful = true;
    }

    /// <summary>
    /// Hanldes the message Box Opening.
    /// </summary>
    public void UserNotConnectedMessageBox()
    {
      MessageBox.Show(Properties.Resources.ChangePasswordOfflineUserConnected, Properties.Resources.ChangePassword, MessageBoxButton.OK);
    }

    /// <summary>
    /// Handles the Cancel Event.
    /// </summary>
    public void Cancel()
    {
      Cancelled = true;
    }
    #endregion

    #region IDisposable
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing,
    /// or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose the managed resources.
    /// </summary>
    /// <param name="disposing">Flag to indicate disposing is called.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated Dispose calls return here, so the view model is disposed at most once.
      if (mDisposed)
      {
        return;
      }
      if (disposing)
      {
        if (mChangePasswordViewModel != null)
        {
          mChangePasswordViewModel.Dispose();
          mChangePasswordViewModel = null;
        }
      }
      mDisposed = true;
    }

    #region IChangePAsswordRequestHandler Members
    /// <summary>
    /// Hanldes the message Box with Title.
    /// </summary>
    public void UserConnectedOfflineMessageBox()
    {
      MessageBox.Show(Properties.Resources.ChangePasswordOfflineUserConnected, Properties.Resources.ChangePassword, MessageBoxButton.OK);
    }

    #endregion

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the Cancelled
    /// </summary>
    public bool Cancelled { get; set; }
    /// <summary>
    /// Gets or sets the Successful
    /// </summary>
    public bool Successful { get; set; }
    /// <summary>
    /// Gets or sets the ErrorReported
    /// </summary>
    public bool ErrorReported { get; set; }
    #endregion
  }
}
