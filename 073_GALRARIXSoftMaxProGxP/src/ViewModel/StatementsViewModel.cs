/*
 * View model for the statements dialog. It mirrors the statement manager's list in an observable
 * collection and exposes add, edit, delete-all, copy, paste, sign, unsign, lock and close
 * commands. It writes an audit trail entry after each change it detects. Selection flows through
 * SelectedStatement, whose getter caches the list position in StatementIndex; handlers pass that
 * index to the action request handler or manager, then compare the local list with the manager's
 * to see whether anything changed. On a change the collection is rebuilt, the add view model
 * recreated, the selection reset or restored, and the list scrolled to a position derived from
 * listIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GALRARIX.GuiAccessor;
using GALRARIX.SoftMaxProGxP.Audit;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Interfaces;
using GALRARIX.SoftMaxProGxP.Properties;
using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin;


namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    /// <summary>
    /// Most CanExecute checks combine the same gates: the statement lock is off, the document is
    /// not signed, and AddEditPermission is set.
    /// </summary>
    public class StatementsViewModel : ViewModelBase
    {
        #region Fields        
        private RelayCommand mCloseCommand;
        private RelayCommand mAddCommand;
        private RelayCommand mEditCommand;
        private RelayCommand mDeleteCommand;
        private RelayCommand mCopyCommand;
        private RelayCommand mPasteCommand;
        private RelayCommand mSignCommand;
        private RelayCommand mRemoveSignCommand;
        private RelayCommand mRemoveUserSignCommand;
        private RelayCommand mPrintLockCommand;
        private RelayCommand mStatementLockCommand;
        public bool IsPrint
        {
            get;
            set;
        }

        /// <summary>
        /// The Is...Enabled properties re-run the matching CanExecute check on each read; bound
        /// controls only see new values when OnStatementLock raises their change notifications.
        /// </summary>
        public bool IsAddStatementEnabled
        {
            get { return OnCanAdd(); }
        }

        public bool IsEditStatementEnabled
        {
            get { return OnCanEdit(); }
        }
        public bool IsDeleteStatementEnabled
        {
            get { return OnCanDeleteAll(); }
        }
        public bool IsCopyStatementEnabled
        {
            get { return OnCanCopy(); }
        }
        public bool IsPasteStatementEnabled
        {
            get { return OnCanPaste(); }
        }
        public bool IsSignStatementEnabled
        {
            get { return OnCanSign(); }
        }
        public bool IsDocumentSigned
        {
            get
            {
                return mStatementManager.IsDocumentSigned;
            }
        }
        public bool IsDocumentNotLocked
        {
            get { return !(mStatementManager.IsDocumentLocked); }
        }
        public bool IsStatementLocked
        {
            get { return mStatementManager.IsStatementLocked; }
        }
        public bool IsStatementToBePrinted
        {
            get { return mStatementManager.IsStatementToBePrinted; }
        }
        private ISoftMaxProGxP mSoftMaxProGxP;
        private IStatement mSelectedStatement;
        private readonly IStatementManager mStatementManager;
        private readonly IGxPInterface mGxPPlugin;
        /// <summary>
        /// Local snapshot of the manager's statements. UpdateStatementsViewModelCollection replaces
        /// it rather than modifying it, and it is compared with the manager's list to detect
        /// changes.
        /// </summary>
        private ObservableCollection<IStatement> mStatements;
        private readonly IStatementsActionRequestHandler mStatementsActionRequestHandler;
        private bool mIsFirstStatement;
        private IStatement mStatementForEdit;
        private IStatement mCopiedStatement;
        /// <summary>
        /// Set in the constructor from the modify permission, the document lock and the statement
        /// lock, and recomputed by OnStatementLock; it is also copied into the child add view
        /// models.
        /// </summary>
        public bool AddEditPermission = false;
        /// <summary>
        /// Position of mSelectedStatement in mStatements. It is refreshed only when the
        /// SelectedStatement getter runs, and is -1 when nothing is selected or the item is no
        /// longer in the list.
        /// </summary>
        private int StatementIndex;
        /// <summary>
        /// Index saved by a command before it runs and later turned into a scroll target by
        /// ScrollIntoView. Edit, sign and unsign store one less than the selection so that the +1
        /// applied there lands back on the same row.
        /// </summary>
        private int listIndex;
        /// <summary>
        /// Sentinel meaning no selection or scroll to the end; passed to DeleteStatement, it means
        /// every statement.
        /// </summary>
        private const int AllStatements = -1;
        public string SessionId = String.Empty;
        private IUiManager _uiManager;
        #endregion

        #region Properties

        public bool IsAddFirstStatementVisible
        {
            get
            {
                return mIsFirstStatement;
            }
            // Keeps IsFirstStatementAvailable as the inverse and notifies only that property;
            // callers raise IsAddFirstStatementVisible themselves when needed.
            set
            {
                mIsFirstStatement = value;
                IsFirstStatementAvailable = !mIsFirstStatement;
                OnPropertyChanged("IsFirstStatementAvailable");
            }
        }

        public int SelectedStatementIndex
        {
            get; 
            set;
        }

        public bool IsFirstStatementAvailable
        {
            get; 
            set;
        }

        public IUiManager UiManager
        {
            get { return _uiManager; }
            // Ignores reassignment of the same instance and replaces null with a DefaultUiManager,
            // so scrolling and confirmation calls have a target.
            set
            {
                if (_uiManager == value) return;
                _uiManager = value ?? new DefaultUiManager();
            }
        }

        public IEnumerable<IStatement> Statements
        {
            // Reading the list has a side effect: it flags whether the add-first-statement view
            // should show, based on whether the snapshot is empty.
            get
            {
                IsAddFirstStatementVisible = mStatements.Count == 0;
                return mStatements;
            }
        }

        public static string DialogTitle
        {
            get { return Resources.StatementsDialogTitle; }
        }

        public static string DialogHeader
        {
            get { return Resources.StatementsDialogHeader; }
        }

        public static string CloseContent
        {
            get { return Resources.CloseButtonContent; }
        }

        public SingleStatementViewModel AddFirstStatement
        {
            get; 
            set;

        }
        private const string HiddenDataFormat = "{IStatementData}";

        public SingleStatementViewModel AddStatement
        {
            get;
            set;
        }

        public IStatement SelectedStatement
        {
            // IndexOf returns -1 for null or for a statement not in the snapshot, which equals
            // AllStatements, so the command checks treat that case as no selection.
            get
            {
                StatementIndex = mStatements.IndexOf(mSelectedStatement);
                return mSelectedStatement;
            }
            set
            {
                mSelectedStatement = value;
            }
        }

        public string StatementSignature
        {
            get;
            set;
        }

        public bool IsSign
        {
            get; 
            set;
        }

        #endregion

        #region Command

        public ICommand AddCommand
        {
            // Commands are created lazily and cached; each one wraps a handler and its CanExecute
            // check.
            get { return mAddCommand ?? (mAddCommand = new RelayCommand(param => OnAdd(), param => OnCanAdd())); }
        }

        public ICommand EditCommand
        {
            get { return mEditCommand ?? (mEditCommand = new RelayCommand(param => OnEdit(), param => OnCanEdit())); }
        }
        public ICommand DeleteCommand
        {
            get { return mDeleteCommand ?? (mDeleteCommand = new RelayCommand(parm => OnDeleteAll(), param => OnCanDeleteAll())); }
        }

        public ICommand CopyCommand
        {
            get { return mCopyCommand ?? (mCopyCommand = new RelayCommand(parm => OnCopy(), param => OnCanCopy())); }
        }

        public ICommand PasteCommand
        {
            get { return mPasteCommand ?? (mPasteCommand = new RelayCommand(parm => OnPaste(), param => OnCanPaste())); }
        }
        public ICommand SignCommand
        {
            get { return mSignCommand ?? (mSignCommand = new RelayCommand(parm => OnSign(), param => OnCanSign())); }
        }

        public ICommand RemoveSignCommand
        {
            get { return mRemoveSignCommand ?? (mRemoveSignCommand = new RelayCommand(parm => OnUnSign(), param => OnCanRemoveSign())); }
        }

        public ICommand RemoveUserSignCommand
        {
            get { return mRemoveUserSignCommand ?? (mRemoveUserSignCommand = new RelayCommand(parm => OnRemoveUserSign(), param => OnCanRemoveUserSign())); }
        }

        public ICommand PrintLockCommand
        {
            get { return mPrintLockCommand ?? (mPrintLockCommand = new RelayCommand(parm => OnPrintLock(), param => OnCanPrintLock())); }
        }

        public ICommand StatementLockCommand
        {
            get { return mStatementLockCommand ?? (mStatementLockCommand = new RelayCommand(parm => OnStatementLock(), param => OnCanStatementLock())); }
        }

        public ICommand CloseCommand
        {
            get { return mCloseCommand ?? (mCloseCommand = new RelayCommand(param => OnClose())); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here. The event is subscribed and the snapshot loaded before permissions
        /// and signatures are checked, since both read the list; the first or next add view model
        /// is then built using the resulting permission.
        /// </summary>
        public StatementsViewModel(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, IStatementsActionRequestHandler statementsActionRequestHandler, string sessionId)
        {
            SessionId = sessionId;
            SelectedStatementIndex = AllStatements;
            mSoftMaxProGxP = softMaxProGxP;
            mGxPPlugin = pluginGxP;
            mStatementManager = statementManager;
            mStatementManager.OnStatementsAdded += StatementAdded;
            mStatementsActionRequestHandler = statementsActionRequestHandler;
            mStatements = new ObservableCollection<IStatement>();

            UpdateStatementsViewModelCollection();

            // Editing requires the modify-statements permission and an unlocked document; the
            // statement lock is applied after the signed scan below.
            AddEditPermission = HasUserPermission(GxPAdminPermission.kModifyEStatements) && !pluginGxP.IsDocumentLocked;
            // A single signed statement marks the whole document signed in the manager, which
            // disables most editing commands.
            foreach (var statement in Statements)
            {
                if (statement.IsSigned)
                {
                    statementManager.IsDocumentSigned = true;
                    break;
                }
            }
            if (AddEditPermission)
                AddEditPermission = !statementManager.IsStatementLocked;
           
            // An empty list shows the first-statement form; otherwise a blank add view model is
            // prepared for inserting further statements.
            if (mStatements.Count == 0)
            {
                FirstStatement();
            }
            else
            {
                AddNextStatement();
            }
            // Assigned last so a UiManager exists for later scrolling and dialogs; it can be
            // replaced through the UiManager property.
            _uiManager = new DefaultUiManager();
        }

        #endregion

        #region Additional methods

        /// <summary>
        /// Shared refresh after any detected change: recreates the add view model, reloads the
        /// snapshot, clears the selection to -1 and notifies the view.
        /// </summary>
        public void AddStatementOnAddComplete()
        {
            AddNextStatement();
            UpdateStatementsViewModelCollection();
            SelectedStatementIndex = AllStatements;
            OnPropertyChanged("SelectedStatementIndex");
            OnPropertyChanged("IsAddFirstStatementVisible");
        }

        private void UpdateStatementsViewModelCollection()
        {
            // A new collection object replaces the old one, so the Statements change notification
            // is what makes the view rebind.
            mStatements = Convert(mStatementManager.GetStatements());
            OnPropertyChanged("Statements");
        }

        /// <summary>
        /// Shows the first-statement form and hands it the current edit permission;
        /// AddFirstStatement is rebuilt on each call.
        /// </summary>
        private void FirstStatement()
        {
            IsAddFirstStatementVisible = true;
            AddFirstStatement = new SingleStatementViewModel(mStatementManager);
            AddFirstStatement.AddEditPermission = AddEditPermission;
            AddFirstStatement.IsFirstStatement = true;
            OnPropertyChanged("AddFirstStatement");
        }

        private void AddNextStatement()
        {
            IsAddFirstStatementVisible = false;
            AddStatement = new SingleStatementViewModel(mStatementManager) { IsAddContent = true, IsFirstStatement = false };
        }

        private ObservableCollection<T> Convert<T>(IEnumerable<T> original)
        {
            return new ObservableCollection<T>(original);
        }

        /// <summary>
        /// Add runs through the action request handler with the current position. listIndex keeps
        /// that position, so the scroll after the added event goes to the row after it, or to the
        /// end when nothing is selected.
        /// </summary>
        private void OnAdd()
        {
            listIndex = StatementIndex;
            mStatementsActionRequestHandler.AddStatement(AddStatement, mStatementManager, StatementIndex);
        }

        /// <summary>
        /// Handler for the manager's added event. An audit entry with the trimmed title and content
        /// is written only when the list really changed and the event carries the new statement.
        /// The view is then refreshed, and it is scrolled unless displays are suppressed.
        /// </summary>
        private void StatementAdded(object sender, StatementsAddedEventArgs statementsAddedEventArgs)
        {
            if (IsStatementsCollectionModified())
            {
                if (statementsAddedEventArgs.AddedStatement != null)
                {
                    string[] args = new string[] { statementsAddedEventArgs.AddedStatement.StatementTitle.Trim(), statementsAddedEventArgs.AddedStatement.Content.Trim() };
                    CreateAuditEntry(args, "AddStatement");
                }
                AddStatementOnAddComplete();
            }
            if (!GuiAccessor.GuiAccessor.SuppressDisplays)
            {
                UiManager.ScrollIntoView(ScrollIntoView(listIndex));
            }
        }

        private bool OnCanAdd()
        {
            // Add needs an existing list; the empty case is handled by the first-statement form.
            return mStatements.Count != 0 && !mGxPPlugin.IsDocumentSigned() && AddEditPermission && !mStatementManager.IsStatementLocked;
        }

        private void OnEdit()
        {
            // With nothing selected (index -1) the edit does nothing.
            if (StatementIndex != AllStatements)
            {
                // Example: editing index 3 stores 2, and ScrollIntoView turns that back into 3;
                // index 0 stays 0 because that method leaves 0 unchanged.
                listIndex = (StatementIndex != 0) ? StatementIndex - 1 : StatementIndex;
                // The index is copied before the edit because the refresh that follows resets the
                // selection.
                var statementForEditIndex = StatementIndex;
                mStatementForEdit = SelectedStatement;
                mStatementsActionRequestHandler.EditStatement(SelectedStatement, mStatementManager, StatementIndex);
                // The audit records the title and content read back from the manager at the same
                // position after the edit, not the values held before it.
                var headerAndDescEditedStatement = mStatementManager.GetStatements().ElementAt(statementForEditIndex);
                var args = new string[] { headerAndDescEditedStatement.StatementTitle.Trim(), headerAndDescEditedStatement.Content.Trim() };
                CreateAuditEntry(args, "EditStatement");
                // IsSign false keeps UpdatingEditAndSignStatementData from writing a sign audit
                // entry for an edit.
                IsSign = false;
                KeepItemSelectedAfterUpdatingStatementData(statementForEditIndex);
            }
        }

        private bool OnCanEdit()
        {
            return (StatementIndex != AllStatements) && !mGxPPlugin.IsDocumentSigned() && AddEditPermission && !mStatementManager.IsStatementLocked;
        }

        private void OnDeleteAll()
        {
            // The confirmation dialog is skipped when displays are suppressed, so deletion
            // proceeds without asking.
            if (GuiAccessor.GuiAccessor.SuppressDisplays || UiManager.ConfirmationDialog(Resources.DeleteStatementConfirmationText, Resources.DeleteStatementConfirmationTitle))
            {
                DeleteAllStatements();
                // The audit entry and refresh happen only if deletion changed the list; the
                // first-statement form is shown either way.
                if (IsStatementsCollectionModified())
                {
                    var args = new string[] { };
                    CreateAuditEntry(args, "DeleteStatement");
                    AddStatementOnAddComplete();
                }
                FirstStatement();
            }
        }

        private bool OnCanDeleteAll()
        {
            return mStatements.Count != 0 && !mGxPPlugin.IsDocumentSigned() && AddEditPermission && !mStatementManager.IsStatementLocked;
        }

        private void OnCopy()
        {
            CopyDataToClipboard();
        }

        private bool OnCanCopy()
        {
            // Copy does not check the document's signed state, unlike paste.
            return !(mStatementManager.IsStatementLocked) && StatementIndex != AllStatements && AddEditPermission;
        }

        private void OnPaste()
        {
            listIndex = StatementIndex;
            // The pasted statement is inserted at the selected position; the false flag is passed
            // straight to the manager.
            mStatementManager.AddStatement(PasteClipboardDataInStatements(), StatementIndex, false);
            AddPasteStatement();
        }

        private bool OnCanPaste()
        {
            // This reads the clipboard each time CanExecute is evaluated; paste is disabled when
            // the clipboard holds no CopiedStatement.
            return !(mStatementManager.IsStatementLocked) && (PasteClipboardDataInStatements() != null && mStatements.Count != 0 && !mGxPPlugin.IsDocumentSigned() && AddEditPermission);

        }

        private void OnSign()
        {
            if (StatementIndex != AllStatements)
            {
                // Same off-by-one as edit, so the later scroll returns to the signed row.
                listIndex = (StatementIndex != 0) ? StatementIndex - 1 : StatementIndex;
                var statementForSignIndex = StatementIndex;
                // The handler signs using the session id; IsSign then tells the follow-up step to
                // write a sign audit entry.
                mStatementsActionRequestHandler.SignStatement(mSoftMaxProGxP, mGxPPlugin, mStatementManager, StatementIndex, SessionId);
                IsSign = true;
                KeepItemSelectedAfterUpdatingStatementData(statementForSignIndex);
            }
        }
        private bool OnCanSign()
        {
            bool canSign = false;
            // Signing requires a selected, unsigned statement, an unlocked statement set, the
            // e-signature permission and no offline database connection.
            if (StatementIndex != AllStatements && SelectedStatement != null)
            {
                canSign = !(mStatementManager.IsStatementLocked) && !SelectedStatement.IsSigned && HasUserPermission(GxPAdminPermission.kESignaturePermission) && !mGxPPlugin.IsOfflineDatabaseConnected;
            }
            // Each user may sign at most one statement: once the session's user has signed any,
            // signing is disabled. The manager is queried only when the earlier checks passed,
            // because && stops at false.
            canSign = canSign && !mStatementManager.HasUserSignedAnyStatement(mGxPPlugin.GetSessionSummary(SessionId).GetUserId(), mGxPPlugin.GetSessionSummary(SessionId).GetUserGuid());
            return canSign;
        }

        private void OnUnSign()
        {
            // Confirmation is skipped when displays are suppressed. Without a selection the
            // handler call is skipped, but the list is still reloaded.
            if (GuiAccessor.GuiAccessor.SuppressDisplays || UiManager.ConfirmationDialog(Resources.RemoveUserStatementsSignatureConfirmationText, Resources.RemoveStatementsSignatureConfirmationTitle))
            {
                if (StatementIndex != AllStatements)
                {
                    listIndex = (StatementIndex != 0) ? StatementIndex - 1 : StatementIndex;
                    var statementForUnsignIndex = StatementIndex;
                    mStatementsActionRequestHandler.RemoveSignature(mSoftMaxProGxP, mGxPPlugin, mStatementManager, SessionId, StatementIndex);
                    IsSign = false;
                    KeepItemSelectedAfterUpdatingStatementData(statementForUnsignIndex);
                }
                UpdateStatementsViewModelCollection();
                // If removing the signature left the document unsigned, the add view model and
                // selection are reset as after an add.
                if (!mStatementManager.IsDocumentSigned)
                {
                    AddStatementOnAddComplete();
                }
            }
        }
        private bool OnCanRemoveSign()
        {
            if (!(mStatementManager.IsStatementLocked))
            {
                if (SelectedStatement?.IsSigned == true && !mGxPPlugin.IsOfflineDatabaseConnected)
                {
                    // && binds tighter than ||, so the general remove permission alone is enough.
                    // Otherwise the remove-user permission applies only when
                    // SelectedStatementIndex equals the index of the statement this user signed.
                    return HasUserPermission(GxPAdminPermission.kRemoveESignaturePermission) || HasUserPermission(GxPAdminPermission.kRemoveUserSignaturePermission) && SelectedStatementIndex == mStatementManager.GetUserSignedStatement(mGxPPlugin.GetSessionSummary(SessionId).GetUserId(), mGxPPlugin.GetSessionSummary(SessionId).GetUserGuid());
                }
            }
            return false;
        }

        private void OnRemoveUserSign()
        {
            if (GuiAccessor.GuiAccessor.SuppressDisplays || UiManager.ConfirmationDialog(Resources.RemoveUserStatementsSignatureConfirmationText, Resources.RemoveStatementsSignatureConfirmationTitle))
            {
                // Removes the current user's own signature without needing a selection, then
                // reloads the list.
                mStatementsActionRequestHandler.RemoveUserSignature(mSoftMaxProGxP, mGxPPlugin, mStatementManager, SessionId);
                UpdateStatementsViewModelCollection();
            }
        }

        private bool OnCanRemoveUserSign()
        {
            // Enabled only when the document is signed, the user has signed some statement, the
            // user holds the remove-user permission and the database is not offline.
            return !(mStatementManager.IsStatementLocked) && mStatements.Count > 0 && mStatementManager.IsDocumentSigned && HasUserPermission(GxPAdminPermission.kRemoveUserSignaturePermission) && !mGxPPlugin.IsOfflineDatabaseConnected && mStatementManager.HasUserSignedAnyStatement(mGxPPlugin.GetSessionSummary(SessionId).GetUserId(), mGxPPlugin.GetSessionSummary(SessionId).GetUserGuid());
        }

        private void OnPrintLock()
        {
            // Toggles the manager's print flag; only IsStatementToBePrinted is notified.
            mStatementManager.SetPrintLock( !mStatementManager.IsStatementToBePrinted);
            OnPropertyChanged("IsStatementToBePrinted");
        }

        private bool OnCanPrintLock()
        {
            // Requires a session id that differs from Guid.Empty's text form, edit permission, and
            // the print-options permission checked for that session.
            return !(SessionId == Guid.Empty.ToString()) && AddEditPermission && mGxPPlugin.HasUserPermission(GxPAdminPermission.kEditPrintOptionsPermission, SessionId);
        }

        private void OnStatementLock()
        {
            // Toggles the lock, then raises every dependent Is...Enabled flag so bound controls
            // re-query their checks.
            mStatementManager.SetStatementLock( !mStatementManager.IsStatementLocked);
            OnPropertyChanged("IsAddStatementEnabled");
            OnPropertyChanged("IsEditStatementEnabled");
            OnPropertyChanged("IsDeleteStatementEnabled");
            OnPropertyChanged("IsCopyStatementEnabled");
            OnPropertyChanged("IsPasteStatementEnabled");
            OnPropertyChanged("IsSignStatementEnabled");
            OnPropertyChanged("IsStatementLocked");
            OnPropertyChanged("IsStatementToBePrinted");
            // Recomputed from the modify permission and the new lock state, then pushed into both
            // add view models so their forms follow the lock.
            AddEditPermission = HasUserPermission(GxPAdminPermission.kModifyEStatements) && !mStatementManager.IsStatementLocked;
            if (AddFirstStatement != null)
            {
                AddFirstStatement.AddEditPermission = AddEditPermission;
            }
            if (AddStatement != null)
            {
                AddStatement.AddEditPermission = AddEditPermission;
            }
        }

        private bool OnCanStatementLock()
        {
            // Locking is refused once the document is signed or for a user with no access rights;
            // otherwise it requires the lock-sections permission.
            if (mStatementManager.IsDocumentSigned || mGxPPlugin.IsUserWithNoAccessRights)
            {
                return false;
            }
            return !mStatementManager.IsDocumentSigned && HasUserPermission(GxPAdminPermission.kLockSectionsP);
        }

        private void OnClose()
        {
            // Closes only when a dialog manager has been assigned; otherwise the command does
            // nothing.
            if (DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }

        private bool IsStatementsCollectionModified()
        {
            // Compares the local snapshot with a fresh list from the manager, element by element
            // using default equality. Any difference in count, order or item counts as a change.
            // Reading Statements here also updates IsAddFirstStatementVisible.
            return !Statements.ToList().SequenceEqual(mStatementManager.GetStatements().ToList());
        }

        public void AddPasteStatement()
        {
            if (IsStatementsCollectionModified())
            {
                // The clipboard is read again for the audit entry, so it records whatever the
                // clipboard holds at this moment.
                var args = new string[] { PasteClipboardDataInStatements().StatementTitle, PasteClipboardDataInStatements().Content };
                CreateAuditEntry(args, "PasteStatement");
                AddStatementOnAddComplete();
            }
            // The selection is cleared even when nothing changed.
            SelectedStatementIndex = AllStatements;
            OnPropertyChanged("SelectedStatementIndex");
            if (!GuiAccessor.GuiAccessor.SuppressDisplays)
            {
                UiManager.ScrollIntoView(ScrollIntoView(listIndex));
            }
        }

        /// <summary>
        /// Turns a saved index into a scroll target. With statements present, 0 stays 0, any other
        /// index n becomes n + 1, and -1 becomes the last index (for example, 4 items and -1 give
        /// 3). With no statements it returns -1.
        /// </summary>
        private int ScrollIntoView(int statementIndex)
        {
            var scrollToIndex = AllStatements;
            if (statementIndex == 0 && Statements.Count() != 0)
            {
                scrollToIndex = statementIndex;
            }
            else if (statementIndex != AllStatements && Statements.Count() != 0)
            {
                scrollToIndex = statementIndex + 1;
            }
            else if (Statements.Count() != 0 && statementIndex == AllStatements)
            {
                scrollToIndex = Statements.Count() - 1;
            }
            return scrollToIndex;
        }

        private void DeleteAllStatements()
        {
            // Passing AllStatements asks the manager to delete every statement.
            mStatementManager.DeleteStatement(AllStatements);
        }

        private void CopyDataToClipboard()
        {
            // SetData with a plain object registers it under its own type name, and the type is
            // serializable, so PasteClipboardDataInStatements can find it by
            // typeof(CopiedStatement).
            DataObject copyStatement = new DataObject();
            copyStatement.SetData(new CopiedStatement(mSelectedStatement.StatementTitle, mSelectedStatement.Content));
            Clipboard.SetDataObject(copyStatement);
        }

        /// <summary>
        /// Builds a new Statement holding the clipboard's title and content, or returns null when
        /// the clipboard has no CopiedStatement; each call creates a separate object.
        /// </summary>
        private IStatement PasteClipboardDataInStatements()
        {
            IStatement statement = new Statement();
            DataObject pasteStatement = (DataObject)Clipboard.GetDataObject();
            if (pasteStatement != null && pasteStatement.GetDataPresent(typeof(CopiedStatement)))
            {
                var data = pasteStatement.GetData(typeof(CopiedStatement)) as CopiedStatement;
                if (data != null)
                {
                    statement.StatementTitle = data.StatementTitle;
                    statement.Content = data.StatementContent;
                    return statement;
                }
            }
            return null;
        }

        /// <summary>
        /// Used after edit, sign or unsign. If the list changed, it refreshes the list, restores
        /// the selection to the saved index, notifies the signed state, then scrolls and writes the
        /// optional sign audit entry.
        /// </summary>
        public void KeepItemSelectedAfterUpdatingStatementData(int statementIndex)
        {
            if (IsStatementsCollectionModified())
            {
                AddStatementOnAddComplete();
                SelectedStatementIndex = statementIndex;
                OnPropertyChanged("SelectedStatementIndex");
                OnPropertyChanged("IsDocumentSigned");
                UpdatingEditAndSignStatementData();
            }
        }

        /// <summary>
        /// Scrolls to listIndex unless displays are suppressed. After a signing it formats the
        /// signature line from the signer's name and timestamp, and writes a SignStatement audit
        /// entry with the title, content, optional note text and that line.
        /// </summary>
        public void UpdatingEditAndSignStatementData()
        {
            if (!GuiAccessor.GuiAccessor.SuppressDisplays)
            {
                UiManager.ScrollIntoView(ScrollIntoView(listIndex));
            }

            if (IsSign)
            {
                StatementSignature = string.Format(Resources.StatementSignature, SelectedStatement.SignatureUserName, DateFromBinary(SelectedStatement.SignatureTimeStamp).ToString(Resources.GxPDateTimeFormat));
                string noteWithSignature = string.Empty;
                // The note part stays empty unless the statement carries a note.
                if (SelectedStatement.Note != string.Empty)
                {
                    noteWithSignature = string.Format(AuditTrailMessages.AuditEntryAfterSignWithNote, SelectedStatement.Note);
                }
                string[] args = new string[] { SelectedStatement.StatementTitle, SelectedStatement.Content, noteWithSignature, StatementSignature };
                CreateAuditEntry(args, "SignStatement");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the manager's event from calling into this view model after
            // disposal.
            mStatementManager.OnStatementsAdded -= StatementAdded;
            base.Dispose(disposing);
        }

        private bool HasUserPermission(GxPAdminPermission gxPAdminPermission)
        {
            return mGxPPlugin.HasUserPermission(gxPAdminPermission, SessionId);
        }

        /// <summary>
        /// Every audit entry is keyed with the plugin's currently selected audit key.
        /// </summary>
        private void CreateAuditEntry(string[] args, string auditAction)
        {
            mSoftMaxProGxP.AddAuditTrail(auditAction, args, mGxPPlugin.SelectedAuditKey);
        }

        /// <summary>
        /// Strings shorter than 17 characters are right-padded with zeros to 17 digits and read as
        /// ticks after 1 January 1904. For example, "1" becomes 10000000000000000 ticks, about 31.7
        /// years after that date. Strings of 17 or more characters are parsed as a DateTime binary
        /// value.
        /// </summary>
        private DateTime DateFromBinary(string binaryDate)
        {
            DateTime dt;
            if ((binaryDate.Length < 17))
            {
                DateTime baseDate = new DateTime(1904, 1, 1);
                do
                {
                    binaryDate = binaryDate + "0";
                } while (binaryDate.Length != 17);
                long longDate = baseDate.Ticks + long.Parse(binaryDate);
                dt = new DateTime(longDate);
            }
            else
            {
                dt = DateTime.FromBinary(long.Parse(binaryDate));
            }
            return dt;
        }
        #endregion
    }

    /// <summary>
    /// Title-and-content pair placed on the clipboard; marked serializable so it can be stored
    /// there as data.
    /// </summary>
    [Serializable]
    public class CopiedStatement
    {
        private string mStatementTitle = string.Empty;
        private string mStatementContent = string.Empty;

        public CopiedStatement(string statementTitle, string statementContent)
        {
            mStatementTitle = statementTitle;
            mStatementContent = statementContent;
        }

        public string StatementTitle
        {
            get { return mStatementTitle; }
            set { mStatementTitle = value; }
        }

        public string StatementContent
        {
            get { return mStatementContent; }
            set { mStatementContent = value; }
        }
    }
}
