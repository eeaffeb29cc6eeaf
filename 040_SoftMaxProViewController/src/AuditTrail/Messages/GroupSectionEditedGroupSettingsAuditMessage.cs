/*
 * Records an edit of group settings under "EditedGroupSettings". The caller's change description
 * is stored as given and passed through as the only parameter.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GroupSectionEditedGroupSettingsAuditMessage : AuditMessageBase
    {
        private readonly string _godParameter;

        public GroupSectionEditedGroupSettingsAuditMessage(IAuditObjectIdentifier identifier, string editChangeMessage) : base(identifier)
        {
            _godParameter = editChangeMessage;
        }

        public override string GetAuditMessageKey()
        {
            return "EditedGroupSettings";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _godParameter };
        }
    }
}
