using System;

namespace GALRARIX.GxPModelInterface
{
    /// <summary>
    /// A signed or unsigned statement of a GxP session.
    /// </summary>
    public interface IStatement
    {
        string StatementTitle { get; set; }
        string Content { get; set; }
        string Note { get; set; }
        string SignatureTimeStamp { get; set; }
        string SignatureUserId { get; set; }
        string SignatureUserName { get; set; }
        Guid SignatureUserGuid { get; set; }
        bool IsSigned { get; set; }
    }
}
