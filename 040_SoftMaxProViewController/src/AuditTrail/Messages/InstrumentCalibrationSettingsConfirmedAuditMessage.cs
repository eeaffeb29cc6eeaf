/*
 * Broadcasts the confirmation of instrument calibration settings under
 * "CalibrationSettingsConfirmed". It forwards three caller-prepared strings as its parameters.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class InstrumentCalibrationSettingsConfirmedAuditMessage : BroadcastAuditMessageBase
    {
        private readonly string[] _args;

        public InstrumentCalibrationSettingsConfirmedAuditMessage(string[] args)
        {
            if (args == null) throw new ArgumentNullException("args");
            // Any count other than three is rejected at construction, so the message text always
            // gets all three placeholders filled.
            if (args.Length != 3) throw new ArgumentOutOfRangeException("Failed to crate calibration audit message, expected 3 arguments.");

            _args = args;
        }

        public override string GetAuditMessageKey()
        {
            return "CalibrationSettingsConfirmed";
        }

        public override string[] GetAuditMessageParameters()
        {
            return _args;
        }
    }
}
