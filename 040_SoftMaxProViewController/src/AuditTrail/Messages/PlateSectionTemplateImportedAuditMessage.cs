/*
 * Records importing a template under "ImportTemplate". The caller's file path and name, stored as
 * given, is the only parameter.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PlateSectionTemplateImportedAuditMessage : AuditMessageBase
    {
        private readonly string _filePathAndName;

        public PlateSectionTemplateImportedAuditMessage(IAuditObjectIdentifier identifier, string filePathAndName) : base(identifier)
        {
            _filePathAndName = filePathAndName;
        }

        public override string GetAuditMessageKey()
        {
            return "ImportTemplate";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _filePathAndName };
        }
    }
}
