/*
 * Broadcast audit message keyed InstrumentLocked, with the instrument name and on or off as
 * parameters. It has no ids, so GxPAudit writes it against every identifier from its callback.
 */
using System;
using System.Collections.Generic;

using SoftMaxPro.AuditTrail;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class InstrumentLockChangedAuditMessage : IAuditMessage
    {
        private readonly string _instrumentName;
        private readonly string  _lockedInfo;

        public InstrumentLockChangedAuditMessage(string instrumentName, bool locked)
        {
            // A null name throws, but an empty name is accepted. The lock flag is stored as on
            // when true and off when false.
            if (instrumentName == null) throw new ArgumentNullException("instrumentName");
            _instrumentName = instrumentName;
            _lockedInfo = locked?"on":"off";
        }

        public string GetAuditMessageKey()
        {
            return "InstrumentLocked";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[] { _instrumentName, _lockedInfo };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[]{};
        }

        public bool IsBroadcastMessage()
        {
            return true;
        }
    }
}
