/*
 * Broadcasts the choice of an instrument under "InstrumentSelection", with the instrument's
 * display name as the one parameter; the name must not be null. Like the calibration message, it
 * takes no object identifier.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class InstrumentSelectedAuditMessage : BroadcastAuditMessageBase
    {
        private readonly string _instrumentsDisplayName;

        public InstrumentSelectedAuditMessage(string instrumentsDisplayName)
        {
            if (instrumentsDisplayName == null) throw new ArgumentNullException("instrumentsDisplayName");

            _instrumentsDisplayName = instrumentsDisplayName;
        }

        public override string GetAuditMessageKey()
        {
            return "InstrumentSelection";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _instrumentsDisplayName };
        }
    }
}
