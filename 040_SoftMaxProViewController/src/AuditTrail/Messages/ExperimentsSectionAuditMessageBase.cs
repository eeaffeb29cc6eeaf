/*
 * Shared base for messages about a section inside an experiment. The key is fixed per instance at
 * construction. The parameters always start with the parent experiment's name and the section's
 * name, followed by any extra values that subclasses append in their constructors.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal abstract class ExperimentsSectionAuditMessageBase : AuditMessageBase
    {
        private readonly string _auditMessageKey;
        /// <summary>
        /// Stays null until a subclass adds extra values, so messages with no extras produce
        /// exactly two parameters.
        /// </summary>
        private List<string> _additionalMessage;
        private readonly IExperimentsChildSection _section;

        /// <summary>
        /// Initializes a new instance of the ExperimentsSectionAuditMessageBase class.
        /// </summary>
        protected ExperimentsSectionAuditMessageBase(IAuditObjectIdentifier sectionAuditObject, IExperimentsChildSection section,string auditMessageKey) : base(sectionAuditObject)
        {
            if (section == null) throw new ArgumentNullException(nameof(section));
            if (string.IsNullOrEmpty(auditMessageKey)) throw new ArgumentNullException(nameof(auditMessageKey));
            _section = section;
            _auditMessageKey = auditMessageKey;
        }

        protected void SetAdditionalMessages(IEnumerable<string> additionalMessage)
        {
            if(_additionalMessage == null ) _additionalMessage = new List<string>();
            // Repeated calls accumulate in call order rather than replacing earlier values; a null
            // collection makes AddRange throw ArgumentNullException.
            _additionalMessage.AddRange(additionalMessage);
        }

        protected void SetAdditionalMessage(string message)
        {
            SetAdditionalMessages(new[] {message});
        }

        /// <summary>
        /// overwriten from base method.
        /// </summary>
        public override string GetAuditMessageKey()
        {
            return _auditMessageKey;
        }

        /// <summary>
        /// overwriten from base method.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            IExperimentSection plateParent = _section.ParentExperiment;
            // The names are read at call time. For example, a DeleteFormulaAuditMessage for
            // formula "F1" yields [experiment name, section name, "F1"].
            var ret = new List<string>( new[] { plateParent.Name, _section.Name});
            if (_additionalMessage != null) ret.AddRange(_additionalMessage);
            return ret.ToArray();
        }
    }
}
