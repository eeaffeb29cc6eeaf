using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// The document a remote read-control command refers to.
    /// </summary>
    [Serializable]
    public class DocumentReadInfo
    {
    }
}
