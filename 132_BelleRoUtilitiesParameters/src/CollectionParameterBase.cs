using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using System.Xml;
using System.Xml.Linq;
using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using System.Globalization;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Parameters
{
    #region CollectionParameterBase

    /// <summary>
    /// Base type of a parameter provided a collection of other parameters that this parameter exposes
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "It makes sense to postfix a collection type with 'Parameter'")]
    public abstract class CollectionParameterBase<TItemType>
        : ParameterBase, INotifyCollectionChanged, IList<TItemType> // IList<> implies ICollection<> and IEnumerable<> too
    {
        #region members

        /// <summary>
        /// Internal constructor; encapsulates the initialization of all readonly members
        /// </summary>
        /// <param name="container"></param>
        /// <param name="id"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="factory"></param>
        internal CollectionParameterBase(ParameterSuite container, string id, string displayName, string description, Func<TItemType> factory)
            : base(container, id, displayName, description, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Persistent)
        {
            // Items live in this private list; every public mutator goes through it so change
            // notices and item event links stay in step with its contents.
            _items = new List<TItemType>();
            // May be null, as in MixedCollectionParameter, in which case Add() with no argument
            // and Resize cannot create items and loading parameter items from Xml fails on the
            // call.
            _factory = factory;
        }
        #endregion

        #region serialization

        /// <summary>
        /// Write a collection parameter to an Xml writer
        /// </summary>
        /// <param name="xmlWriter">XmlWriter to write to</param>
        /// <param name="itemType">Type of items the collection contains</param>
        public void ToXml(XmlWriter xmlWriter, string itemType)
        {
            // The items and the closing element are written only when the prologue returns true,
            // so a false result leaves nothing open to close.
            if (ToXmlPrologue(xmlWriter, itemType))
            {
                ItemsToXmlOverride(xmlWriter);
                ToXmlEpilogue(xmlWriter);
            }
        }

        /// <summary>
        /// Override in sub-classes to write the contents of the collecation
        /// </summary>
        /// <param name="xmlWriter">XmlWriter to write to</param>
        protected virtual void ItemsToXmlOverride(XmlWriter xmlWriter)
        {
            //We support two scenarious: For collections of type IParameterBase, we use this methods on the items to serialize them
            //For collections of native types (including string), we serialize the value
            
            if (typeof(TItemType).GetInterface("IXmlSerializable") != null)
            {
                // We have IParameterBase items
                foreach (IXmlSerializable parameter in this.OfType<IXmlSerializable>())
                {
                    // Items are written through OfType, so an element that does not implement
                    // IXmlSerializable at runtime is skipped rather than failing the whole write.
                    parameter.ToXml(xmlWriter);
                }
            }
            else
            {
                // Native types
                foreach (TItemType value in _items)
                {
                    // Each native value becomes one valueItem element; ItemsFromXmlOverride reads
                    // back exactly these element names, so both sides must change together.
                    xmlWriter.WriteStartElement("valueItem");
                    // Written with the invariant culture, matching the invariant parsing on read.
                    xmlWriter.WriteValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Read in Xml into this collection
        /// </summary>
        /// <param name="xmlElement">The element to read from</param>
        /// <param name="itemType">Type of items the collection contains</param>
        /// <param name="id">Id to give the collection, as read from file</param>
        public void FromXml(XElement xmlElement, string itemType, string id)
        {
            // The prologue runs before Clear, so the id and header are taken from the element even
            // if reading the items later throws and leaves the list empty or partly filled.
            FromXmlPrologue(xmlElement, itemType, id);

            // Start work on this object
            Clear();

            // Delegate the remainder of the work
            ItemsFromXmlOverride(xmlElement);
        }

        /// <summary>
        /// Read in Xml into this collection
        /// </summary>
        /// <param name="xmlElement">Element to read from</param>
        protected virtual void ItemsFromXmlOverride(XElement xmlElement)
        {
            //We support two scenarious: For collections of type IParameterBase, we use this methods on the items to serialize them
            //For collections of native types (including string), we serialize the value

            if (typeof(TItemType).GetInterface("IXmlSerializable") != null)
            {
                // Parameter items
                foreach (XElement parameterXml in xmlElement.Elements("parameterItem"))
                {
                    // A fresh item is made for every parameterItem element, so reading needs a
                    // factory; a null factory fails here on the first element.
                    TItemType newItem = _factory();
                    XAttribute itemIdAtt = parameterXml.Attribute("id");
                    // A missing id stops the load with the items read so far already added, since
                    // earlier elements were added one by one.
                    if (itemIdAtt == null) throw new FileFormatException("Parameter id attribute is missing");

                    IXmlSerializable xmlSerializable = newItem as IXmlSerializable;
                    // The id comes from the element, not from the factory default, so saved ids
                    // survive a round trip.
                    if (xmlSerializable != null) xmlSerializable.FromXml(parameterXml, itemIdAtt.Value);

                    ParameterBase hasPersistenceFlag = xmlSerializable as ParameterBase;
                    if (hasPersistenceFlag != null)
                    {
                        // An item loaded from file is marked persistent so it is written again on
                        // the next save.
                        hasPersistenceFlag.SetIsPersistent(true);
                    }

                    // Add is virtual, so an override such as a duplicate-id check also applies
                    // while loading.
                    Add(newItem);
                }
            }
            else
            {
                // Native types
                Type itemType = typeof(TItemType);
                // Only valueItem children are read; elements with other names are ignored.
                foreach (XElement valueItemElement in xmlElement.Elements("valueItem"))
                {
                    object value;
                    // The target type is matched exactly, so any other item type, including
                    // nullable or enum types, fails with FileFormatException on the first element.
                    if (itemType == typeof(int)) value = int.Parse(valueItemElement.Value, CultureInfo.InvariantCulture);
                    else if (itemType == typeof(long)) value = long.Parse(valueItemElement.Value, CultureInfo.InvariantCulture);
                    else if (itemType == typeof(double)) value = double.Parse(valueItemElement.Value, CultureInfo.InvariantCulture);
                    else if (itemType == typeof(decimal)) value = decimal.Parse(valueItemElement.Value, CultureInfo.InvariantCulture);
                    else if (itemType == typeof(bool)) value = bool.Parse(valueItemElement.Value);
                    else if (itemType == typeof(DateTime)) value = DateTime.Parse(valueItemElement.Value, CultureInfo.InvariantCulture);
                    else if (itemType == typeof(Color)) value = ColorConverter.ConvertFromString(valueItemElement.Value);
                    else if (itemType == typeof(string)) value = valueItemElement.Value;
                    else throw new FileFormatException("UnknownType parameter type");

                    // An empty list writes no valueItem elements and reads back as empty, with
                    // only the Reset from Clear sent.
                    Add((TItemType)value);
                }
            }

            // Collection parameter's version is not saved, it is determined by the items within it
        }
        #endregion

        #region IBroadcastNotifications

        /// <summary>
        /// Children broadcast first so a screen refreshed by this collection's own notice already
        /// sees the children's current state.
        /// </summary>
        public override void BroadcastAllChangeNotifications()
        {
            // Parameter items may have changes, broadcast those notices
            foreach (IBroadcastNotifications p in this.OfType<IBroadcastNotifications>())
            {
                p.BroadcastAllChangeNotifications();
            }

            // Chain the rest of the broadcasting
            base.BroadcastAllChangeNotifications();
        }
        #endregion

        #region INotifyCollectionChanged Members

        /// <summary>
        /// Raised through AppContext, so handlers run in whatever context that dispatches to, not
        /// necessarily the thread that changed the list.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Wrap the raising of the event, dispatching it through the application context
        /// </summary>
        /// <param name="args"></param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected void RaiseCollectionChangedEvent(NotifyCollectionChangedEventArgs args)
        {
            // Proxy code from other container classes, like CollectionParameter
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            // The handler is copied first so an unsubscribe between the check and the call cannot
            // make it null.
            if (handler != null)
            {
                Action send = () => handler.Invoke(this, args);
                // The args are captured in the closure; a delayed dispatch reports the index at
                // the time of the change, which may no longer match the list.
                AppContext.Invoke(send);
            }
        }
        #endregion

        #region private trigger methods for INotifyPropertyChanged

        /// <summary>
        /// Reset carries no items, so listeners must reread the whole list.
        /// </summary>
        private void _SendNotifyReset()
        {
            RaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void _SendNotifyAdd(object newItem, int index)
        {
            RaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, index));
        }

        /// <summary>
        /// Argument order is new index before old index, matching the
        /// NotifyCollectionChangedEventArgs constructor.
        /// </summary>
        private void _SendNotifyMove(object item, int newIndex, int oldIndex)
        {
            RaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        private void _SendNotifyRemove(object removedItem, int index)
        {
            RaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem, index));
        }

        /// <summary>
        /// This constructor carries no index, which some list views reject for Replace.
        /// </summary>
        private void _SendNotifyReplace(object newItem, object oldItem)
        {
            RaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem));
        }

        /// <summary>
        /// A property change in any child is reported as a change of the child's id on this
        /// collection, so bindings to that id refresh.
        /// </summary>
        private void _HandleInnerPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            string id = null;
            IParameterBase pb = sender as IParameterBase;
            if (pb != null) id = pb.ID;

            // Check we can re-fire the event at all - if not, just let it go (no ways to build a sensible PropertyChanged event)
            if (id != null)
            {
                // Raise a new event with my ID as the property name
                RaisePropertyChanged(id);
            }
        }

        /// <summary>
        /// A child collection's structural change is likewise reported as a property change named
        /// by the child's id, not as a collection change here.
        /// </summary>
        private void _HandleInnerCollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            string id = null;
            IParameterBase pb = sender as IParameterBase;
            if (pb != null) id = pb.ID;

            // Check we can re-fire the event at all - if not, just let it go (no ways to build a sensible PropertyChanged event)
            if (id != null)
            {
                // Raise a new event with my ID as the property name
                RaisePropertyChanged(id);
            }
        }
        #endregion

        #region private trigger methods for INotifyCollectionChanged

        private readonly List<TItemType> _items;
        private readonly Func<TItemType> _factory;
        #endregion

        #region ICollection<TItemType> Members

        public virtual void Add(TItemType item)
        {
            _Add(item, true);
        }

        private void _Add(TItemType newElement, bool sendNotify)
        {
            // Null items are rejected before the list is touched, so a failed add changes nothing.
            if (newElement == null) throw new ArgumentNullException("newElement");
            _items.Add(newElement);

            // Linking happens before the notice so a listener that edits the new item at once is
            // already heard by this collection.
            _LinkItemNotifications(newElement);

            // The item was appended, so its index is the last one; with one item that is 0.
            if (sendNotify) _SendNotifyAdd(newElement, _items.Count - 1);
        }

        /// <summary>
        /// Links up native events to our notification procedures
        /// </summary>
        private void _LinkItemNotifications(TItemType newElement)
        {
            // If this collection contains IParameterBase items, register for collection update notifications
            IParameterBase pb = newElement as IParameterBase;
            // Only parameter items are linked; plain values raise no events.
            if (pb != null)
            {
                INotifyCollectionChanged icc = newElement as INotifyCollectionChanged;
                if (icc != null) icc.CollectionChanged += _HandleInnerCollectionChangedEvent;
                pb.PropertyChanged += _HandleInnerPropertyChangedEvent;
            }
        }

        /// <summary>
        /// Add a new item with all default values; triggered by UI
        /// </summary>
        /// <returns></returns>
        public virtual TItemType Add()
        {
            // Builds a default item from the factory and announces it; a null factory fails here.
            TItemType newElement = _Add(true);
            return newElement;
        }

        private TItemType _Add(bool sendNotify)
        {
            TItemType newElement = _factory();
            _Add(newElement, sendNotify);
            return newElement;
        }

        // Clear, removes all
        /// <summary>
        /// Clears out all items
        /// </summary>
        public virtual void Clear()
        {
            // Unlinking before clearing stops removed children from still raising notices through
            // this collection.
            foreach (TItemType item in _items) _UnlinkItemNotifications(item);
            _items.Clear();

            // One Reset is sent for the whole clear, even when the list was already empty.
            _SendNotifyReset();
        }

        public bool Contains(TItemType item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(TItemType[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public virtual bool Remove(TItemType item)
        {
            // IndexOf uses default equality, so with duplicates only the first match is removed.
            var index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Modifies the number of items the collection holds. If the new size is bigger
        /// than the current, new items are added to the end of the collection
        /// </summary>
        /// <param name="newSize">Size of the collection after the operation</param>
        public virtual void Resize(int newSize)
        {
            // Zero is allowed and empties the list.
            if (newSize < 0) throw new ArgumentException("size must be 0 or more");

            while (Count < newSize)
            {
                // Each appended item sends its own Add notice.
                _Add(true);
            }

            //We add (and remove) in turn to allow for the UI trapping all notices
            while (Count > newSize)
            {
                // Items are removed from the end one at a time, each with its own Remove notice at
                // that index; shrinking 5 to 3 removes index 4, then index 3.
                int index = (Count - 1);
                var removedItem = this[index];
                _RemoveAt(index, false);

                _SendNotifyRemove(removedItem, index);
            }
        }

        #endregion

        #region IList<TItemType> Members

        public virtual void Insert(int index, TItemType item)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Insert links item notifications as Add does, so changes in an inserted parameter
            // are forwarded.
            _items.Insert(index, item);
            _LinkItemNotifications(item);
            _SendNotifyAdd(item, index);
        }


        /// <summary>
        /// Moves an item in the collection
        /// </summary>
        /// <param name="oldIndex">Old index of the item</param>
        /// <param name="newIndex">New index of the item</param>
        public void Move(int oldIndex, int newIndex)
        {
            // Only the upper bound is checked here; negative indices fail inside the list
            // operations.
            if (oldIndex >= Count || newIndex >= Count)
                throw new ArgumentException("At least one of the provided indices is out of range");

            TItemType item = _items[oldIndex];
            // After removal the later items shift down, so newIndex refers to the list without the
            // item; moving index 0 to 2 in [a,b,c] gives [b,c,a].
            _items.RemoveAt(oldIndex);
            _items.Insert(newIndex, item);

            _SendNotifyMove(item, newIndex, oldIndex);
        }

        public virtual void RemoveAt(int index)
        {
            _RemoveAt(index, true);
        }

        private void _RemoveAt(int index, bool sendNotify)
        {
            var removedItem = _items[index];
            // Unlinked before removal so the item stops forwarding changes as soon as it leaves.
            _UnlinkItemNotifications(removedItem);

            _items.RemoveAt(index);
            if (sendNotify) _SendNotifyRemove(removedItem, index);
        }

        private void _UnlinkItemNotifications(TItemType removedItem)
        {
            // If this collection contains IParameterBase items, unregister from collection update notifications
            IParameterBase pb = removedItem as IParameterBase;
            if (pb != null)
            {
                INotifyCollectionChanged icc = removedItem as INotifyCollectionChanged;
                if (icc != null) icc.CollectionChanged -= _HandleInnerCollectionChangedEvent;
                pb.PropertyChanged -= _HandleInnerPropertyChangedEvent;
            }
        }

        #endregion

        #region ICollection<TItemType> Members

        /// <summary>
        /// Reflects the inner list directly, so loops in Resize see every single add or remove.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// A WPF view can not add or delete items if the parameter is marked as read-only
        /// </summary>
        public bool IsReadOnly
        {
            // Returns the inverse of UiIsModifiable, so the value is true exactly when the UI may
            // not modify the parameter.
            get { return !UiIsModifiable; }
        }

        #endregion

        #region IList<TItemType> Members

        public int IndexOf(TItemType item)
        {
            return _items.IndexOf(item);
        }

        public virtual TItemType this[int index]
        {
            get { return _items[index]; }
            set 
            { 
                // The setter rejects null, unlinks the old item and links the new one.
                if (value == null) throw new ArgumentNullException("value");
                var oldValue = _items[index];
                _UnlinkItemNotifications(oldValue);
                _items[index] = value;
                _LinkItemNotifications(value);

                _SendNotifyReplace(value, oldValue);
            }
        }
        #endregion


        #region IEnumerable<TItemType> Members

        public IEnumerator<TItemType> GetEnumerator()
        {
            // Wraps the inner list enumerator, so changing the list while enumerating fails on the
            // next MoveNext.
            return new CollectionParameterEnumerator(this);
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region CollectionParameterEnumerator Inner Class

        /// <summary>
        /// CollectionParameter enumerator class
        /// </summary>
        private class CollectionParameterEnumerator : IEnumerator<TItemType>
        {
            private readonly IEnumerator<TItemType> _innerEnumerator;

            #region Constructor
            /// <summary>
            /// CollectionParameter enumerator constructor 
            /// </summary>
            /// <param name="parent">The CollectionParameter to enumerate over</param>
            internal CollectionParameterEnumerator(CollectionParameterBase<TItemType> parent)
            {
                // Uses the list enumerator directly, so the snapshot is live and version-checked
                // by List.
                _innerEnumerator = parent._items.GetEnumerator();
            }
            #endregion

            #region IEnumerator Members 
            /// <summary>
            /// Enumerate the next element in the collection
            /// </summary>
            public TItemType Current
            {
                get { return _innerEnumerator.Current; }
            }

            /// <summary>
            /// Implementation of the IDispose pattern
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            #region Dispose pattern
            // Boolean to detect redundanst calls
            private bool _alreadyDisposed;

            protected virtual void Dispose(bool isDisposing)
            {
                // Repeated Dispose calls do nothing after the first.
                if (_alreadyDisposed) return;
                if (isDisposing && _innerEnumerator != null)
                {
                    _innerEnumerator.Dispose();
                }
                _alreadyDisposed = true;
            }
            #endregion


            /// <summary>
            /// Enumerate the next element in the collection
            /// </summary>
            object System.Collections.IEnumerator.Current
            {
                get { return _innerEnumerator.Current; }
            }

            /// <summary>
            /// Move enumerator on to next object
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                return _innerEnumerator.MoveNext();
            }

            /// <summary>
            /// Reset the enumerator to enumeration startpoint
            /// </summary>
            public void Reset()
            {
                _innerEnumerator.Reset();
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
