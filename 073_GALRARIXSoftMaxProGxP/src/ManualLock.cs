using System;
using System.Linq;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;
using System.Windows;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.View;

namespace GALRARIX.SoftMaxProGxP
{
  /// <summary>
  /// Action class for locking and unlocking the user session.
  /// </summary>
  public class ManualLock : ILogOnRequestHandler, IDisposable
  {
    #region Fields
    /// <summary>
    /// SessionID of the user.
    /// </summary>
    private readonly string _sessionId;

    /// <summary>
    /// Plugin the Action is initiated from.
    /// </summary>
    private readonly ISoftMaxProGxP _softMaxProGxP;

    /// <summary>
    /// Flag indicates whether the Dispose method has been called.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// ViewModel for the LockDialog.
    /// </summary>
    private LockViewModel _userVerificationViewModel;

    /// <summary>
    /// Flag indicates whether instrument read is in progress or not by SMP Admin.   
    /// </summary>
    private bool _instrumentReadInProgress;

    #endregion
    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="softMaxProGxP">IPlugin.</param>
    /// <param name="sessionId">SessionId.</param>
    /// <param name="instrumentReadInProgress">bool instrumentReadInProgress.</param>
    public ManualLock(ISoftMaxProGxP softMaxProGxP, string sessionId, bool instrumentReadInProgress)
    {
      _sessionId = sessionId;
      _softMaxProGxP = softMaxProGxP;
      Successful = false;
      _instrumentReadInProgress = instrumentReadInProgress;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing,
    /// or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    #region Internal Methods
    #region ILogOnRequestHandler

    /// <summary>
    /// Shows the lock dialog for the user.
    /// </summary>
    /// <param name="iGxPInterface"></param>
    /// <param name="auditAction"></param>
    /// <param name="showInTaskbar"></param>
    public void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar)
    {      
      // A new view model is built on every log-on, replacing the previous one without disposing
      // it; the last one is what Dispose releases.
      _userVerificationViewModel = new LockViewModel(_softMaxProGxP, iGxPInterface, _sessionId, this, _instrumentReadInProgress, false);
      LockDialog dlgLock = new LockDialog(_userVerificationViewModel);
      dlgLock.ShowUI();
    }

    /// <summary>
    /// Method to Check for Error when LogOn.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="errorType"></param>
    public void Error(string message, LogOnRequestHandlerErrorType errorType)
    {      
        // Clearing the password makes the user retype it after a failed attempt, and the error
        // text shows in the open dialog.
        _userVerificationViewModel.Password = string.Empty;
        _userVerificationViewModel.ErrorMessage = message;
        Successful = false;
        ErrorType = errorType;      
    }

    /// <summary>
    /// Method to check Logon Success.
    /// </summary>
    /// <param name="sessionSummary"></param>
    public void Success(ISessionSummary sessionSummary)
    {
      // The view model gets the session summary before Successful is set, so readers of Successful
      // see a view model that already handled it.
      _userVerificationViewModel.Success(sessionSummary);
      Successful = true;
    }

    /// <summary>
    /// Method to Check Offline User Timeout MessageBox.
    /// </summary>
    public void OfflineUserTimeoutMessageBox()
    {      
    }
    #endregion
    #endregion


    #region Properties

    /// <summary>
    /// Property for Successful.
    /// </summary>
    public bool Successful { get; set; }
    /// <summary>
    /// Gets the ErrorType.
    /// </summary>
    /// <value>The type of the error.</value>
    public LogOnRequestHandlerErrorType ErrorType { get; internal set; }

    #endregion

    #region IDisposable
    /// <summary>
    /// Dispose the managed resources.
    /// </summary>
    /// <param name="disposing">Flag to indicate disposing is called.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Guard so a second Dispose does not touch the already released view model.
      if (_disposed)
      {
        return;
      }
      if (disposing)
      {
        if (_userVerificationViewModel != null)
        {
          _userVerificationViewModel.Dispose();
          _userVerificationViewModel = null;
        }
      }
      _disposed = true;
    } 
    #endregion
  }
}
