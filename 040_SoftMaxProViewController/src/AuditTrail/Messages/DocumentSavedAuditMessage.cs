/*
 * Records a document save, implementing the audit message contract directly rather than through
 * AuditMessageBase. It reports one identifier and is never broadcast. Its two parameters are the
 * file name and a localized label for the document kind.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Enums;
using Prop = SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    /// <summary>
    /// Represents an event for saving a document
    /// </summary>
    public class DocumentSavedAuditMessage : IAuditMessage
    {
        private readonly string _fileName;
        private readonly List<IAuditObjectIdentifier> _documentKeys;
        /// <summary>
        /// Starts as Data, but the constructor always overwrites it with the passed type.
        /// </summary>
        SMPFileType _docType = SMPFileType.Data;

        /// <summary>
        /// Initializes a new instance of the DocumentSavedAuditMessage class.
        /// </summary>
        public DocumentSavedAuditMessage(string fileName,SMPFileType docType, IAuditObjectIdentifier section)
        {
            if (section == null) throw new ArgumentNullException("identifier");
            _documentKeys = new List<IAuditObjectIdentifier>() { section };

            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            _fileName = fileName;
            _docType = docType;
        }


        public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            // Returns the same single-element list on every call.
            return _documentKeys;
        }

        public string GetAuditMessageKey()
        {
            return "SaveAsDataFile";
        }

        /// <summary>
        /// overwritten from IAuditMessage
        /// </summary>
        public string[] GetAuditMessageParameters()
        {
            
            // Only Protocol maps to the protocol label; every other file type, Data included,
            // falls through to the data-document label.
            return new[] { _fileName, _docType == SMPFileType.Protocol ? Prop.Resources.ProtocolDocument : Prop.Resources.DataDocument };
        }

        /// <summary>
        /// overwritten from IAuditMessage
        /// </summary>
        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
