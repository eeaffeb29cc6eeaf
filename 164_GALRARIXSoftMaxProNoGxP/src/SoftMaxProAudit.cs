/*
 * Wraps an audit entry by copying five text fields from an IAudit at construction. It builds a new
 * Audit from the current field values on request.
 */
using System;
using GALRARIX.GxPDefault;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProNoGxP
{
    public class SoftMaxProAudit : ISoftMaxProAudit
    {
        #region Implementation of ISoftMaxProAudit

        public string DateTime { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public string Note { get; set; }

        public string UserNameLabel { get; set; }
        #endregion

        public SoftMaxProAudit(IAudit audit)
        {
            DateTime = audit.DateTime;
            UserId = audit.UserId;
            UserName = audit.UserName;
            Note = audit.Note;
            UserNameLabel = audit.UserNameLabel;
        }

        public IAudit GetGxPAuditPoint()
        {
            // The argument order differs from the order of the property declarations: the user id
            // comes before the label and the name. Each call returns a new Audit that reflects any
            // later edits to this wrapper.
            return new Audit(DateTime, UserId, UserNameLabel, UserName, Note);
        }
    }
}
