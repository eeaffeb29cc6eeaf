/*
 * Base for rename messages. It keeps the old and new names, rejecting null but allowing empty
 * strings, and returns them as two parameters in that order. Subclasses supply the key and may
 * prepend more values.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal abstract class RenameAuditMessageBase : AuditMessageBase
    {
        private readonly string _oldName;
        private readonly string _newName;

        protected RenameAuditMessageBase(string oldName, string newName, IAuditObjectIdentifier identifier):base(identifier)
        {
            if (oldName == null) throw new ArgumentNullException(nameof(oldName));
            if (newName == null) throw new ArgumentNullException(nameof(newName));

            _oldName = oldName;
            _newName = newName;
        }

        public override string[] GetAuditMessageParameters()
        {
            return new[] { _oldName, _newName};
        }
    }
}
