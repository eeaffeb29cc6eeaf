/*
 * Turns a collection of deserialized audit records into a collection typed by the audit interface,
 * keeping the records in their original order.
 */
using System.Collections.ObjectModel;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableAuditTrail
    {
        public static Collection<ISoftMaxProAudit> CopyFromDeserializeAuditData(
            Collection<SerializableAudit> auditData)
        {
            Collection<ISoftMaxProAudit> softMaxProAudittrails = new Collection<ISoftMaxProAudit>();
            // An empty input gives an empty collection. A null input throws as soon as the loop
            // starts.
            foreach (SerializableAudit serializableAudit in auditData)
            {
                softMaxProAudittrails.Add(serializableAudit);
            }
            return softMaxProAudittrails;
        }
    }
}
