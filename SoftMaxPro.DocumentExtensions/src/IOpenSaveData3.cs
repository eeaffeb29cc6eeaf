using System;

namespace SoftMaxPro
{
    /// <summary>
    /// Look-up of a stored document's id.
    /// </summary>
    public interface IOpenSaveData3
    {
        /// <summary>
        /// Id of the document of that name in the folder (name or id), or Guid.Empty when there is none.
        /// </summary>
        Guid GetDocumentGuid(string name, string folder);
    }
}
