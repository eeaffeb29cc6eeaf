/*
 * Logs the locking or unlocking of a section. The flag picks the locked or unlocked key at
 * construction, and the section name, which must not be null, is the only parameter.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class SectionLockChangedAuditMessage : AuditMessageBase
    {
        private readonly string _sectionName;
        private readonly string _key;

        public SectionLockChangedAuditMessage(string sectionName, bool locked, IAuditObjectIdentifier identifier)
            : base(identifier)
        {
            if (sectionName == null) throw new ArgumentNullException(nameof(sectionName));
            _sectionName = sectionName;
            _key = locked ? "SectionLocked" : "SectionUnLocked";
        }

        public override string GetAuditMessageKey()
        {
            return _key;
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _sectionName };
        }
    }
}
