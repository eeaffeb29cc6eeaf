/*
 * Adds in-place sorting to an observable collection. It sorts the backing list directly, then
 * raises a single Reset so bound views rebuild, because the sort itself emits no per-item events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SoftMaxPro.FormulaEditor
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        #region Public Methods

        public void Sort()
        {
            // A null comparer makes List.Sort use the default comparer for T.
            Sort( 0, Count, null );
        }

        public void Sort( IComparer<T> comparer )
        {
            Sort( 0, Count, comparer );
        }

        public void Sort( int index, int count, IComparer<T> comparer )
        {
            ( Items as List<T> ).Sort( index, count, comparer );
            OnCollectionChanged( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
        }
        #endregion
    }
}
