/*
 * Manages a document's statements by index: adding, editing, deleting and signing them, looking up
 * a user's signatures by id and Guid, and keeping document, statement and print lock flags. Three
 * events report additions, data changes and signing.
 */
using System;
using System.Collections.Generic;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPInterface
{
    public interface IStatementManager
    {
        /// <summary>
        /// fireAddEvent defaults to true and is named for the add event, whose
        /// StatementsAddedEventArgs carries the single added statement.
        /// </summary>
        IStatement AddStatement(IStatement statement, int statementIndex, bool fireAddEvent = true);
        IEnumerable<IStatement> GetStatements();
        string NextStatementTitle();
        IStatement EditStatement(IStatement statement, int statementIndex);
        void DeleteStatement(int statementIndex);
        bool HasUserSignedAnyStatement(string userId, Guid userGuid);
        int GetUserSignedStatement(string userId, Guid userGuid);
        void SignStatement(int statementIndex, IStatement statement);
        bool IsDocumentSigned { get; set; }
        void RemoveAllSignatures();
        void RemoveSignature(int statementIndex);
        /// <summary>
        /// The print and statement flags are properties here, and SetPrintLock and SetStatementLock
        /// give method forms for changing locks.
        /// </summary>
        bool IsStatementToBePrinted { get; set; }
        bool IsStatementLocked { get; set; }
        bool IsDocumentLocked { get; set; }
        void SetPrintLock(bool isPrintToBeLocked);
        void SetStatementLock(bool isStatementToBeLocked);

        // events
        event EventHandler<StatementsAddedEventArgs> OnStatementsAdded;
        event EventHandler OnStatementsDataModified;
        event EventHandler OnStatementSigned;
    }
}
