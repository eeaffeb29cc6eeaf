namespace SoftMaxPro.AuditTrail
{
    /// <summary>
    /// Writes audit trail entries.
    /// </summary>
    public interface IAudit
    {
        void Audit(IAuditMessage message);
    }
}
