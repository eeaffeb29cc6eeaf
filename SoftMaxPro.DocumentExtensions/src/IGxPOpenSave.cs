using System;

namespace SoftMaxPro
{
    /// <summary>
    /// The GxP side of an open/save service: the mode, and the audit entries it raises.
    /// </summary>
    public interface IGxPOpenSave
    {
        bool IsGxP { get; set; }

        event EventHandler<IAuditEntry> LogAuditEntry;
    }
}
