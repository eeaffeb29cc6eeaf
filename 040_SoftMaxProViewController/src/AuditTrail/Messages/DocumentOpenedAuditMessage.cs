/*
 * Records the opening of a document against its audit identifier, with parameters file name,
 * application name and license key in that order.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DocumentOpenedAuditMessage : AuditMessageBase
    {
        private readonly string _fileName;
        private readonly string _licenseKey;
        private readonly string _getSmpApplicationName;

        public DocumentOpenedAuditMessage(string fileName, string licenseKey,string applicationName, IAuditObjectIdentifier section)
            : base(section)
        {
            // File and application names must be non-empty, and an empty name also raises
            // ArgumentNullException. The license key is stored unchecked and may be null or empty.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException(nameof(applicationName));

            _fileName = fileName;
            _getSmpApplicationName = applicationName;
            _licenseKey = licenseKey;
        }

        public override string GetAuditMessageKey()
        {
            return "CreateNewDocument";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _fileName, _getSmpApplicationName, _licenseKey};
        }
    }
}
