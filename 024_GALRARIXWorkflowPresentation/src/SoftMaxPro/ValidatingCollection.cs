using System;
using System.Collections.ObjectModel;

namespace GALRARIX.Workflow.SoftMaxPro
{
    /// <summary>
    /// Collection that runs a check on every item before it is added or set; the check throws to
    /// reject the item. Used for the child activities and variables of root activities.
    /// </summary>
    public class ValidatingCollection<T> : Collection<T>
    {
        public Action<T> OnAddValidationCallback { get; set; }

        protected override void InsertItem(int index, T item)
        {
            OnAddValidationCallback?.Invoke(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            OnAddValidationCallback?.Invoke(item);
            base.SetItem(index, item);
        }
    }
}
