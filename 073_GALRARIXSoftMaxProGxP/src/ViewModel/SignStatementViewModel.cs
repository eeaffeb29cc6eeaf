/*
 * Backs the dialog for signing a statement. It copies the statement's title and content, and it
 * collects a note that must contain non-whitespace text before signing is enabled. On sign, it
 * trims the note and passes itself, as the IStatement, to the statements handler for
 * authentication, then closes the dialog. The signature fields are plain properties for the
 * handler to read or fill; this class never writes them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxP.Commands;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class SignStatementViewModel : ViewModelBase, IStatement
    {
        #region Data Members

        private string mStatementContent = string.Empty;
        private string mStatementTitle = string.Empty;
        private RelayCommand mAuthenticateUserForSigningCommand;
        
        private IStatementsActionRequestHandler mIStatementsActionRequestHandler;

        private string mNote;        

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
        /// Each change re-raises IsSignButtonEnable so the button follows the note as it is typed.
        /// </summary>
        public string Note
        {
            get 
            {
                return mNote;
            }
            set
            {
                mNote = value;
                OnPropertyChanged("IsSignButtonEnable");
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
        /// Reads return SignatureUserId and writes are discarded, so this always shows the ID.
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
        public string SignStatementDialogTitle
        {
            get { return Resources.SignStatementDialogTitle; }
        }
        public string OkButtonText
        {
            get { return Resources.SignStatementButtonText; }
        }
        /// <summary>
        /// For example, a note of "  " gives false, and " ok " gives true.
        /// </summary>
        public bool IsSignButtonEnable
        {
            get { return !string.IsNullOrWhiteSpace(Note); }
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// The default content text is stored first but is replaced by the statement's trimmed
        /// content two lines later, so the title and content must both be non-null.
        /// </summary>
        public SignStatementViewModel(IStatementsActionRequestHandler iStatementsActionRequestHandler, IStatement statement)
        {
            mStatementContent = Resources.StatementContentDefaultText;
            mIStatementsActionRequestHandler = iStatementsActionRequestHandler;
            StatementTitle = statement.StatementTitle;
            Content = statement.Content;
            SignatureUserName = Resources.DefaultSignatureUserName;
        }

        #endregion

        #region Public Commands

        public ICommand AthenticateUserForSigningCommandCommand
        {
            get
            {
                // Created once and cached, with no can-execute check of its own.
                return mAuthenticateUserForSigningCommand ?? (mAuthenticateUserForSigningCommand = new RelayCommand(param => OnAuthenticateUserForSigningCommand()));
            }
        }     

        /// <summary>
        /// The handler receives this view model, so it reads the Note, Content and title directly
        /// from it.
        /// </summary>
        private void OnAuthenticateUserForSigningCommand()
        {
// clear any spurious whitespace at the start/end of the note.
mNote = mNote.Trim();
mIStatementsActionRequestHandler.AuthenticateUserForSigning(this);
            DialogManagerUI.CloseUI();
        }
        #endregion
    }
}
