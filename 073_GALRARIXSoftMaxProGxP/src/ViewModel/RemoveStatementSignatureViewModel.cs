/*
 * Backs the dialog that confirms removing a statement's electronic signature. It requires a
 * non-empty removal comment, which it enforces both through the command's can-execute check and
 * through IDataErrorInfo validation of the comment field. Confirming asks the statements handler
 * to authenticate the user for removal and then closes the dialog. Cancelling only closes the
 * dialog. The audit entry for the removal is written separately, when a caller invokes
 * AuditEntryForRemoveSignature.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Commands;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class RemoveStatementSignatureViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Data Members

        private RelayCommand mConfirmESignatureRemovalCommand;
        private RelayCommand mCancelSignatureRemovalCommand;
        private IStatementsActionRequestHandler mStatementsActionRequestHandler;
        private string mSignatureRemovalComments;

        #endregion

        #region Public Properties

        /// <summary>
        /// The comment given by the caller is the starting value, so a non-empty value enables
        /// confirmation immediately.
        /// </summary>
        public RemoveStatementSignatureViewModel(IStatementsActionRequestHandler statementsActionRequestHandler, string signatureRemovalComments)
        {
            mStatementsActionRequestHandler = statementsActionRequestHandler;
            SignatureRemovalComments = signatureRemovalComments;
        }
        public ICommand ConfirmESignatureRemovalCommand
        {
            get
            {
                return mConfirmESignatureRemovalCommand ?? (mConfirmESignatureRemovalCommand = new RelayCommand(param => OnConfirmESignatureRemovalCommand(),
                                                                                                                   param => OnCanConfirmESignatureRemovalCommand()));
            }
        }
        public ICommand CancelSignatureRemovalCommand
        {
            get
            {
                return mCancelSignatureRemovalCommand ?? (mCancelSignatureRemovalCommand = new RelayCommand(param => OnCancelSignatureRemovalCommand()));
            }
        }

        #endregion

        #region Private Function

        /// <summary>
        /// DialogManagerUI is used without a null check here, so a dialog manager must be attached
        /// before either command runs.
        /// </summary>
        private void OnCancelSignatureRemovalCommand()
        {
            DialogManagerUI.CloseUI();
        }
        /// <summary>
        /// Authentication is requested before the dialog closes, and the handler decides what
        /// happens next.
        /// </summary>
        private void OnConfirmESignatureRemovalCommand()
        {
            mStatementsActionRequestHandler.AuthenticateUserForRemoveSigning();
            DialogManagerUI.CloseUI();
        }
        /// <summary>
        /// Confirm is enabled only while the comment has at least one character; whitespace counts.
        /// </summary>
        private bool OnCanConfirmESignatureRemovalCommand()
        {
            return !string.IsNullOrEmpty(SignatureRemovalComments);
        }
        public static string RemoveStatementSignatureDialogHeader
        {
            get
            {
                return Resources.RemoveStatementSignatureDialogHeader;
            }
        }
        public static string RemoveStatementSignatureDialogTitle
        {
            get
            {
                return Resources.RemoveStatementSignatureDialogTitle;
            }
        }
        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public string SignatureRemovalComments
        {
            get
            {
                return mSignatureRemovalComments;
            }
            set
            {
                mSignatureRemovalComments = value;
            }
        }
        #endregion

        #region IDataErrorInfo
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// IDataErrorInfo lookup. For "SignatureRemovalComments" it returns the required-comment
        /// message when the comment is empty, and an empty string otherwise. For any other column
        /// it returns null.
        /// </summary>
        public string this[string columnName]
        {
            get 
            {
                string result = null;
                return GetValidationErrorMessage(result, columnName);
            }
        }

        /// <summary>
        /// The result parameter is the value used for columns other than the comment; the indexer
        /// always passes null.
        /// </summary>
        private string GetValidationErrorMessage(string result, string columnName)
        {
            if (columnName == "SignatureRemovalComments")
            {
                result = string.IsNullOrEmpty(SignatureRemovalComments) ? Resources.RemoveStatementSignatureComments : string.Empty;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Forwards to the handler so the caller chooses when the removal is audited.
        /// </summary>
        public void AuditEntryForRemoveSignature()
        {
            mStatementsActionRequestHandler.AuditEntryForRemoveSign();
        }
    }
}
