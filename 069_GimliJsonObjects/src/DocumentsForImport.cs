using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// Documents offered for import.
    /// </summary>
    [Serializable]
    public class DocumentsForImport
    {
    }
}
