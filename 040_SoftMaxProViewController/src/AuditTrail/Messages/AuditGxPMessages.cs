/*
 * Audit messages for protocol creation and signature removal, all built on AuditMessageBase, with
 * the target identifier passed to its constructor. Each class returns a fixed key. Each builds its
 * parameter array on request, from values stored at construction or, for the signed statement,
 * from the statement object as it is at that moment.
 */
using System;
using SoftMaxPro.AuditTrail;
using GALRARIX.SoftMaxProGxPInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class NewProtocolAuditMessage : AuditMessageBase
    {
        protected readonly string _licenseKey;
        protected readonly string _getSmpApplicationName;
        protected readonly string _parentDocument;

        /// <summary>
        /// Only the application name is validated (non-null, non-empty). The license key and parent
        /// document may be null and go into the parameters unchanged.
        /// </summary>
        public NewProtocolAuditMessage(string licenseKey, string applicationName, IAuditObjectIdentifier section, string parentDocument) : base(section)
        {

            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");
            _licenseKey = licenseKey;
            _getSmpApplicationName = applicationName;
            _parentDocument = parentDocument;
        }

        public override string GetAuditMessageKey()
        {
            return "NewProtocol";
        }

        public override string[] GetAuditMessageParameters()
        {
            // Order is application name, license key, then parent document.
            return new[] { _getSmpApplicationName, _licenseKey, _parentDocument };
        }
    }

    internal class NewReleasedProtocolAuditMessage : AuditMessageBase
    {
        protected readonly string _licenseKey;
        protected readonly string _getSmpApplicationName;
        protected readonly string _parentDocument;
        protected readonly string _protocolName;

        public NewReleasedProtocolAuditMessage(string licenseKey, string applicationName, IAuditObjectIdentifier section, string parentDocument, string protocolName) : base(section)
        {

            if (string.IsNullOrEmpty(applicationName)) throw new ArgumentNullException("applicationName");
            _licenseKey = licenseKey;
            _getSmpApplicationName = applicationName;
            _parentDocument = parentDocument;
            _protocolName = protocolName;
        }

        public override string GetAuditMessageKey()
        {
            return "CreateReleasedProtocol";
        }

        /// <summary>
        /// Only the protocol name and the parent document go into the parameters, in that order.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            return new[] { _protocolName, _parentDocument };
        }
    }

    internal class RemoveSignaturesAuditMessage : AuditMessageBase
    {
        public RemoveSignaturesAuditMessage(IAuditObjectIdentifier auditObjectIdentifier) : base(auditObjectIdentifier)
        {
        }

        public override string GetAuditMessageKey()
        {
            return "RemoveSignStatement";
        }

        /// <summary>
        /// Returns a single empty-string parameter rather than an empty array.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            return new[] { "" };
        }
    }

    internal class RemoveSignedStatementAuditMessage : AuditMessageBase
    {
        private readonly ISoftMaxProStatement _signedStatement;

        public RemoveSignedStatementAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, ISoftMaxProStatement signedStatement)
            : base(auditObjectIdentifier)
        {
            // A null statement throws ArgumentNullException. The title and signer are not copied
            // here.
            if (signedStatement == null) throw new ArgumentNullException("RemoveSignedStatement");
            _signedStatement = signedStatement;
        }

        public override string GetAuditMessageKey()
        {
            return "RemoveSignedStatement";
        }

        /// <summary>
        /// Reads the title and signer name from the statement at call time and turns nulls into
        /// empty strings.
        /// </summary>
        public override string[] GetAuditMessageParameters()
        {
            return new[]{
                (_signedStatement.StatementTitle ?? ""), 
                (_signedStatement.SignatureUserName ?? "")
            };
        }
    }
}
