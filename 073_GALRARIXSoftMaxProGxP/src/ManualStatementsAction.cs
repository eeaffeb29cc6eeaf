using System;
using System.Linq;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP
{
  /// <summary>
  /// Action class for Sign/Unsign Statement.
  /// </summary>
  public class ManualStatementsAction : IStatementsActionRequestHandler, IDisposable
  {
    #region Members
    /// <summary>
    /// SMP Standard Plugin Interface Instance.
    /// </summary>
    private IGxPInterface mGxPPlugin;
    /// <summary>
    /// SMP Standard Data Interface Instance.
    /// </summary>
    private IStatementManager mStatement;
    /// <summary>
    /// Current Statement Index.
    /// </summary>
    private int mStatementIndex;
    /// <summary>
    /// SessionID for the Logged in User.
    /// </summary>
    private string mSessionId;
    /// <summary>
    /// Flag indicates whether the Dispose method has been called.
    /// </summary>
    private bool mDisposed = false;

    /// <summary>
    /// ViewModel for the Add/Edit Statement Dialog.
    /// </summary>
    public SingleStatementViewModel SingleStatementViewModel { get; set; }

    /// <summary>
    /// ViewModel for Remove Statement Dialog.
    /// </summary>
    private RemoveStatementSignatureViewModel mRemoveStatementSignatureViewModel;

    /// <summary>
    /// SoftMaxPro Interface Instance.
    /// </summary>
    private ISoftMaxProGxP mSoftMaxProGxP;

    /// <summary>
    /// Flag indicates whether Admin want to Unsign all Statements.
    /// </summary>
    private bool mRemoveAllSignature;
    #endregion

    #region Public Methods

    #region IStatementsActionRequestHandler
    /// <summary>
    /// Action method to add Statement.
    /// </summary>
    /// <param name="statement">Instance of Statement Interface.</param>
    /// <param name="statementManager">Instance of Statement Data Interface.</param>
    /// <param name="statementIndex">Statement Index Value.</param>
    public void AddStatement(IStatement statement, IStatementManager statementManager, int statementIndex)
    {
      ShowAddEditStatementDialog(statement, statementManager, true, statementIndex);
    }
    #endregion

    #region SingleStatement
    /// <summary>
    /// Method to Trigger Add/Edit Statement Dialog.
    /// </summary>
    /// <param name="statement">Instance of IStatement.</param>
    /// <param name="statementManager">Instance of IStatementt Data Interface.</param>
    /// <param name="isAddContent">Flag to check AddContent or EditContent.</param>
    /// <param name="statementindex">Statement Index.</param>
    private void ShowAddEditStatementDialog(IStatement statement, IStatementManager statementManager, bool isAddContent, int statementindex)
    {
      // Each add or edit makes a new view model and replaces the one held; only the last is
      // disposed.
      SingleStatementViewModel = new SingleStatementViewModel(statementManager);
      SingleStatementViewModel.StatementTitle = statement.StatementTitle;
      SingleStatementViewModel.Content = statement.Content;
      SingleStatementViewModel.IsAddContent = isAddContent;
      SingleStatementViewModel.StatementIndex = statementindex;
      // Dialogs opened from here are never treated as the first statement and always allow add and
      // edit.
      SingleStatementViewModel.IsFirstStatement = false;
      SingleStatementViewModel.AddEditPermission = true;
      AddEditStatementDialog singleStatementDialog = new AddEditStatementDialog(SingleStatementViewModel);
      singleStatementDialog.ShowUI();
    }

    /// <summary>
    /// Method to Edit Statement.
    /// </summary>
    /// <param name="statement">Instance of IStatement.</param>
    /// <param name="statementManager">Instance of IStatement Data Interface.</param>
    /// <param name="statementIndex">Statement Index.</param>
    public void EditStatement(IStatement statement, IStatementManager statementManager, int statementIndex)
    {
      ShowAddEditStatementDialog(statement, statementManager, false, statementIndex);
    }
    #endregion

    #region Signature
    /// <summary>
    /// Method to Trigger SignStatement.
    /// </summary>
    /// <param name="softMaxProGxP"></param>
    /// <param name="pluginGxP">Plugin Instance.</param>
    /// <param name="statementManager">Instance of Statement Data Interface.</param>
    /// <param name="statementIndex">Statement Index.</param>
    /// <param name="sessionId">Logged in Session ID.</param>
    public void SignStatement(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, int statementIndex, string sessionId)
    {
      mSoftMaxProGxP = softMaxProGxP;
      mGxPPlugin = pluginGxP;
      mStatement = statementManager;
      mStatementIndex = statementIndex;
      mSessionId = sessionId;
      // ElementAt throws when the index is negative or past the end of the list, before any dialog
      // opens.
      IStatement statement = statementManager.GetStatements().ElementAt(statementIndex);
      SignStatementViewModel signstatementdialogueview = new SignStatementViewModel(this, statement);
      SignStatementDialog signStatementDialog = new SignStatementDialog(signstatementdialogueview);
      signStatementDialog.ShowUI();
    }

    /// <summary>
    /// Method to Authenticate User for Signing.
    /// </summary>
    /// <param name="statement">Instance of Statement.</param>
    public void AuthenticateUserForSigning(IStatement statement)
    {
      // SignStatement must run first, because it stores the plugin, manager, session and index
      // used here.
      ManualSignature actionSign = new ManualSignature(mSoftMaxProGxP, mStatement, mSessionId, statement, mStatementIndex, false);
      // LogOn is expected to return only once the verification dialog has finished, since
      // Successful is read right after it.
      mGxPPlugin.LogOn(actionSign, true, false);
      if (actionSign.Successful)
      {
        // The content is overwritten only after successful authentication; on failure the
        // statement is left untouched.
        statement.Content = "Statement Signed...";
      }
    }

    /// <summary>
    /// Method to Remove All Signatures.
    /// </summary>
    /// <param name="softMaxProGxP">Instance of SoftMaxPro Interface.</param>
    /// <param name="pluginGxP">Plugin Instance.</param>
    /// <param name="statementManager">Instance of Statement Data Interface.</param>
    /// <param name="sessionId">Logged in Session ID.</param>
    public void RemoveAllSignatures(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId)
    {
      mSoftMaxProGxP = softMaxProGxP;
      mGxPPlugin = pluginGxP;
      mStatement = statementManager;
      mSessionId = sessionId;
      // This flag decides in AuthenticateUserForRemoveSigning whether one audit entry for the
      // whole document or one per user statement is written.
      mRemoveAllSignature = true;
      mRemoveStatementSignatureViewModel = new RemoveStatementSignatureViewModel(this, Properties.Resources.RemoveStatementSignatureDefaultComment);
      RemoveStatementSignatureDialog removeStatementSignatureDialog = new RemoveStatementSignatureDialog(mRemoveStatementSignatureViewModel);
      removeStatementSignatureDialog.ShowUI();
    }

    /// <summary>
    /// Method to Unsign Statement.
    /// </summary>
    /// <param name="softMaxProGxP">Instance of SoftMaxPro Interface.</param>
    /// <param name="pluginGxP">Plugin Instance.</param>
    /// <param name="statementManager">Instance of Statement Data Interface.</param>
    /// <param name="sessionId">Logged in Session ID.</param>
    /// <param name="selectedStatementIndex">Selected Statement Index.</param>
    public void RemoveSignature(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId, int selectedStatementIndex)
    {
      mSoftMaxProGxP = softMaxProGxP;
      mGxPPlugin = pluginGxP;
      mStatement = statementManager;
      mSessionId = sessionId;
      mRemoveAllSignature = false;
      mStatementIndex = selectedStatementIndex;

      // The selected statement is read before the dialog is shown, so an out-of-range index throws
      // without showing any UI.
      IStatement selectedStatement = statementManager.GetStatements().ElementAt(selectedStatementIndex);

      UnSignStatementViewModel statementUnSignViewModel = new UnSignStatementViewModel(this, selectedStatement);
      UnsignStatementDialog unSignStatementDialog = new UnsignStatementDialog(statementUnSignViewModel);
      unSignStatementDialog.ShowUI();
    }



    /// <summary>
    /// Method to Remove User Signature.
    /// </summary>
    /// <param name="softMaxProGxP">Instance of SoftMaxPro Interface.</param>
    /// <param name="pluginGxP">Plugin Instance.</param>
    /// <param name="statementManager">Statement Data Interface Instance.</param>
    /// <param name="sessionId">Logged in Session ID.</param>
    public void RemoveUserSignature(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId)
    {
      mSoftMaxProGxP = softMaxProGxP;
      mGxPPlugin = pluginGxP;
      mStatement = statementManager;
      mSessionId = sessionId;
      mRemoveAllSignature = false;
      //check which statement is signed by user. now only one statement can be signed by one user so retrieves the statement which is signed and index value
      int userSignedStatement = statementManager.GetUserSignedStatement(mGxPPlugin.GetSessionSummary(mSessionId).GetUserId(), mGxPPlugin.GetSessionSummary(mSessionId).GetUserGuid());
      // A result of -1 means the session user has signed no statement, and then no dialog opens
      // and nothing is audited.
      if (userSignedStatement != -1)
      {
        mStatementIndex = userSignedStatement;
        mRemoveStatementSignatureViewModel = new RemoveStatementSignatureViewModel(this, Properties.Resources.RemoveUserStatementSignatureDefaultComment);
        RemoveStatementSignatureDialog removeStatementSignatureDialog = new RemoveStatementSignatureDialog(mRemoveStatementSignatureViewModel);
        removeStatementSignatureDialog.ShowUI();
      }
    }
    #endregion

    /// <summary>
    /// Method to Authenticate User to Remove/Unsign Statement.
    /// </summary>
    public void AuthenticateUserForRemoveSigning()
    {
      // Both names are read before log-on, so the audit entry records the signer as they stood
      // before the signature was removed.
      string sessionUserName = mSoftMaxProGxP.GetLoggedInUser(mSessionId).GetUserName();
      // Depends on mStatementIndex from an earlier call; on the remove-all path it keeps whatever
      // value a previous call left, 0 for a new instance.
      string signatureUserName = mStatement.GetStatements().ToArray()[mStatementIndex].SignatureUserName;

      ManualSignature actionSign = new ManualSignature(mSoftMaxProGxP, mStatement, mSessionId, mStatementIndex, true, mRemoveAllSignature);
      mGxPPlugin.LogOn(actionSign, true, false);
      if (actionSign.Successful)
      {
        if (mRemoveAllSignature)
        {
          // The remove-all path writes its audit entry only when the document ends up unsigned.
          AuditEntryForRemoveSign();
        }
        else
        {
          // Argument order is title, removal comment, original signer, acting user; the audit text
          // keyed by the action name depends on that order.
          string[] args = { mStatement.GetStatements().ElementAt(mStatementIndex).StatementTitle, mRemoveStatementSignatureViewModel.SignatureRemovalComments, signatureUserName, sessionUserName };

          CreateAuditEntry(args, "RemoveUserSignStatement");
        }
      }
    }

    /// <summary>
    /// Method to Authenticate User to Remove/Unsign individual Statement Signature.
    /// </summary>
    /// <param name="statemtentTitle">Title of the Statement.</param>
    /// <param name="note">Note to specify the Action.</param>
    public void AuthenticateUserForUnsign(string statemtentTitle, string note)
    {
      string sessionUserName = mSoftMaxProGxP.GetLoggedInUser(mSessionId).GetUserName();
      // The index comes from RemoveSignature, which must have run on this instance first.
      string signatureUserName = mStatement.GetStatements().ToArray()[mStatementIndex].SignatureUserName;

      ManualSignature actionSign = new ManualSignature(mSoftMaxProGxP, mStatement, mSessionId, mStatementIndex, true, mRemoveAllSignature);
      mGxPPlugin.LogOn(actionSign, true, false);
      if (actionSign.Successful)
      {
        // Same argument order as the single-signature removal path, under the same audit key.
        string[] args = { statemtentTitle, note, signatureUserName, sessionUserName };

        CreateAuditEntry(args, "RemoveUserSignStatement");
      }
    }

    /// <summary>
    /// Method to create audit entry for Remove Sign.
    /// </summary>
    public void AuditEntryForRemoveSign()
    {      
        // When signatures remain, no audit entry is written for the remove-all action.
        if (!mStatement.IsDocumentSigned)
        {
          string[] args = { mRemoveStatementSignatureViewModel.SignatureRemovalComments };
          CreateAuditEntry(args, "RemoveSignStatement");
        }
      }
    

    /// <summary>
    /// Method to Create AuditTrail.
    /// </summary>
    /// <param name="args">String containing Audit Entry Arguments.</param>
    /// <param name="auditAction">Audit Action Key.</param>
    private void CreateAuditEntry(string[] args, string auditAction)
    {
      // Every audit entry uses the audit key currently selected on the plugin.
      mSoftMaxProGxP.AddAuditTrail(auditAction, args, mGxPPlugin.SelectedAuditKey);
    }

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
        // Only the add/edit view model is disposed here; the remove-signature view model is only
        // dropped with this instance.
        if (SingleStatementViewModel != null)
        {
          SingleStatementViewModel.Dispose();
          SingleStatementViewModel = null;
        }
        mGxPPlugin = null;
        mStatement = null;
      }
      mDisposed = true;
    }
    #endregion
  }
}
