/*
 * Prepares audit points for a data file by returning the given sequence unchanged, without
 * consulting the session summary.
 */
using System.Collections.Generic;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    internal class DataFilePreparer : IAuditTrailPersistencePreparer
    {
        public IEnumerable<ISoftMaxProAudit> Prepare(IEnumerable<ISoftMaxProAudit> auditPointsPresent, ISessionSummary session)
        {
            return auditPointsPresent;
        }
    }
}
