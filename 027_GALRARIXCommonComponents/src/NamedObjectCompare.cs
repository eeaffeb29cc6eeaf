/*
 * Orders named objects by the text their DisplayName returns, and places a null object before any
 * non-null one.
 */
using System.Collections.Generic;

namespace GALRARIX.CommonComponents
{
    public interface INamedObject
    {
        string DisplayName();
    }

    public class NamedObjectCompare : IComparer<INamedObject>
    {
        private static NamedObjectCompare s_compareObject = new NamedObjectCompare();

        public static NamedObjectCompare CompareObject()
        {
            // The field is set when the type initializes, so the null branch only rebuilds it if
            // the field were cleared.
            return s_compareObject ?? (s_compareObject = new NamedObjectCompare());
        }

        public int Compare(INamedObject x, INamedObject y)
        {
            if (x == null)
            {
                if (y == null)
                    return 0;

                return -1;
            }

            if (y == null)
                return 1;

            // Uses culture-sensitive string ordering. A null name from x throws, while a null name
            // from y puts y first.
            return x.DisplayName().CompareTo(y.DisplayName());
        }
    }
}
