using System;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;
using System.Windows;

namespace GALRARIX.SoftMaxProGxP
{
  /// <summary>
  /// Action class for Signing Statement.
  /// </summary>
  internal class ManualSignature : ILogOnRequestHandler, IDisposable
  {
    #region Members
    /// <summary>
    /// SMP Standard Data Interface.
    /// </summary>
    private IStatementManager mStatementManager;
    /// <summary>
    /// Current Statement.
    /// </summary>
    private IStatement mStatement;
    /// <summary>
    /// Sesion ID for the Logged in User.
    /// </summary>
    private string mSessionId;
    /// <summary>
    /// Statement Index.
    /// </summary>
    private int mStatementIndex;

    /// <summary>
    /// UserVerificationViewModel for User to authenciate Signing.
    /// </summary>
    private UserVerificationViewModel mUserVerificationViewModel;
    /// <summary>
    /// Flag indicates whether the Dispose method has been called.
    /// </summary>
    private bool mDisposed = false;

    /// <summary>
    /// Flag indicates whether User Action is Unsign or Sign.
    /// </summary>
    private bool mIsRemoveSign;

    /// <summary>
    /// Reference for SoftMaxProGxP Interface.
    /// </summary>
    private ISoftMaxProGxP mSoftMaxProGxP;

    /// <summary>
    /// RemoveAll Signature Flag.
    /// </summary>
    private bool mRemoveAllSignature;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="softMaxProGxP">Interface Reference.</param>
    /// <param name="statementManager">Statement Data Interface.</param>
    /// <param name="sessionId">Session ID for user.</param>
    /// <param name="statement">Current Statement.</param>
    /// <param name="statementIndex">Statement Index.</param>
    /// <param name="isRemoveSign">Flag to check Remove/Unsign.</param>
    public ManualSignature(ISoftMaxProGxP softMaxProGxP, IStatementManager statementManager, string sessionId, IStatement statement, int statementIndex, bool isRemoveSign)
    {
      mStatementManager = statementManager;
      mStatement = statement;
      mSessionId = sessionId;
      mStatementIndex = statementIndex;
      mIsRemoveSign = isRemoveSign;
      mSoftMaxProGxP = softMaxProGxP;
    }

    /// <summary>
    /// Constructor having removeAllSignature as argument.
    /// </summary>
    /// <param name="softMaxProGxP">Interface Reference.</param>
    /// <param name="statementManager">Statement Data Interface.</param>
    /// <param name="sessionId">Session ID for user.</param>
    public ManualSignature(ISoftMaxProGxP softMaxProGxP, IStatementManager statementManager, string sessionId, int statementIndex, bool isRemoveSign, bool removeAllSignature)
    {
      // This overload never sets the statement, so the view model receives null for it; it serves
      // the remove-signature paths that work by index.
      mStatementManager = statementManager;
      mSessionId = sessionId;
      mStatementIndex = statementIndex;
      mIsRemoveSign = isRemoveSign;
      mSoftMaxProGxP = softMaxProGxP;
      mRemoveAllSignature = removeAllSignature;
    }
    #endregion

    #region ILogOnRequestHandler
    /// <summary>
    /// Method to trigger UserLogOn for Sign/Unsign Statement.
    /// </summary>
    /// <param name="iGxPInterface">Instance of IGxPInterface.</param>
    /// <param name="auditAction">Flag to check Audit Action.</param>
    /// <param name="showInTaskbar">Flag to check .</param>
    public void UserLogOn(IGxPInterface iGxPInterface, bool auditAction, bool showInTaskbar)
    {
      // The remove-all flag is false unless the second constructor set it.
      mUserVerificationViewModel = new UserVerificationViewModel(mSoftMaxProGxP, iGxPInterface, mStatementManager, mSessionId, mStatement, this, mIsRemoveSign, mRemoveAllSignature);
      // The index is set after construction, so the view model must not depend on it inside its
      // constructor.
      mUserVerificationViewModel.StatementIndex = mStatementIndex;
      UserVerificationDialog userVerificationDialog = new UserVerificationDialog(mUserVerificationViewModel);
      userVerificationDialog.ShowUI();
    }

    /// <summary>
    /// Method to Check Error during LogOn.
    /// </summary>
    /// <param name="message">Error messaging to display</param>
    /// <param name="errorType">Error Type.</param>
    public void Error(string message, LogOnRequestHandlerErrorType errorType)
    {
      // Unlike the lock handler, the error type is not recorded here; callers only see Successful
      // turn false.
      mUserVerificationViewModel.Password = string.Empty;
      mUserVerificationViewModel.ErrorMessage = message;
      Successful = false;
    }

    /// <summary>
    /// Checks Whether the Logged in user is Logged In Successfully.
    /// </summary>
    public bool Successful { get; private set; }
    /// <summary>
    /// Method gets called whe Sucess is Triggered.
    /// </summary>
    /// <param name="sessionSummary">Instance of Session Summary.</param>
    public void Success(ISessionSummary sessionSummary)
    {
      // Success can only follow UserLogOn, because the view model is created there.
      mUserVerificationViewModel.Success(sessionSummary);
      Successful = true;
    }

    /// <summary>
    /// Method to Check Offline Timeout during LogOn.
    /// </summary>
    public void OfflineUserTimeoutMessageBox()
    {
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
      if (mDisposed)
      {
        return;
      }
      if (disposing)
      {
        if (mUserVerificationViewModel != null)
        {
          mUserVerificationViewModel.Dispose();
          mUserVerificationViewModel = null;
        }
        // References are released only on explicit disposal, not by the finalizer path.
        mStatementManager = null;
        mStatement = null;
      }
      mDisposed = true;
    }
    #endregion
  }
}
