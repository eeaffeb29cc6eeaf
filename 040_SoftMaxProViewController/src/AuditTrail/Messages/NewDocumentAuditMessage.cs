/*
 * Records the creation of a new document. Its parameters are application name, license key and
 * parent document, an order that differs from the opened-document messages.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class NewDocumentAuditMessage : AuditMessageBase
    {
        protected readonly string _licenseKey;
        protected readonly string _getSmpApplicationName;
        protected readonly string _parentDocument;


        public NewDocumentAuditMessage(string licenseKey, string applicationName, IAuditObjectIdentifier section, string parentDocument = "default")
            : base(section)
        {
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException(nameof(applicationName));

            _licenseKey = licenseKey;
            _getSmpApplicationName = applicationName;
            // Omitting the parent gives "default", while an explicit null becomes an empty string.
            // The license key is stored unchecked and may be null.
            _parentDocument = parentDocument??"";
        }

        public override string GetAuditMessageKey()
        {
            return "NewDocument";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _getSmpApplicationName, _licenseKey, _parentDocument};
        }
    }
}
