/*
 * Non-broadcast audit messages for a print, a failed print and a save as PDF, each targeting the
 * single identifier given to its constructor. The print messages carry no parameters, and the PDF
 * message carries the file name.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    public class PrintAuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _identifier;
        /// <summary>
        /// The identifier is not null-checked; GetAuditIds wraps it as given in a one-element
        /// array.
        /// </summary>
        public PrintAuditMessage(IAuditObjectIdentifier identifier)
        {
            _identifier = identifier;
        }

        /// <summary>
        /// Virtual so that PrintFailedAuditMessage can replace only the key while reusing the empty
        /// parameters and the identifier.
        /// </summary>
        public virtual string GetAuditMessageKey()
        {
            return "PrintAuditMessage";
        }

        public string[] GetAuditMessageParameters()
        {
            return new string[] { };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[] { _identifier };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }

    public class PrintFailedAuditMessage : PrintAuditMessage
    {
        public PrintFailedAuditMessage(IAuditObjectIdentifier identifier) : base(identifier)
        {
        }

        public override string GetAuditMessageKey()
        {
            return "PrintFailAuditMessage";

        }
    }

    public class SaveAsPDFAuditMessage : IAuditMessage
    {
        private readonly IAuditObjectIdentifier _identifier;
        private readonly string _fileName;

        public SaveAsPDFAuditMessage(IAuditObjectIdentifier identifier, string fileName)
        {
            // A null or empty file name throws ArgumentNullException. The file name becomes the
            // only parameter.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            _identifier = identifier;
            _fileName = fileName;
        }

        public string GetAuditMessageKey()
        {
            return "SaveAsPDFAuditMessage";
        }

        public string[] GetAuditMessageParameters()
        {
            return new[] { _fileName };
        }

        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return new IAuditObjectIdentifier[] { _identifier };
        }

        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
