/*
 * Records changed instrument settings by flattening a tree of parameters into indented text. The
 * top-level suite's children are visited in order. Each value becomes one line of display name and
 * value, and each nested suite writes its own name, then its children one tab deeper. The
 * resulting text is the third parameter, after the experiment and section names.
 */
using System;
using System.Text;
using SoftMaxPro.AuditTrail;
using GALRARIX.Utilities;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class InstrumentSettingsChangedAuditMessage : AuditMessageBase
    {
        private readonly IExperimentsChildSection _dataSection;
        private readonly ParameterSuite _parameter;

        public InstrumentSettingsChangedAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection dataSection, ParameterSuite parameter) : base(identifier)
        {
            if (dataSection == null) throw new ArgumentNullException(nameof(dataSection));
            if (parameter == null) throw new ArgumentNullException(nameof(parameter));
            _dataSection = dataSection;
            _parameter = parameter;
        }

        /// <summary>
        /// The root suite's own display name is not written; its children start at indent level
        /// zero.
        /// </summary>
        private string GetAuditMessageInternal()
        {
            var builder = new StringBuilder();
            foreach (var parameterChild in _parameter.Parameters)
            {
                InstrumentSettingProcessParameter(builder, parameterChild);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Items that are neither a ValueParameter nor a ParameterSuite are skipped without output.
        /// </summary>
        private static void InstrumentSettingProcessParameter(StringBuilder auditString, IParameterBase parameterChild, int level = 0)
        {
            var valueParameter = parameterChild as ValueParameter;
            var parameterSuite = parameterChild as ParameterSuite;
            if (valueParameter != null) // Item is a ValueParameter. 
            {
                string indetString = GetIndent(level);
                // Example: a value named "Wavelength" with value 450 at level 1 gives
                // "\tWavelength 450" followed by a line break.
                auditString.AppendLine(string.Format("{0}{1} {2}", indetString, valueParameter.DisplayName, valueParameter.Value));
            }
            else if (parameterSuite != null) // Item is a ParameterSuite, process children.
            {
                InstrumentSettingProcessParameterSuite(auditString, parameterSuite, level);

            }
        }

        private static string GetIndent(int level)
        {
            return new string('\t', level);
        }

        /// <summary>
        /// A suite "Read" holding that value at level 0 produces "Read" and then "\tWavelength
        /// 450", so depth in the tree maps to the number of leading tabs.
        /// </summary>
        private static void InstrumentSettingProcessParameterSuite(StringBuilder auditString, ParameterSuite parameterBase, int level)
        {
            string indetString = GetIndent(level);
            auditString = auditString.AppendLine(string.Format("{0}{1}", indetString, parameterBase.DisplayName));
            foreach (IParameterBase IParameterBaseChild in parameterBase.Parameters)
            {
                InstrumentSettingProcessParameter(auditString, IParameterBaseChild, level + 1);
            }

        }

        public override string GetAuditMessageKey()
        {
            return "InstrumentSettingsChanged";
        }

        public override string[] GetAuditMessageParameters()
        {
            IExperimentSection parentExperiment = _dataSection.ParentExperiment;
            // A section without an experiment fails here with an explicit NullReferenceException
            // naming the property, before any text is built.
            if (parentExperiment == null) throw new NullReferenceException("section.ParentExperiment");
            var ret = new[] {parentExperiment.Name, _dataSection.Name, GetAuditMessageInternal()};
            return ret;
        }
    }
}
