/*
 * Keeps two parallel untyped lists in which the item at each index of one is paired with the item
 * at the same index of the other, so a pair can be looked up from either side. Every add, remove
 * and set touches both lists together to keep the indexes aligned. Count reads only the first
 * list.
 */
namespace GALRARIX.CommonComponents.DataElements
{
    public class Array2D
    {
        private readonly System.Collections.IList _first = new System.Collections.ArrayList();
        private readonly System.Collections.IList _second = new System.Collections.ArrayList();

        public void Clear()
        {
            _first.Clear();
            _second.Clear();
        }

        public void Add(object obj1, object obj2)
        {
            _first.Add(obj1);
            _second.Add(obj2);
        }

        public void RemoveIndex(int index)
        {
            // RemoveAt shifts every later pair down by one in both lists, so the pairs stay
            // matched.
            _first.RemoveAt(index);
            _second.RemoveAt(index);
        }

        public object GetAtFirst(int index)
        {
            return _first[index];
        }

        public object GetAtSecond(int index)
        {
            return _second[index];
        }

        public void SetSecond(int index, object value)
        {
            _second[index] = value;
        }

        public void SetFirst(int index, object value)
        {
            _first[index] = value;
        }

        public void Set(int index, object key, object value)
        {
            _first[index] = key;
            _second[index] = value;
        }

        public object FindByFirst(object key)
        {
            // IndexOf uses Equals and returns the first match, so with duplicate keys only the
            // earliest pair is found. A miss returns null, which looks the same as a stored null
            // value.
            int i = FindIndexByFirst(key);
            if(i >= 0)
                return _second[i];

            return null;
        }

        public object FindBySecond(object value)
        {
            int i = FindIndexBySecond(value);
            if (i >= 0)
                return _first[i];

            return null;
        }

        public int FindIndexByFirst(object key)
        {
            return _first.IndexOf(key);
        }

        public int FindIndexBySecond(object value)
        {
            return _second.IndexOf(value);
        }

        public System.Collections.IEnumerable GetFirstValues()
        {
            // Returns the live list itself, so later adds and removals show through to whoever
            // holds this enumerable.
            return _first;
        }

        public System.Collections.IEnumerable GetSecondValues()
        {
            return _second;
        }

        public int Count
        {
            get { return _first.Count; }
        }
    }
}
