namespace SoftMaxPro.AuditTrail
{
    /// <summary>
    /// An object that has its own audit trail, keyed by its audit id.
    /// </summary>
    public interface IAuditObjectIdentifier
    {
        string GetAuditId();
    }
}
