/*
 * Builds the audit entry for an automatic read under the key "AutoReadAuditMessage". Its three
 * parameters are, in order, the experiment's name, a caller-supplied parameter text and the delay.
 * The identifier is passed to the base class.
 */
using System;
using System.Globalization;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class AutoReadAuditMessage : AuditMessageBase
    {
        private readonly IExperimentSection _experiment;
        private readonly string _auditParameters;
        private readonly int _delayTime;

        public AutoReadAuditMessage(IAuditObjectIdentifier identifier, IExperimentSection experiment, string auditParameters, int delayTime) : base(identifier)
        {
            if (experiment == null) throw new ArgumentNullException("experiment");
            if (auditParameters == null) throw new ArgumentNullException("auditParameters");
            _experiment = experiment;
            _auditParameters = auditParameters;
            _delayTime = delayTime;
        }

        public override string GetAuditMessageKey()
        {
            return "AutoReadAuditMessage";
        }

        public override string[] GetAuditMessageParameters()
        {
            // The experiment name is read here rather than in the constructor, so a later rename
            // shows up. The delay is formatted with the invariant culture so its text does not
            // depend on the user's locale.
            return new[] { _experiment.Name, _auditParameters, _delayTime.ToString(CultureInfo.InvariantCulture) };
        }
    }
}
