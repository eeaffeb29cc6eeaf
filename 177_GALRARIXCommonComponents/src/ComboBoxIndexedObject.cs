/*
 * Wraps an indexed named object so a combo box can show its DisplayName as text, and orders such
 * wrappers by index through one shared comparer.
 */
namespace GALRARIX.CommonComponents
{
    public class ComboBoxIndexedObject
    {
        public static ComboIndexComparer CompareObject()
        {
            // The field is already set where it is declared, so this branch only recreates it if
            // it were null; callers normally share one instance.
            if (_CompareObject == null)
            {
                _CompareObject = new ComboIndexComparer();
            }
            return _CompareObject;
        }
        static ComboIndexComparer _CompareObject = new ComboIndexComparer();

        public ComboBoxIndexedObject(IndexedType<INamedObject> value)
        {
            ItemValue = value;
        }

        public IndexedType<INamedObject> ItemValue { get; set; }

        public string ItemText
        {
            get
            {
                // ItemValue and its Value must be set, or reading the text throws.
                return (ItemValue.Value).DisplayName();
            }
        }

        public override string ToString()
        {
            return ItemText;
        }
    }

    public class ComboIndexComparer : System.Collections.Generic.IComparer<ComboBoxIndexedObject>
    {
        public int Compare(ComboBoxIndexedObject x, ComboBoxIndexedObject y)
        {
            // Nulls sort before any item, and two nulls are equal.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // Example: indexes 3 and 5 give a negative result, so the item with index 3 comes
            // first.
            return x.ItemValue.Index.CompareTo(y.ItemValue.Index);
        }
    }
}
