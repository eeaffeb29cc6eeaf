/*
 * Adds a note to an audit trail for one session.
 */
namespace GALRARIX.GxPInterface
{
    public interface IAddNoteToAuditTrailRequestHandler
    {
        void AddNoteToAuditTrail(IAuditManager iAuditManager, string sessionId);
    }
}
