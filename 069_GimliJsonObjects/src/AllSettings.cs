using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// All settings of a read, as validated and applied to a document.
    /// </summary>
    [Serializable]
    public class AllSettings
    {
    }
}
