/*
 * Audit message summarizing a legacy import, keyed ImportLegacyDocuments. It has one parameter
 * listing the imported files and one listing the files that were not imported. It sets no audit
 * id, so the base reports the empty-GUID identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class ImportLegacyDocumentsAuditMessage : NonDocumentRelatedMessageBase
    {
        /// <summary>
        /// The caller's lists are kept by reference, so changes made to them before the message is
        /// written appear in the parameters.
        /// </summary>
        private readonly List<string> mImportedDocuments;
        private readonly List<string> mNotImportedDocuments;

        public ImportLegacyDocumentsAuditMessage(List<string> importedDocuments, List<string> notImportedDocuments)
        {
            if (importedDocuments == null) throw new ArgumentNullException("importedDocuments");
            if (notImportedDocuments == null) throw new ArgumentNullException("notImportedDocuments");
            mImportedDocuments = importedDocuments;
            mNotImportedDocuments = notImportedDocuments;
        }

        public override string GetAuditMessageKey()
        {
            return "ImportLegacyDocuments";
        }
        /// <summary>
        /// Each name goes on its own line, with a trailing newline. For example, imported files a
        /// and b with no failures give a, newline, b, newline, and an empty second string.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            StringBuilder builder = new StringBuilder();

            foreach (var file in mImportedDocuments)
            {
                builder.AppendLine(file);
            }

            StringBuilder failedToImportedBuilder = new StringBuilder();

            foreach (var file in mNotImportedDocuments)
            {
                failedToImportedBuilder.AppendLine(file);
            }
            return new[] { builder.ToString(), failedToImportedBuilder.ToString() };
        }
    }
}
