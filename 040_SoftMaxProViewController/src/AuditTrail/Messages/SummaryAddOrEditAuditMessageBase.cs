/*
 * Builds the eight parameters for adding or editing a summary formula once, at construction. They
 * are the experiment name, section name, original formula name and text, new formula name and
 * text, a localized precision description and a localized notation label. Only the new formula's
 * formatting is reported.
 */
using System.Globalization;
using SoftMaxPro.AuditTrail;
using Prop = SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal abstract class SummaryAddOrEditAuditMessageBase : AuditMessageBase
    {
        private readonly string[] _auditStringParameters;

        /// <summary>
        /// Initializes a new instance of the SummaryAddOrEditAuditMessageBase class.
        /// </summary>
        protected SummaryAddOrEditAuditMessageBase(IAuditObjectIdentifier identifier, IExperimentsChildSection section, IFormatedFormula newFormula) : base(identifier)
        {
            _auditStringParameters = new[]
            {
                section.ParentExperiment.Name,
                section.Name,
                string.Empty,
                string.Empty,
                newFormula.Name,
                newFormula.Formula,
                GetFormulaFormatString(newFormula),
                GetNotationString(newFormula)
            };
        }

        protected SummaryAddOrEditAuditMessageBase(IAuditObjectIdentifier identifier, IExperimentsChildSection section, IFormatedFormula originalFormula, IFormatedFormula newFormula) : base(identifier)
        {
            _auditStringParameters = new[]
            {
                section.ParentExperiment.Name,
                section.Name,
                originalFormula.Name,
                originalFormula.Formula,
                newFormula.Name,
                newFormula.Formula,
                GetFormulaFormatString(newFormula),
                GetNotationString(newFormula)
            };
        }

        public override string[] GetAuditMessageParameters()
        {
            return _auditStringParameters;
        }

        private static string GetNotationString(IFormatedFormula newFormula)
        {
            // Numeric notation selects the numeric label; any other setting gives the scientific
            // label.
            return newFormula.IsNumericNotation ? Prop.Resources.NumericNotationString : Prop.Resources.ScientificNotationString;
        }

        private static string GetFormulaFormatString(IFormatedFormula newFormula)
        {
            // In decimal-place mode the place count goes into the decimals template; otherwise the
            // significant-figure count goes into its own template, both in the current culture.
            // For example, 3 decimal places passes "3".
            return newFormula.IsDecimalPlaces
                ? string.Format(CultureInfo.CurrentCulture, Prop.Resources.DecimalsString, newFormula.NumDecimalPlaces.ToString(CultureInfo.CurrentCulture))
                : string.Format(CultureInfo.CurrentCulture, Prop.Resources.SignificantfiguresString, newFormula.NumSignificantFigure.ToString(CultureInfo.CurrentCulture));
        }
    }
}
