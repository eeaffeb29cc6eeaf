/*
 * Copies a statement's content, note, signing state and signer details from an IStatement into a
 * settable ISoftMaxProStatement. All eight properties are filled once by the constructor, and
 * later changes to the source IStatement are not reflected.
 */
using System;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.GxPModelInterface;
namespace GALRARIX.SoftMaxProGxP
{
    public class SoftMaxProStatement : ISoftMaxProStatement
    {
        public string  StatementTitle { get; set; }
        public string Content { get; set; }
        public string Note { get; set; }
        public string SignatureTimeStamp { get; set; }
        public string SignatureUserId { get; set; }
        public string SignatureUserName { get; set; }
        public Guid SignatureUserGuid { get; set; }
        public bool IsSigned { get; set; }

        /// <summary>
        /// Precondition: statement is not null, because each of its properties is read here.
        /// </summary>
        public SoftMaxProStatement(IStatement statement)
        {
            Content = statement.Content;
            IsSigned = statement.IsSigned;
            Note = statement.Note;
            SignatureTimeStamp = statement.SignatureTimeStamp;
            SignatureUserId = statement.SignatureUserId;
            SignatureUserName = statement.SignatureUserName;
            StatementTitle = statement.StatementTitle;
            SignatureUserGuid=statement.SignatureUserGuid;
        }
    }
}
