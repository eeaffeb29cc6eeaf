/*
 * Views, prints and annotates an audit trail chosen by key; printing returns an untyped object
 * plus candidate page-break rows.
 */
namespace GALRARIX.GxPInterface
{
    public interface IAuditTrailRequestHandler
    {
        void ViewAuditTrail(IGxPInterface gxp, IAuditManager iAuditManager, string auditKey, string sessionId, string header);
        object PrintAuditTrail(IGxPInterface gxp, IAuditManager iAuditManager, string auditKey, string sessionId, out double[] pageBreakRowCandidates);
        void AddAuditNote(IAuditManager iAuditManager, string auditKey, string sessionId);
    }
}
