/*
 * Logs a data paste. The overload, chosen at compile time by the section's declared type, sets the
 * cuvette or plate key; the parameters are the experiment and section names.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PasteDataAuditMessage : ExperimentsSectionAuditMessageBase
    {
        public PasteDataAuditMessage(IAuditObjectIdentifier identifier, ICuvetteSection cuvetteSection) : base(identifier, cuvetteSection, "PasteCuvetteData")
        {
        }

        public PasteDataAuditMessage(IAuditObjectIdentifier identifier, IPlateSection cuvetteSection) : base(identifier, cuvetteSection, "PastePlateData")
        {
        }
    }
}
