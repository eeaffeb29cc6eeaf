using System;
using System.Collections;

namespace Nordanix.Controls
{
    public class PageLinkCollection : CollectionBase
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, Changed is held back and
        /// only _hasChanged is recorded.
        /// </summary>
        int _updateCount;
        /// <summary>
        /// Set when a change happened while Changed could not be raised, so that EndUpdate can
        /// report it later.
        /// </summary>
        bool _hasChanged;

        public event PageLinkEventHandler Traverse;
        public event PageLinkEventHandler Changed;

        public PageLinkCollection()
        {
        }

        public PageLinkCollection(PageLinkEventHandler changed, PageLinkEventHandler traverse) : this()
        {
            Changed += changed;
            Traverse += traverse;
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls never push the count below zero.
            if (_updateCount > 0)
            {
                _updateCount--;
            }
            // Only the outermost EndUpdate raises the deferred change, as one Changed with a null
            // link.
            if (_updateCount == 0 && _hasChanged)
            {
                OnChanged(null);
            }
        }

        protected internal virtual void OnChanged(PageLink item)
        {
            // With no listener attached, _hasChanged stays true, so the next EndUpdate that
            // reaches zero raises Changed even without new edits.
            if (Changed != null && _updateCount == 0)
            {
                Changed(this, new PageLinkEventArgs(item));
                _hasChanged = false;
            }
            else
            {
                _hasChanged = true;
            }
        }

        protected internal virtual void OnTraverse(PageLink item)
        {
            if (Traverse != null)
            {
                Traverse(this, new PageLinkEventArgs(item));
            }
        }

        protected virtual void OnPageLinkInserted(PageLink link)
        {
            // A link not yet owned by this collection is only given its Owner here and raises no
            // Changed in this method. Null links and links already owned by this collection raise
            // Changed.
            if (link == null || link.Owner == this)
            {
                OnChanged(link);
            }
            else
            {
                link.Owner = this;
            }
        }

        protected virtual void OnPageLinkRemoved(PageLink link)
        {
            OnChanged(null);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            OnChanged(null);
        }

        /// <summary>
        /// Each link is cloned before it is added to the target. The target is cleared first, and
        /// its listeners are held back until the copy ends.
        /// </summary>
        public void CopyTo(PageLinkCollection links)
        {
            if (links == null)
            {
                return;
            }

            links.BeginUpdate();
            try
            {
                links.Clear();
                foreach (PageLink link in InnerList)
                {
                    links.Add(link.Clone());
                }
            }
            finally
            {
                links.EndUpdate();
            }
        }

        /// <summary>
        /// AddRange is provided so developers can easily do a series of Add 
        /// operations for a group of PageLinks.  Basically, it just loops
        /// a parameter array of PageLinks and adds them one by one to the
        /// collection.
        /// </summary>
        public void AddRange(PageLink[] links)
        {
            // The batch keeps each Add from raising Changed on its own.
            BeginUpdate();
            try
            {
                foreach (PageLink link in links)
                {
                    Add(link);
                }
            }
            finally
            {
                EndUpdate();
                OnChanged(null);
            }
        }

        public void AddLinkTo(WizardPage page)
        {
            Add(new PageLink(page));
        }

        public void AddLinksTo(WizardPage[] pages)
        {
            foreach (WizardPage page in pages)
            {
                AddLinkTo(page);
            }
        }

        public bool LinkExists(WizardPage page)
        {
            return IndexOfPage(page) >= 0;
        }

        public int IndexOfPage(WizardPage page)
        {
            // Returns the first link whose TargetPage matches by ==, or -1 when none does.
            for (int i = 0; i < InnerList.Count; i++)
            {
                if (this[i].TargetPage == page)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// This property makes it possible to read/write to items in the 
        /// collection via an int indexer.
        /// 
        /// e.g.:
        /// PageLink link = myPageLinkCollection[0];
        /// </summary>
        public PageLink this[int Index]
        {
            get
            {
                return (PageLink)(InnerList[Index]);
            }
            set
            {
                // The replaced link gets no removal notice. Only the new value goes through the
                // insert handling.
                InnerList[Index] = value;
                OnPageLinkInserted(value);
            }
        }

        /// <summary>
        /// This method adds to the collection.
        /// </summary>
        /// <param name="value">The link object to add.</param>
        public int Add(PageLink value)
        {
            int r = InnerList.Add(value);
            OnPageLinkInserted(value);
            return r;
        }

        /// <summary>
        /// This method removes from the collection.
        /// </summary>
        /// <param name="value">The link object to remove.</param>
        public void Remove(PageLink value)
        {
            // ArrayList.Remove does nothing when the value is absent, yet Changed is still raised.
            InnerList.Remove(value);
            OnPageLinkRemoved(value);
        }

        /// <summary>
        /// Test whether a link is stored in this collection.
        /// </summary>
        public Boolean Contains(PageLink value)
        {
            return (InnerList.Contains(value));
        }

        /// <summary>
        /// Get the index of a link.
        /// </summary>
        public int IndexOf(PageLink value)
        {
            return (InnerList.IndexOf(value));
        }

        /// <summary>
        /// Insert an item into the collection.
        /// </summary>
        public void Insert(int index, PageLink value)
        {
            InnerList.Insert(index, value);
            // Owner is set before the insert handling, so that handling always takes the Changed
            // branch.
            value.Owner = this;
            OnPageLinkInserted(value);
        }
    }
}
