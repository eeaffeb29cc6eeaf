/*
 * Records a failed document open. It derives from NonDocumentRelatedMessageBase rather than
 * AuditMessageBase and takes no document identifier. It keeps the same parameter order as the
 * opened message: file name, application name, license key.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DocumentOpenedErrorAuditMessage : NonDocumentRelatedMessageBase
    {
        private readonly string _fileName;
        private readonly string _licenseKey;
        private readonly string _getSmpApplicationName;

        public DocumentOpenedErrorAuditMessage(string fileName, string licenseKey, string applicationName)
        {
            // Empty names raise ArgumentNullException just as null ones do; the license key is not
            // checked.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException(nameof(applicationName));

            _fileName = fileName;
            _getSmpApplicationName = applicationName;
            _licenseKey = licenseKey;
        }

        public override string GetAuditMessageKey()
        {
            return "DocumentOpenError";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _fileName, _getSmpApplicationName, _licenseKey };
        }
    }
}
