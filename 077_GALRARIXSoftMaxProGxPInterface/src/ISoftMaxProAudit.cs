namespace GALRARIX.SoftMaxProGxPInterface
{
    using System;

    /// <summary>
    /// This interface contains all the fields in the Audit data class.
    /// The MP Software client will convert between these fields and the AuditData fields.
    /// From IAudit followed by AuditData fields.
    /// </summary>
    public interface ISoftMaxProAudit
    {
        /// <summary>
        /// Date and time are carried as text; the interface itself fixes no format.
        /// </summary>
        string DateTime { get; set; }
        string UserNameLabel { get; set; }
        string UserName { get; set; }
        /// <summary>
        /// User id is a string here, unlike the Guid used by User.
        /// </summary>
        string UserId { get; set; }
        string Note { get; set; }
    }
}
