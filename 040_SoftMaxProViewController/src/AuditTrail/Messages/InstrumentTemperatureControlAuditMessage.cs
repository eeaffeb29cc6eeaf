/*
 * Announces a change in instrument temperature control to every listener. It is a broadcast
 * message with no audit identifiers, and its key and parameters are fixed when it is built.
 */
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class InstrumentTemperatureControlAuditMessage : IAuditMessage
    {
        private readonly string[] _params;
        private readonly string _key;

        public InstrumentTemperatureControlAuditMessage(bool isControlOn, double targetTemperature)
        {
            if (isControlOn)
            {
                _key = "TemperatureOn";
                // The target is formatted to one decimal place in the current culture, so 37
                // becomes "37.0". When control is off the target is ignored and only "OFF" is
                // sent.
                _params = new[] { "ON",
                                 targetTemperature.ToString("0.0")};
            }
            else
            {
                _key = "TemperatureOff";
                _params = new[] { "OFF" };
            }
        }

        public string GetAuditMessageKey()
        {
            return _key;
        }

        public string[] GetAuditMessageParameters()
        {
            return _params;
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[0];
        }

        public bool IsBroadcastMessage()
        {
            return true;
        }
    }
}
