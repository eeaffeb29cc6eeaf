using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController
{
    /// <summary>A section which can be identified in the audit trail.</summary>
    public interface IAuditableSection
    {
        /// <summary>Gets the audit identifier of the section.</summary>
        IAuditObjectIdentifier AuditObjectIdentifier { get; }
    }
}
