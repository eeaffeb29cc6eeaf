/*
 * Records a failed document save against the document's identifier. It has two parameters: the
 * file name, which must be non-empty, and the error text, which is stored unchecked and may be
 * null or empty.
 */
using System;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Enums;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class DocumentSavedErrorAuditMessage : AuditMessageBase
    {
        private readonly string _fileName;
        private SMPFileType _docType = SMPFileType.Data;
        private string mError;

        public DocumentSavedErrorAuditMessage(string fileName, SMPFileType docType, IAuditObjectIdentifier section, string error)
            : base(section)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            _fileName = fileName;
            _docType = docType;
            mError = error;
        }

        public override string GetAuditMessageKey()
        {
            return "DocumentSaveError";
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _fileName, mError };
        }
    }
}
