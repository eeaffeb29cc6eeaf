/*
 * Carries the details of one audit event: name, message, optional old and new values, an event
 * kind and an optional item id. The last three are read through the SoftMaxPro audit interfaces.
 * Instances are immutable once built, since every setter is private.
 */
namespace GALRARIX.LoadSaveFilebasedControl
{
    public class AuditImpl : SoftMaxPro.IAuditEntry, SoftMaxPro.AuditTrail.IAuditObjectIdentifier
    {
        /// <summary>
        /// Only this constructor stores an item guid. Entries built with the other two return null
        /// from GetAuditId.
        /// </summary>
        public AuditImpl(string auditEventName, string note, string oldValue, string newValue, SoftMaxPro.EventKinds eventKind, string itemGuid) : this(auditEventName, note, eventKind)
        {
            OldValue = oldValue;
            NewValue = newValue;
            mItemGuid = itemGuid;
        }

        public AuditImpl(string auditEventName, string note, string oldValue, string newValue,
            SoftMaxPro.EventKinds eventKind = SoftMaxPro.EventKinds.Unknown) : this(auditEventName, note, eventKind)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Both other constructors chain here first, so name, message and kind are set before they
        /// assign the old and new values.
        /// </summary>
        public AuditImpl(string auditEventName, string note, SoftMaxPro.EventKinds eventKind)
        {
            AuditEventName = auditEventName;
            Message = note;
            EventKind = eventKind;
        }

        public string Message { get; private set; }

        public string OldValue { get; private set; }

        public string NewValue { get; private set; }

        public string AuditEventName { get; private set; }

        public SoftMaxPro.EventKinds EventKind { get; private set; }

        private readonly string mItemGuid;

        public string GetAuditId()
        {
            return mItemGuid;
        }
    }
}
