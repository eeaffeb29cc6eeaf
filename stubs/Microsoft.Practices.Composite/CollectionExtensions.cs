// Stands in for the composite-application library's collection helper
// (Microsoft.Practices.Composite.CollectionExtensions): adds a sequence of items to a collection.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Composite
{
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
