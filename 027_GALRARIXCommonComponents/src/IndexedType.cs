/*
 * Pairs each value with its position in a sequence, and supplies an equality comparer that treats
 * two pairs as equal when their indexes match, whatever their values.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.CommonComponents
{
    public class IndexedType<T> 
    {
        public int Index { get; set; }
        public T Value { get; set; }

        public IndexedType(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public static IEnumerable<IndexedType<T>> CreateIndexedArray(IEnumerable<T> source)
        {
            // Evaluation is deferred: the pairs are built only when the result is enumerated, and
            // each enumeration creates new objects.
            return source
                .Select((item, index) => new { item, index })
                .Select(x => new IndexedType<T>(x.index, x.item));
        }
    }

    public class IndexTypeComparerByIndex<T> : IEqualityComparer<IndexedType<T>>
    {
        public bool Equals(IndexedType<T> x, IndexedType<T> y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;

            return x.Index == y.Index;
        }

        public int GetHashCode(IndexedType<T> obj)
        {
            if (ReferenceEquals(obj, null))
                return 0;

            // Hashes the text of the index; equal indexes give equal text and therefore equal
            // hashes, which keeps GetHashCode consistent with Equals.
            return obj.Index.ToString().ToLower().GetHashCode();
        }
    }
}
