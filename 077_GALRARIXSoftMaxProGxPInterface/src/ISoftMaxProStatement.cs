namespace GALRARIX.SoftMaxProGxPInterface
{
    using System;

    /// <summary>
    /// This interface contains all the fields in the Statement data class.
    /// The MP Software client will convert between these fields and the StatementData fields.
    /// From IStatement followed by StatementData fields.
    /// </summary>
    public interface ISoftMaxProStatement
    {
        string StatementTitle { get; set; }

        string Content { get; set; }

        string Note { get; set; }

        /// <summary>
        /// Timestamp is stored as text, not as a DateTime.
        /// </summary>
        string SignatureTimeStamp { get; set; }

        string SignatureUserId { get; set; }

        string SignatureUserName { get; set; }

        /// <summary>
        /// Guid identity of the signer, beside the string id and name.
        /// </summary>
        Guid SignatureUserGuid { get; set; }

        /// <summary>
        /// Signed state is separate from the signature fields, so they can disagree.
        /// </summary>
        bool IsSigned { get; set; }
    }
}
