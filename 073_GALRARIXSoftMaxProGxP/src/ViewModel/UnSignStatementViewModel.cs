/*
 * Backs the dialog for removing a signature from a statement. It copies the statement's title,
 * content, signature holder, GUID, timestamp and signed state. Confirmation is enabled once a
 * reason note with non-whitespace text is entered. Confirming passes only the title and the note
 * to the statements handler for authentication, then closes the dialog. Cancelling just closes the
 * dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.Commands;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class UnSignStatementViewModel : ViewModelBase, IStatement
    {
        #region Data Members

        private string mStatementContent = string.Empty;
        private string mStatementTitle = string.Empty;
        private IStatementsActionRequestHandler mStatementsActionRequestHandler;
        /// <summary>
        /// The reason for unsigning; it stays null until the user types.
        /// </summary>
        private string mNote;
        private RelayCommand mConfirmESignatureRemovalCommand;
        private RelayCommand mCancelSignatureRemovalCommand;
        #endregion

        #region Public Interface

        /// <summary>
        /// Trims on set, so a null value throws. The change notification is raised under the name
        /// "StatementContent".
        /// </summary>
        public string Content
        {
            get
            {
                return mStatementContent;
            }
            set
            {
                mStatementContent = value.Trim();
                OnPropertyChanged("StatementContent");
            }
        }
        public string StatementTitle
        {
            get
            {
                return mStatementTitle;
            }
            set
            {
                mStatementTitle = value.Trim();
                OnPropertyChanged("StatementTitle");
            }
        }
        /// <summary>
        /// Each change re-raises IsOkButtonEnable so the OK button follows the note.
        /// </summary>
        public string Note
        {
            get { return mNote; }
            set
            {
                mNote = value;
                OnPropertyChanged("IsOkButtonEnable");
            }
        }
        public string SignatureTimeStamp
        {
            get;
            set;
        }
        public string SignatureUserId
        {
            get;
            set;
        }
        /// <summary>
        /// Reads return SignatureUserId and writes are discarded.
        /// </summary>
        public string SignatureUserName
        {
            get { return SignatureUserId; }
            set { }
        }        
        public Guid   SignatureUserGuid
        {
            get;
            set;
        }
        public bool IsSigned
        {
            get;
            set;
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Copies the signature details from the given statement. Title and content are trimmed, so
        /// they must be non-null; the other values are stored unchanged.
        /// </summary>
        public UnSignStatementViewModel(IStatementsActionRequestHandler iStatementsActionRequestHandler, IStatement statement)
        {
            mStatementsActionRequestHandler = iStatementsActionRequestHandler;
            StatementTitle = statement.StatementTitle;
            SignatureUserId = statement.SignatureUserId;
            SignatureUserGuid = statement.SignatureUserGuid;
            SignatureTimeStamp = statement.SignatureTimeStamp;
            Content = statement.Content;
            IsSigned = statement.IsSigned;
        }

        #endregion

        #region Public Commands

        public string DialogTitle
        {
            get { return Resources.UnsignStatementDialogTitle; }
        }
        public string OkButtonText
        {
            get { return Resources.UnsignStatementButtonText; }
        }
        /// <summary>
        /// True once Note has a non-whitespace character. For example, null or "   " gives false,
        /// and "typo" gives true.
        /// </summary>
        public bool IsOkButtonEnable
        {
            get { return !string.IsNullOrWhiteSpace(Note); }
        }

        public ICommand ConfirmESignatureRemovalCommand
        {
            get
            {
                // Created once and cached, without a can-execute check, so IsOkButtonEnable is the
                // only gate on the note shown here.
                return mConfirmESignatureRemovalCommand ?? (mConfirmESignatureRemovalCommand = new RelayCommand(param => OnConfirmESignatureRemovalCommand()));
            }
        }
        public ICommand CancelSignatureRemovalCommand
        {
            get
            {
                return mCancelSignatureRemovalCommand ?? (mCancelSignatureRemovalCommand = new RelayCommand(param => OnCancelSignatureRemovalCommand()));
            }
        }

        /// <summary>
        /// DialogManagerUI is used without a null check, so a dialog manager must be attached
        /// first.
        /// </summary>
        private void OnCancelSignatureRemovalCommand()
        {
            DialogManagerUI.CloseUI();
        }

        /// <summary>
        /// The handler gets the title and the untrimmed note, not this object, so it identifies the
        /// statement by its title.
        /// </summary>
        private void OnConfirmESignatureRemovalCommand()
        {
            mStatementsActionRequestHandler.AuthenticateUserForUnsign(StatementTitle, Note);
            DialogManagerUI.CloseUI();
        }
        #endregion

    }
}
