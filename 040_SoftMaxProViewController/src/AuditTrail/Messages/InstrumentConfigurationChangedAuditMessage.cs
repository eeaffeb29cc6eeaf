/*
 * Audit message keyed EditedGroupSettings whose single parameter is the text of a configuration
 * change event. Whether it is broadcast depends on which constructor is used and, for the first
 * one, on the event.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class InstrumentConfigurationChangedAuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _identifier;
        private readonly bool _isBroadcastMessage;
        private readonly string _auditMessage;

        public InstrumentConfigurationChangedAuditMessage(IAuditObjectIdentifier identifier, ConfigurationChangedEventMessage configChange)
        {
            // The event's GlobalMessage flag decides broadcast here. The null check on the
            // identifier runs only after the event has been read.
            _auditMessage = (string)configChange.Message;
            _isBroadcastMessage = configChange.GlobalMessage;
            if (identifier == null) throw new ArgumentNullException("IAuditObjectIdentifier");
            _identifier = identifier;
        }

        /// <summary>
        /// Always broadcast and stores no identifier, so GetAuditIds returns a one-element array
        /// holding null. GxPAudit does not read the ids of broadcast messages and uses its callback
        /// instead.
        /// </summary>
        public InstrumentConfigurationChangedAuditMessage(ConfigurationChangedEventMessage configChange)
        {
            _auditMessage = (string)configChange.Message;
            _isBroadcastMessage = true;
        }

        public string GetAuditMessageKey()
        {
            return "EditedGroupSettings";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[] { _auditMessage };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[] { _identifier };
        }

        public bool IsBroadcastMessage()
        {
            return _isBroadcastMessage;
        }
    }
}
