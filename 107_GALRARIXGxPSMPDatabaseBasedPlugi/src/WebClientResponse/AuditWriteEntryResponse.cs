/*
 * Holds the reply to writing one audit entry: event and message text, two timestamp strings and
 * the session GUID, all settable after construction.
 */
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// AuditWriteEntry response from Database
    /// </summary>
    public class AuditWriteEntryResponse
    {
        public string Event { get; set; }
        public string Message { get; set; }
        public string TsLoc { get; set; }
        public Guid SessionGuid { get; set; }
        public string TsSer { get; set; }
        public AuditWriteEntryResponse()
        {
        }
    }
}
