using System.Collections.Generic;

namespace SoftMaxPro
{
    /// <summary>
    /// The tags of a document, in the order given.
    /// </summary>
    public class TagList : ITagList
    {
        public TagList()
        {
            tags = new List<ITagItem>();
        }

        public TagList(IEnumerable<ITagItem> items)
        {
            tags = new List<ITagItem>(items);
        }

        public List<ITagItem> tags { get; private set; }
    }
}
