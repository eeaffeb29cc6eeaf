/*
 * A two-way adapter that copies a statement's eight fields from an IStatement into settable
 * properties, and back into a new GxPDefault Statement. SoftMaxProNoGxP uses the constructor when
 * returning statements from the default plugin and GetGxPStatement when passing them back.
 */
using System;
using GALRARIX.GxPDefault;
using GALRARIX.GxPModelInterface;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProNoGxP
{
    public class SoftMaxProStatement : ISoftMaxProStatement
    {
        #region Implementation of ISoftMaxProStatement

        public string StatementTitle { get; set; }

        public string Content { get; set; }

        public string Note { get; set; }

        public string SignatureTimeStamp { get; set; }

        public string SignatureUserId { get; set; }

        public string SignatureUserName { get; set; }

        public Guid SignatureUserGuid { get; set; }

        public bool IsSigned { get; set; }

        #endregion

        /// <summary>
        /// A null statement throws NullReferenceException on the first access. All the copied
        /// values are strings, a Guid or a bool, so later changes to the source object are not seen
        /// here.
        /// </summary>
        public SoftMaxProStatement(IStatement statement)
        {
            Content = statement.Content;
            IsSigned = statement.IsSigned;
            Note = statement.Note;
            SignatureTimeStamp = statement.SignatureTimeStamp;
            SignatureUserId = statement.SignatureUserId;
            SignatureUserName = statement.SignatureUserName;
            SignatureUserGuid = statement.SignatureUserGuid;
            StatementTitle = statement.StatementTitle;
        }

        /// <summary>
        /// Each call builds a fresh Statement from the current property values, so edits made to
        /// this wrapper after construction carry over.
        /// </summary>
        public IStatement GetGxPStatement()
        {
            return new Statement
            {
                Content = Content,
                IsSigned = IsSigned,
                Note = Note,
                SignatureTimeStamp = SignatureTimeStamp,
                SignatureUserId = SignatureUserId,
                SignatureUserName = SignatureUserName,
                SignatureUserGuid = SignatureUserGuid,
                StatementTitle = StatementTitle
            };
        }
    }
}
