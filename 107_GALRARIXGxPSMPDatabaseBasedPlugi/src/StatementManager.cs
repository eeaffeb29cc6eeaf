using GALRARIX.GxPInterface;
using GALRARIX.GxPModelInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// An implementation of the statement manager interface for the GALRARIX.GxPSMPDatabaseBasedPlugin
    /// </summary>
    public class StatementManager : IStatementManager
    {

        #region private fields
        private readonly Collection<IStatement> _statements;
        /// <summary>
        /// Maps the number at the end of a default statement title to how many statements currently
        /// carry that title.
        /// </summary>
        private IDictionary<int, int> _statementTitleId;
        /// <summary>
        /// Shared scratch value: GetId writes it and the title parsers overwrite it with each
        /// parsed number.
        /// </summary>
        private int _statementId;
        #endregion

        /// <summary>
        /// Have the statements been signed
        /// </summary>
        public bool IsDocumentSigned { get; set; }

        /// <summary>
        /// Event for when the statements are modified
        /// </summary>
        public event EventHandler OnStatementsDataModified;

        /// <summary>
        /// Event for when a user signs any statement
        /// </summary>
        public event EventHandler OnStatementSigned;

        /// <summary>
        /// Event for when a statement is added
        /// </summary>
        public event EventHandler<StatementsAddedEventArgs> OnStatementsAdded;

        /// <summary>
        /// Is statement to be printed or not
        /// </summary>
        public bool IsStatementToBePrinted { get; set; }

        /// <summary>
        /// Is statement to be locked or not
        /// </summary>
        public bool IsStatementLocked { get; set; }

        /// <summary>
        /// Is the doucment locked or not
        /// </summary>
        public bool IsDocumentLocked { get; set; }

        #region constructors
        /// <summary>
        /// Null constructor of Statement Manager
        /// </summary>
        public StatementManager() : this(new Collection<IStatement>())
        {
            IsStatementToBePrinted = true;
        }

        /// <summary>
        /// Stores statements passed in the collection internally.
        /// Initializes the dictionary used to find and ensure unique IDs for statements
        /// </summary>
        /// <param name="statements"></param>
        public StatementManager(Collection<IStatement> statements)
        {
            IsStatementToBePrinted = true;

            // Always true here, since nothing sets the dictionary before this constructor runs.
            if (_statementTitleId == null)
            {
                _statementTitleId = new Dictionary<int, int>();
            }

            _statements = statements;
            // Registers the numbers of existing default titles so new titles do not reuse them.
            foreach (IStatement statement in statements)
            {
                AddStatementIdToStatementTitleIdDictionary(statement.StatementTitle);
            }
        }
        #endregion

        /// <summary>
        /// Get statements method
        /// </summary>
        /// <returns>Returns the statement collection</returns>
        public IEnumerable<IStatement> GetStatements()
        {
            return _statements;
        }

        /// <summary>
        /// Adds a new statement
        /// </summary>
        /// <param name="statement">The statement to add</param>
        /// <param name="statementIndex">The index of the statement</param>
        /// <param name="fireAddEvent"></param>
        /// <returns></returns>
        public IStatement AddStatement(IStatement statement, int statementIndex, bool fireAddEvent = true)
        {
            // Stores a fresh copy with only content and title; note and signature details of the
            // passed statement are not carried over.
            IStatement newStatement
            = new Statement
            {
                Content = statement.Content,
                StatementTitle = AddStatementIdToStatementTitleIdDictionary(statement.StatementTitle)
            };

            // Index -1 or an empty list appends; otherwise the new statement goes directly after
            // the given index, e.g. index 2 inserts at position 3.
            if (statementIndex == -1 || _statements.Count == 0)
            {
                _statements.Add(newStatement);
            }
            else
            {
                _statements.Insert(statementIndex + 1, newStatement);
            }

            // The modified event is always raised; only the added event can be suppressed.
            if (fireAddEvent)
            {
                RaiseOnStatementsAdded(newStatement);
            }

            RaiseOnStatementsDataModified();
            return newStatement;
        }

        /// <summary>
        /// Returns the next statement title
        /// </summary>
        /// <returns>the next statement title</returns>
        public string NextStatementTitle()
        {
            // Each call advances the id, e.g. with 3 statements and ids 4 and 5 taken it returns
            // the default text followed by 6.
            return Properties.Resources.DefaultStatementText + GetId();
        }

        /// <summary>
        /// Edits the statement given content, note, is signed, signature timestamp, signature user (ID)
        /// and the statement index of the statement
        /// </summary>
        /// <param name="statement">The statement to edit</param>
        /// <param name="statementIndex">Statement index of the statement to edit</param>
        /// <returns>Returns the edited statement</returns>
        public IStatement EditStatement(IStatement statement, int statementIndex)
        {
            // The new title is registered before the old one is removed, so editing a statement
            // without changing its title keeps its count above zero throughout.
            IStatement editStatement
                = new Statement
                {
                    Content = statement.Content,
                    StatementTitle = AddStatementIdToStatementTitleIdDictionary(statement.StatementTitle),
                    Note = statement.Note,
                    IsSigned = statement.IsSigned,
                    SignatureTimeStamp = statement.SignatureTimeStamp,
                    SignatureUserId = statement.SignatureUserId,
                    SignatureUserName = statement.SignatureUserName,
                    SignatureUserGuid = statement.SignatureUserGuid
                };
            // Throws if the index is out of range.
            RemoveStatementIdFromDictionary(_statements[statementIndex].StatementTitle);
            _statements.RemoveAt(statementIndex);
            _statements.Insert(statementIndex, editStatement);
            RaiseOnStatementsDataModified();
            return editStatement;
        }

        /// <summary>
        /// Deletes the statement
        /// </summary>
        /// <param name="statementIndex">Statement index of statement to delete</param>
        public void DeleteStatement(int statementIndex)
        {
            // Index -1 clears every statement and all title counts at once.
            if (statementIndex == -1)
            {
                _statements.Clear();
                _statementTitleId.Clear();
            }
            else
            {
                RemoveStatementIdFromDictionary(_statements[statementIndex].StatementTitle);
                _statements.RemoveAt(statementIndex);
            }
            RaiseOnStatementsDataModified();
        }

        /// <summary>
        /// Checks if any of the statements have been signed by the current user
        /// </summary>
        /// <param name="userId">User ID of the user</param>
        /// <param name="userGuid">User Guid of the user</param>
        /// <returns></returns>
        public bool HasUserSignedAnyStatement(string userId, Guid userGuid)
        {
            var hasUserSigned = false;
            // A missing user id means no match, even if a GUID is supplied.
            if (string.IsNullOrEmpty(userId))
            {
                return false;
            }

            foreach (IStatement statement in _statements)
            {

                // The GUID is compared only when both sides have one; otherwise the user id is
                // compared ignoring case with the current culture.
                if (userGuid != Guid.Empty && statement.SignatureUserGuid != Guid.Empty)
                {
                    if (userGuid.Equals(statement.SignatureUserGuid))
                    {
                        hasUserSigned = true;
                        break;
                    }
                }
                else
                {
                    // Just in case we did not get a guid passed in, use the userid.
                    if (userId.Equals(statement.SignatureUserId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        hasUserSigned = true;
                        break;
                    }
                }
            }

            return hasUserSigned;
        }

        /// <summary>
        /// Obtains the statement the user has signed
        /// </summary>
        /// <param name="userId">User ID of the user</param>
        /// <param name="userGuid">User Guid of the user</param>
        /// <returns>Index of the statement which user has signed, else returns -1</returns>
        [return: SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public int GetUserSignedStatement(string userId, Guid userGuid)
        {
            // Returns the first signed position found, so with several signatures by one user only
            // the lowest index is reported.
            if (string.IsNullOrEmpty(userId))
            {
                return -1;
            }

            for (var statementIndex = 0; statementIndex < _statements.Count; statementIndex++)
            {
                if (userGuid != Guid.Empty && _statements[statementIndex].SignatureUserGuid != Guid.Empty)
                {
                    if (userGuid.Equals(_statements[statementIndex].SignatureUserGuid))
                    {
                        return statementIndex;
                    }
                }
                else
                {
                    // Just in case we did not get a guid passed in, use the userid.
                    if (userId.Equals(_statements[statementIndex].SignatureUserId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return statementIndex;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Signs statement of the given index, using the statement passed
        /// </summary>
        /// <param name="statementIndex">Index of the statement to be signed</param>
        /// <param name="statement">Statement with the signature details</param>
        public void SignStatement(int statementIndex, IStatement statement)
        {
            // Replaces the statement at the index with a copy carrying the signature, then marks
            // the document signed regardless of the IsSigned value passed.
            EditStatement(statement, statementIndex);
            IsDocumentSigned = true;
            RaiseOnStatementSigned();
        }

        /// <summary>
        /// Removes all statement of their signature
        /// </summary>
        public void RemoveAllSignatures()
        {
            // Also clears the notes; both events are raised even when nothing was signed.
            for (var statementIndex = 0; statementIndex < _statements.Count; statementIndex++)
            {
                _statements[statementIndex].IsSigned = false;
                _statements[statementIndex].SignatureTimeStamp = string.Empty;
                _statements[statementIndex].SignatureUserId = string.Empty;
                _statements[statementIndex].SignatureUserName = string.Empty;
                _statements[statementIndex].SignatureUserGuid = Guid.Empty;
                _statements[statementIndex].Note = string.Empty;

            }

            IsDocumentSigned = false;
            RaiseOnStatementsDataModified();
            RaiseOnStatementSigned();
        }

        /// <summary>
        /// Removes signature of the statement
        /// </summary>
        /// <param name="statementIndex"></param>
        public void RemoveSignature(int statementIndex)
        {
            _statements[statementIndex].IsSigned = false;
            _statements[statementIndex].SignatureTimeStamp = string.Empty;
            _statements[statementIndex].SignatureUserId = string.Empty;
            _statements[statementIndex].SignatureUserName = string.Empty;
            _statements[statementIndex].SignatureUserGuid = Guid.Empty;
            _statements[statementIndex].Note = string.Empty;

            // The document stays signed while any other statement still carries a signature.
            IsDocumentSigned = CheckIfAnyStatementSigned();

            RaiseOnStatementsDataModified();
            RaiseOnStatementSigned();
        }

        #region private methods
        /// <summary>
        /// Method to check if any statements are signed
        /// </summary>
        /// <returns>Returns false if all statements are not signed, else returns true</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private bool CheckIfAnyStatementSigned()
        {
            foreach (IStatement statement in _statements)
            {
                if (statement.IsSigned)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region public methods
        /// <summary>
        /// SetPrintLock
        /// </summary>
        /// <param name="isPrintToBeLocked">Flag if the statement print is to be locked</param>
        public void SetPrintLock(bool isPrintToBeLocked)
        {
            // Despite the parameter name, true means the statement is to be printed.
            this.IsStatementToBePrinted = isPrintToBeLocked;
            this.RaiseOnStatementsDataModified();
        }

        /// <summary>
        /// SetStatementLock
        /// </summary>
        /// <param name="isStatementToBeLocked">Flag is the statement is to be locked or not</param>
        public void SetStatementLock(bool isStatementToBeLocked)
        {
            this.IsStatementLocked = isStatementToBeLocked;
            this.RaiseOnStatementsDataModified();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Helper method mehod to raise OnStatementsDataModified event
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void RaiseOnStatementsDataModified()
        {
            OnStatementsDataModified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Helper method to raise OnStatementSigned event
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void RaiseOnStatementSigned()
        {
            OnStatementSigned?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Helper method to raise OnStatementsAdded event
        /// </summary>
        /// <param name="statement">The added statement</param>
        [SuppressMessage("Microsoft.Globalization", "CA1303")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void RaiseOnStatementsAdded(IStatement statement)
        {
            OnStatementsAdded?.Invoke(this, new StatementsAddedEventArgs(statement));
        }

        /// <summary>
        /// Helper method to get the id of a statement, where id is an integer.
        /// It makes sure there are no duplicates in the statement ids by incrementing the id until a unique value is found.
        /// </summary>
        /// <returns>Returns the id of the statement</returns>
        private int GetId()
        {
            // Starts one above the statement count and skips every number already in use, e.g.
            // with 2 statements and ids 3 and 4 taken it yields 5.
            _statementId = _statements.Count;
            do
            {
                _statementId++;
            }
            while (_statementTitleId.ContainsKey(_statementId));
            return _statementId;
        }

        /// <summary>
        /// Method which stores the statementId as the key of the dictionary and number of statements with the same ID as value
        /// For unique statement title eg. "statement__TaskGroup__Statement1" value would be 1
        /// </summary>
        /// <param name="statementTitle"></param>
        private string AddStatementIdToStatementTitleIdDictionary(string statementTitle)
        {
            string defaultStatementTitle = Properties.Resources.DefaultStatementText;

            // Calls NextStatementTitle, which advances the id; a title equal to the newly
            // generated one is registered under that id with a count of one.
            if (NextStatementTitle() == statementTitle)
            {
                // Throws if that id is already registered.
                _statementTitleId.Add(_statementId, 1);
            }
            else if (statementTitle.StartsWith(defaultStatementTitle, StringComparison.Ordinal))
            {
                // Only titles that are the default text followed by a whole number are counted; a
                // failed parse leaves the id at zero and nothing is recorded.
                bool isConversionSuccessful = Int32.TryParse(statementTitle.Replace(defaultStatementTitle, ""), out _statementId);

                if (isConversionSuccessful)
                {
                    if (_statementTitleId.ContainsKey(_statementId))
                    {
                        // Duplicate titles raise the count so one removal does not free the number
                        // while another statement still uses it.
                        _statementTitleId[_statementId] = _statementTitleId[_statementId] + 1;
                    }
                    else
                    {
                        _statementTitleId.Add(_statementId, 1);
                    }
                }
            }
            // The title is returned unchanged; this only records it.
            return statementTitle;
        }

        /// <summary>
        /// Removes the statement title(id) from dictionary, which keeps track of all statementTitles(ids).
        /// </summary>
        /// <param name="statementTitle">statementTitle to delete from dictionary</param>
        private void RemoveStatementIdFromDictionary(string statementTitle)
        {
            string defaultStatementTitle = Properties.Resources.DefaultStatementText;

            if (statementTitle.StartsWith(defaultStatementTitle, StringComparison.Ordinal))
            {
                // Titles that are not the default text plus a number are ignored, as are numbers
                // not currently registered.
                bool isConversionSuccessful = Int32.TryParse(statementTitle.Replace(defaultStatementTitle, ""), out _statementId);
                if (isConversionSuccessful)
                {
                    if (_statementTitleId.ContainsKey(_statementId))
                    {
                        // Counts never drop below one; the entry is removed instead so GetId may
                        // reuse the number.
                        if (_statementTitleId[_statementId] > 1)
                        {
                            _statementTitleId[_statementId] = _statementTitleId[_statementId] - 1;
                        }
                        else
                        {
                            _statementTitleId.Remove(_statementId);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
