/*
 * Carries out statement actions. Adding, editing, signing and removing signatures act on an
 * IStatementManager by index. The signing and removal steps also receive the SoftMaxPro GxP
 * object, the plugin and the session id.
 */
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.GxPInterface
{
    public interface IStatementsActionRequestHandler
    {
        void AddStatement(GALRARIX.GxPModelInterface.IStatement statement, IStatementManager statementManager, int statementIndex);
        void EditStatement(GALRARIX.GxPModelInterface.IStatement statement, IStatementManager statementManager, int statementIndex);
        void SignStatement(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, int statementIndex, string sessionId);
        /// <summary>
        /// These authenticate hooks sit beside IGxPInterface.AuthenticateUser, whose
        /// AuthenticationRequestType has VerifySigning and VerifyUnsigning values.
        /// </summary>
        void AuthenticateUserForSigning(GALRARIX.GxPModelInterface.IStatement statement);
        void AuthenticateUserForRemoveSigning();
        void RemoveAllSignatures(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId);
        /// <summary>
        /// This is the only removal that takes an index, and it comes after the session id, whereas
        /// SignStatement takes the index before it.
        /// </summary>
        void RemoveSignature(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId, int selectedStatementIndex);
        void RemoveUserSignature(ISoftMaxProGxP softMaxProGxP, IGxPInterface pluginGxP, IStatementManager statementManager, string sessionId);
        void AuditEntryForRemoveSign();
        void AuthenticateUserForUnsign(string title, string note);
    }
}
