using System;
using System.Collections.Generic;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    /// <summary>
    /// base class for audit trail messages
    /// </summary>
    internal abstract class AuditMessageBase : IAuditMessage
    {
        private readonly List<IAuditObjectIdentifier> _documentKeys;

        /// <summary>
        /// Both overridden functions are abstract so they are required.
        /// </summary>
        public abstract string GetAuditMessageKey();

        /// <summary>
        /// Both overridden functions are abstract so they are required.
        /// </summary>
        public abstract string[] GetAuditMessageParameters();


        /// <summary>
        /// Initializes a new instance of the AuditMessageBase class with the specified AuditObjectIdentifier.
        /// </summary>
        protected AuditMessageBase(IAuditObjectIdentifier identifier)
        {
            if (identifier == null) throw new ArgumentNullException("identifier");
            // Every message built on this base carries exactly one identifier, so a null
            // identifier is rejected at construction.
            _documentKeys = new List<IAuditObjectIdentifier> { identifier };
        }

        public virtual IEnumerable<IAuditObjectIdentifier> GetAuditIds()
        {
            return _documentKeys;
        }

        /// <summary>
        /// Not virtual, so derived messages are never broadcast; broadcast messages implement
        /// IAuditMessage directly.
        /// </summary>
        public bool IsBroadcastMessage()
        {
            return false;
        }
    }
}
