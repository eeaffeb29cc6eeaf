/*
 * View model for a dialog that adds or edits one titled statement, binding title and content text,
 * paired mode flags, and three commands. Add and Edit trim the text, then hand this instance and
 * StatementIndex to the injected statement manager. Next they close the dialog through
 * DialogManagerUI; only Add then raises OnAddComplete. Field enabling and the Add command follow
 * AddEditPermission, while Edit needs only non-blank text. Commands are created on first use and
 * dropped on Dispose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class SingleStatementViewModel : ViewModelBase, IStatement
    {
        #region Data Members

        private RelayCommand mAddCommand;
        private RelayCommand mEditCommand;
        private RelayCommand mCancelAddEditCommand;
        private string mStatementContent = string.Empty;
        private string mStatementTitle = string.Empty;
        /// <summary>
        /// Set only by the second constructor; with the parameterless one it stays null, so running
        /// Add or Edit would throw a NullReferenceException.
        /// </summary>
        private readonly IStatementManager mStatementManager;
        /// <summary>
        /// Position passed to AddStatement and EditStatement; a public field the caller sets, 0
        /// unless assigned.
        /// </summary>
        public int StatementIndex;
        private bool mIsFirstStatement;
        private bool mIsFirstStatementAvailable;
        private bool mIsEditContent;
        private bool mIsAddContent;
        private bool mAddEditPermission;

        #endregion Data Members

        #region Constructor
        public SingleStatementViewModel()
        {
        }

        public SingleStatementViewModel(IStatementManager statementManager)
        {
            mStatementManager = statementManager;
        }
        #endregion Constructor

        #region Events
        /// <summary>
        /// Raised only by Add, after the manager call and the dialog close; Edit raises nothing.
        /// </summary>
        public event AddComplete OnAddComplete;
        #endregion Events

        #region Properties

        public static string StatementHeader => Resources.StatementHeader;
        public static string AddContent => Resources.AddButtonContent;

        public string AddEditDialogTitle
        {
            get
            {
                // Add mode gives the add title; any other state, including the initial one where
                // both flags are false, gives the edit title.
                if (!IsAddContent)
                    return Resources.EditStatementDialogTitle;
                else
                    return Resources.AddStatementDialogTitle;
            }
        }

        public static string SaveContent => Resources.SaveButtonContent;
        public static string CancelAddEdit => Resources.CancelButtonContent;

        /// <summary>
        /// Setting either mode flag sets the other to its negation, so after any set exactly one is
        /// true. Only the opposite property is announced, not the one being set.
        /// </summary>
        public bool IsAddContent
        {
            get { return mIsAddContent; }
            set
            {
                mIsAddContent = value;
                mIsEditContent = !mIsAddContent;
                OnPropertyChanged("IsEditContent");
            }
        }

        public bool IsEditContent
        {
            get { return mIsEditContent; }
            set
            {
                mIsEditContent = value;
                mIsAddContent = !mIsEditContent;
                OnPropertyChanged("IsAddContent");
            }
        }

        /// <summary>
        /// Same paired-negation rule as the add/edit flags: assigning one always overwrites the
        /// other.
        /// </summary>
        public bool IsFirstStatementAvailable
        {
            get { return mIsFirstStatementAvailable; }
            set
            {
                mIsFirstStatementAvailable = value;
                mIsFirstStatement = !mIsFirstStatementAvailable;
                OnPropertyChanged("IsFirstStatement");
            }
        }

        public bool IsFirstStatement
        {
            get { return mIsFirstStatement; }
            set
            {
                mIsFirstStatement = value;
                mIsFirstStatementAvailable = !mIsFirstStatement;
                OnPropertyChanged("IsFirstStatementAvailable");
            }
        }

        public string Content
        {
            get { return mStatementContent; }
            set
            {
                mStatementContent = value;
                OnPropertyChanged("StatementContent");
                // Announced on every change so the content watermark shows or hides as the user
                // types.
                OnPropertyChanged("IsStatementContentWatermarkVisible");
            }
        }

        public string StatementTitle
        {
            get { return mStatementTitle; }
            set
            {
                mStatementTitle = value;
                OnPropertyChanged("StatementTitle");
                OnPropertyChanged("IsStatementTitleWatermarkVisible");
            }
        }

        public string Note { get; set; }
        public string SignatureTimeStamp { get; set; }
        public string SignatureUserId { get; set; }

        public string SignatureUserName
        {
            get { return SignatureUserId; }
            set { }
        }
        public Guid SignatureUserGuid { get; set; }
        public bool IsSigned { get; set; }

        public bool AddEditPermission
        {
            get { return mAddEditPermission; }
            set
            {
                mAddEditPermission = value;
                // Both enabled properties just mirror this flag, so announcing them here is what
                // refreshes the fields in the view.
                OnPropertyChanged("IsStatementTitleEnabled");
                OnPropertyChanged("IsStatementContentEnabled");
            }
        }
        public bool IsStatementTitleEnabled => AddEditPermission;
        public bool IsStatementContentEnabled => AddEditPermission;

        /// <summary>
        /// Built once and cached. CanExecute requires non-blank trimmed title and content and also
        /// AddEditPermission.
        /// </summary>
        public ICommand AddCommand => mAddCommand ?? (mAddCommand = new RelayCommand(param => OnAdd(),
            param => OnCanAdd()));

        /// <summary>
        /// Unlike Add, CanExecute here checks only for non-blank text, not AddEditPermission.
        /// </summary>
        public ICommand EditCommand => mEditCommand ?? (mEditCommand = new RelayCommand(param => OnEdit(),
            param => OnCanEdit()));

        /// <summary>
        /// No CanExecute predicate is given, so cancel stays available in every state.
        /// </summary>
        public ICommand CancelAddEditCommand => mCancelAddEditCommand ?? (mCancelAddEditCommand =
                                                                              new RelayCommand(
                                                                                  param => OnCancelAddEditCommand()));

        /// <summary>
        /// The watermark shows only for null or empty text; whitespace such as " " hides it even
        /// though Add and Edit stay disabled.
        /// </summary>
        public Visibility IsStatementTitleWatermarkVisible =>
            !string.IsNullOrEmpty(mStatementTitle) ? Visibility.Hidden : Visibility.Visible;

        public Visibility IsStatementContentWatermarkVisible =>
            !string.IsNullOrEmpty(mStatementContent) ? Visibility.Hidden : Visibility.Visible;

        #endregion Properties

        #region Private functions
        private void OnAdd()
        {
            // Trimming goes through the setters, so the view and watermarks see the trimmed values
            // before the manager receives this instance.
            StatementTitle = mStatementTitle.Trim();
            Content = mStatementContent.Trim();
            mStatementManager.AddStatement(this, StatementIndex, true);
            // If DialogManagerUI is null nothing closes, but the statement has already been passed
            // to the manager.
            DialogManagerUI?.CloseUI();
            OnAddComplete?.Invoke();
        }
        private void OnEdit()
        {
            StatementTitle = mStatementTitle.Trim();
            Content = mStatementContent.Trim();
            mStatementManager.EditStatement(this, StatementIndex);
            DialogManagerUI?.CloseUI();
        }

        private void OnCancelAddEditCommand()
        {
            DialogManagerUI?.CloseUI();
        }

        private bool OnCanEdit()
        {
            // Null title or content disables the command instead of letting Trim throw.
            if (Content == null || StatementTitle == null)
            {
                return false;
            }
            // Example: title "A" with content "   " trims the content to empty, so Edit is
            // disabled.
            return !string.Empty.Equals(Content.Trim()) && !string.Empty.Equals(StatementTitle.Trim());
        }
        private bool OnCanAdd()
        {
            if (Content == null || StatementTitle == null)
            {
                return false;
            }
            return !string.Empty.Equals(Content.Trim()) && !string.Empty.Equals(StatementTitle.Trim()) && AddEditPermission;
        }
        #endregion Private functions

        #region IDispose

        /// <summary>
        /// Releases only the cached commands; reading a command property afterwards builds a new
        /// one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mAddCommand = null;
            mEditCommand = null;
            mCancelAddEditCommand = null;
        }

        #endregion

        /// <summary>
        /// Signature for OnAddComplete: no arguments and no return value.
        /// </summary>
        public delegate void AddComplete();
    }
}
