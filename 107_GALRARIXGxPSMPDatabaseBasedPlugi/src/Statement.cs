using GALRARIX.GxPModelInterface;
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// Statement class to store all statement types
    /// </summary>
    public class Statement : IStatement
    {
        public string StatementTitle { get; set; }
        public string Content { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Kept as text so it round-trips exactly as written in the document.
        /// </summary>
        public string SignatureTimeStamp { get; set; }
        public string SignatureUserId { get; set; }
        /// <summary>
        /// Always reports the signer's user id; values assigned here are discarded.
        /// </summary>
        public string SignatureUserName
        {
            get
            {
                return SignatureUserId;
            }

            set
            {
            }
        }

        /// <summary>
        /// The signature user guid
        /// </summary>
        public Guid SignatureUserGuid { get; set; }

        /// <summary>
        /// Is Signed checkbox destination
        /// </summary>
        public bool IsSigned { get; set; }

        /// <summary>
        /// Signing note visibility
        /// </summary>
        public bool IsSigningNoteVisible { get; set; }
    }
}
