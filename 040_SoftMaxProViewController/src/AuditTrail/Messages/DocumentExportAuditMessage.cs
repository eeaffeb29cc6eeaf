using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;


namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    /// <summary>Creates an IAuditMessage with information about exported data.</summary>
    public class DocumentExportAuditMessage : IAuditMessage
    {
        /// <summary>
        /// Implements IAuditMessage directly rather than through AuditMessageBase, so it keeps its
        /// own identifier list.
        /// </summary>
        private readonly string _exportingAsFileName;
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        /// <exception cref="ArgumentNullException">If any param is null</exception>
        public DocumentExportAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, string exportingAsFileName)
        {
            if (auditObjectIdentifier == null) throw new ArgumentNullException("auditObjectIdentifier");
            // The list is created before the file name is checked, but a null file name still
            // throws, so no partial object escapes.
            _documentKeys = new List<IAuditObjectIdentifier>() { auditObjectIdentifier };
            if (exportingAsFileName == null) throw new ArgumentNullException("exportingAsFileName");
            _exportingAsFileName = exportingAsFileName;
        }
        /// <summary>Returns string key to search for in the locale</summary>
        /// <returns>The audit MT string key to use with these parameters, or a string which identifies a literal message.</returns>
        public string GetAuditMessageKey()
        {
            return "ExportData";
        }

        /// <summary>Returns string[] containing parameters for use with MtString</summary>
        /// <returns>String parameters for use in the audit MT string, or a single empty string.</returns>
        public string[] GetAuditMessageParameters()
        {
            return new[] { _exportingAsFileName };
        }

        /// <summary>Returns an enumerable containing all auditable elements on which this message is to be written</summary>
        /// <returns>A list of document elements (such as documents, plates, graphs, and others)</returns>
        public virtual IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return _documentKeys;
        }

        /// <summary>A flag indicating that the message should be written to all documents; do not write to individual documents</summary>
        /// <returns>true if the message should only be written to the application level, false when only for the document level.</returns>
        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
