/*
 * Logs an edit to a note section's text. It captures the experiment name, section name and trimmed
 * old and new text at construction, and chooses the key by comparing the two texts.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class NotesTextAuditMessage : AuditMessageBase
    {
        private readonly string[] _auditStringParameters;
        private string mOldText;
        private string mNewText;

        public NotesTextAuditMessage(IAuditObjectIdentifier identifier, IExperimentsChildSection section, string oldText, string newText) : base(identifier)
        {
            mOldText = oldText.Trim();
            mNewText = newText.Trim();
            _auditStringParameters = new[]
            {
                section.ParentExperiment.Name,
                section.Name,
                mOldText,
                mNewText
            };

            System.Diagnostics.Trace.WriteLine("AuditText: " + section.ParentExperiment.Name + " - " + section.Name + " - " + mOldText + " - " + mNewText);
        }

        public override string GetAuditMessageKey()
        {
            // Old text is tested first, so empty or whitespace-only old text counts as an addition
            // even when the new text is empty too. Otherwise, empty new text counts as a deletion
            // and anything else as an edit.
            if (string.IsNullOrEmpty(mOldText))
                return "NotesTextAddedAuditMessage";
            else if (string.IsNullOrEmpty(mNewText))
                return "NotesTextDeletedAuditMessage";
            else
                return "NotesTextEditedAuditMessage";
        }

        public override string[] GetAuditMessageParameters()
        {
            return _auditStringParameters;
        }
    }
}
