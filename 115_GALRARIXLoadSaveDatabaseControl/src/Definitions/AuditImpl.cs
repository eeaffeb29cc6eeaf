/*
 * Holds one audit-trail entry: an event name, a message, optional old and new values, an event
 * kind and an item identifier that GetAuditId returns. The two longer constructors chain to the
 * three-argument one, which sets the name, message and kind, and then add the values. Only the
 * six-argument constructor sets the identifier, so GetAuditId returns null for entries built any
 * other way. All properties have private setters, so only the constructors assign them.
 */
using SoftMaxPro;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using System.Windows.Forms;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Enums;

namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
    public class AuditImpl : IAuditEntry, IAuditObjectIdentifier
    {
        private readonly string mItemGuid;

        public AuditImpl(string auditEventName, string note, string oldValue, string newValue, EventKinds eventKind, string itemGuid)
            : this(auditEventName, note, eventKind)
        {
            OldValue = oldValue;
            NewValue = newValue;
            mItemGuid = itemGuid;
        }

        public AuditImpl(string auditEventName, string note, string oldValue, string newValue, EventKinds eventKind = EventKinds.NotApplicable)
            : this(auditEventName, note, eventKind)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public AuditImpl(string auditEventName, string note, EventKinds eventKind)
        {
            AuditEventName = auditEventName;
            Message = note;
            EventKind = eventKind;
        }

        public string Message { get; private set; }
        public string OldValue { get; private set; }
        public string NewValue { get; private set; }
        public string AuditEventName { get; private set; }
        public EventKinds EventKind { get; private set; }

        public string GetAuditId()
        {
            return mItemGuid;
        }
    }
}
