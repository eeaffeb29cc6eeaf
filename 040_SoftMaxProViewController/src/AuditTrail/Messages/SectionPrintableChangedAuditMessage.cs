/*
 * Audit message recording that printing was turned on or off for a named section, with the section
 * name as its only parameter.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    
    internal class SectionPrintableChangedAuditMessage : AuditMessageBase
    {
        private readonly string _sectionName;
        private readonly string _key;

        public SectionPrintableChangedAuditMessage(string sectionName, bool locked, IAuditObjectIdentifier identifier) : base(identifier)
        {
            if (sectionName == null) throw new ArgumentNullException("sectionName");
            _sectionName = sectionName;
            // The flag named locked picks the key: true gives SectionPrintingEnabled, and false
            // gives SectionPrintingDisabled.
            _key = locked ? "SectionPrintingEnabled" : "SectionPrintingDisabled";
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
