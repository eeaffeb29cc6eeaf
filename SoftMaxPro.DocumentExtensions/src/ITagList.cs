using System.Collections.Generic;

namespace SoftMaxPro
{
    /// <summary>
    /// Tags stored with a document by a document store that keeps them.
    /// </summary>
    public interface ITagList
    {
        List<ITagItem> tags { get; }
    }
}
