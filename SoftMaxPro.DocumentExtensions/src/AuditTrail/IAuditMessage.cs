using System.Collections.Generic;

namespace SoftMaxPro.AuditTrail
{
    /// <summary>
    /// One audit trail entry: a message key with its parameters, written against the ids of the
    /// objects it concerns, or against every open object when it is a broadcast.
    /// </summary>
    public interface IAuditMessage
    {
        string GetAuditMessageKey();

        string[] GetAuditMessageParameters();

        IEnumerable<IAuditObjectIdentifier> GetAuditIds();

        bool IsBroadcastMessage();
    }
}
