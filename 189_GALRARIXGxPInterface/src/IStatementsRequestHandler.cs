/*
 * Shows or prints the statement list, receiving the plugin, the statement manager, the action
 * handler and the session id; printing returns an untyped object.
 */
namespace GALRARIX.GxPInterface
{
    public interface IStatementsRequestHandler
    {
        void ViewStatements(IGxPInterface iGxPInterface, IStatementManager iStatementManager, IStatementsActionRequestHandler iStatementsActionRequestHandler, string sessionId);
        object PrintStatements(IGxPInterface iGxPInterface, IStatementManager iStatementManager, IStatementsActionRequestHandler iStatementsActionRequestHandler, string sessionId);
    }
}
