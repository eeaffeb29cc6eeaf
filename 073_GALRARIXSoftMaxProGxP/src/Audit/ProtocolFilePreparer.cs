/*
 * Passes the present audit points through unchanged for persistence and does not use the session
 * summary.
 */
using System.Collections.Generic;
using System.Resources;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    internal class ProtocolFilePreparer : IAuditTrailPersistencePreparer
    {
        private readonly string mDataFileExtension;
        private readonly ResourceManager mResourceManager;

        internal ProtocolFilePreparer(string dataFileExtension, ResourceManager resourceManager)
        {
            mDataFileExtension = dataFileExtension;
            mResourceManager = resourceManager;
        }

        public IEnumerable<ISoftMaxProAudit> Prepare(IEnumerable<ISoftMaxProAudit> auditPointsPresent, ISessionSummary session)
        {
            // Returns the same sequence it received rather than a copy, so the caller enumerates
            // it just as it was passed in.
            return auditPointsPresent;
        }
    }
}
