/*
 * Orders audit entries whose notes record an imported audit trail by a date written inside the
 * note text, for use wherever an IComparer<IAudit> is accepted. A pair compares as equal when
 * either entry is null, both are the same object, either note lacks the marker text, or either
 * date cannot be found or parsed.
 */
using GALRARIX.GxPModelInterface;
using System;
using System.Collections.Generic;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public class CompareImportedAuditTrail : IComparer<IAudit>
    {
        private static string ImportedText = "THE AUDIT TRAIL FROM IMPORTED DOCUMENT WAS SUCCESSFULLY";
        public int Compare(IAudit x, IAudit y)
        {
            if (x == null || y == null || x == y) { return 0; }
            // The match ignores case because the note is upper-cased before it is searched for the
            // upper-case marker.
            if (!x.Note.ToUpperInvariant().Contains(ImportedText)) { return 0; }
            if (!y.Note.ToUpperInvariant().Contains(ImportedText)) { return 0; }

            // Element 1 of the split is the text after the first "Date: " marker. That text starts
            // with the date and runs on to the rest of the note.
            string[] xDateParts = x.Note.Split(new string[] { "Date: " }, StringSplitOptions.RemoveEmptyEntries);
            string[] yDateParts = y.Note.Split(new string[] { "Date: " }, StringSplitOptions.RemoveEmptyEntries);

            // Only the part before the first CR or LF is parsed. DateTime.TryParse reads it with
            // the current culture, and a failure returns 0 rather than throwing.
            if (xDateParts.Length < 2 || !DateTime.TryParse(xDateParts[1].Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0], out DateTime xDate)) { return 0; }
            if (yDateParts.Length < 2 || !DateTime.TryParse(yDateParts[1].Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0], out DateTime yDate)) { return 0; }

            return DateTime.Compare(xDate, yDate);
        }
    }
}
