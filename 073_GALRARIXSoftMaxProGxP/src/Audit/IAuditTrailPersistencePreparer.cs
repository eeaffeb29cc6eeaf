/*
 * Defines one step that takes the audit points present and a session summary and returns the
 * points to persist.
 */
using System.Collections.Generic;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    public interface IAuditTrailPersistencePreparer
    {
        IEnumerable<ISoftMaxProAudit> Prepare(IEnumerable<ISoftMaxProAudit> auditPointsPresent, ISessionSummary session);
    }
}
