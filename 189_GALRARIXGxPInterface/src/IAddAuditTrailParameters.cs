/*
 * Bundles the settable strings for one audit entry passed to IGxPInterface.AddAuditTrail.
 */
namespace GALRARIX.GxPInterface
{
    public interface IAddAuditTrailParameters
    {
        string AuditKey { get; set; }
        string AuditEvent { get; set; }
        string AuditMessage { get; set; }
        string DateTimeFormat { get; set; }
        string SessionId { get; set; }
        string UserNameLabel { get; set; }
    }
}
