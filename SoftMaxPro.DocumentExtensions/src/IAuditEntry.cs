namespace SoftMaxPro
{
    /// <summary>
    /// An audit entry raised by an open/save service, with the values before and after.
    /// </summary>
    public interface IAuditEntry : AuditTrail.IAuditObjectIdentifier
    {
        string AuditEventName { get; }

        string Message { get; }

        string OldValue { get; }

        string NewValue { get; }

        EventKinds EventKind { get; }
    }
}
