/*
 * Prepares nothing for persistence: whatever audit points and session are passed, the result is
 * always an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    internal class NullFilePreparer : IAuditTrailPersistencePreparer
    {

        public IEnumerable<ISoftMaxProAudit> Prepare(IEnumerable<ISoftMaxProAudit> auditPointsPresent, ISessionSummary session)
        {
            return Enumerable.Empty<ISoftMaxProAudit>();
        }
    }
}
