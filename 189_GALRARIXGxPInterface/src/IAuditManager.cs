/*
 * Holds a settable set of audit entries, their selected key and a print flag, with a flush call
 * and a modification event.
 */
using System.Collections.Generic;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPInterface
{
    public interface IAuditManager
    {
        IEnumerable<IAudit> AuditTrails { set; get; }

        void FlushAuditData();

        string SelectedAuditKey { get; set; }
        bool IsAuditTrailToBePrinted();
        void SetAuditTrailToBePrinted(bool toBePrinted);
        void ChangePrintLockState(bool isPrintToBeLocked);

        event System.EventHandler OnAuditDataModified;
    }
}
