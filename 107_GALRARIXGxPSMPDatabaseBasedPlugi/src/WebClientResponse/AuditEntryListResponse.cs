/*
 * Holds one audit log entry read from the database service, made by the parameterless constructor
 * and then filled through its settable properties.
 */
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// Audit entry List response from Database
    /// </summary>
    public class AuditEntryListResponse
    {
        public AuditEntryListResponse()
        {
        }

        public long index { get; set; }
        public Guid id { get; set; }
        public DateTime dateTime { get; set; }
        /// <summary>
        /// Event is capitalized, unlike its neighbours, because event is a C# keyword and cannot be
        /// used as a plain property name.
        /// </summary>
        public string Event { get; set; }
        public string description { get; set; }
        public string documentName { get; set; }
        public string documentPath { get; set; }
        public string documentType { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string swVersion { get; set; }
        public string computer { get; set; }
        public string project { get; set; }
    }
}
