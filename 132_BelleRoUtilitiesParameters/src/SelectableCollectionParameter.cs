using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Parameter object to specify a collection of other parameter objects of a given type.
    /// Only one item in the collection can be selected at a time.
    /// </summary>
    /// <typeparam name="T">Collection item type.</typeparam>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SelectableCollectionParameter<T> : CollectionParameter<T>
        where T : class, IParameterBase, new()
    {
        /// <summary>
        /// Starts as null and is null again whenever the collection becomes empty; when not null it
        /// must be an item of this collection, which the SelectedParameter setter enforces.
        /// </summary>
        private T _selectedParameter;
        /// <summary>
        /// When false, ToXml leaves out the selectedItemIndex attribute, so reading that XML back
        /// selects nothing because FromXml adds items without selecting any.
        /// </summary>
        private bool _isSelectionPersisted = true; // By default, the selection is persisted.

        #region Public Methods

        /// <summary>
        /// Factory method to create a collection parameter, and initialize it with default values for the parameter suite and this parameter.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <returns>CollectionParameter&lt;T&gt;.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static SelectableCollectionParameter<T> Create(ParameterSuite container, string id, string displayName, string description)
        {
            return new SelectableCollectionParameter<T>(container, id, displayName, description);
        }

        #endregion Public Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableCollectionParameter&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        protected SelectableCollectionParameter(ParameterSuite container, string id, string displayName, string description)
            : base(container, id, displayName, description)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the selected item within the collection.
        /// The setter raises the SelectedParameterChanging event before setting the property and the SelectedParameterChanged event after.
        /// </summary>
        /// <value>The selected parameter.</value>
        /// <exception cref="ArgumentException">T is neither null or an existing parameter in the collection.</exception>
        public T SelectedParameter
        {
            get { return _selectedParameter; }
            set
            {
                // Check for invalid values
                if (value != null && !Contains(value))
                {
                    // A null value is allowed and clears the selection; only a non-null value that
                    // is not in the collection is rejected.
                    throw new ArgumentException("The parameter does not exist in the collection");
                }

                // If the new value is a different object...
                if (_selectedParameter != value)
                {
                    // Go through a helper private function because we need to be able to capture the value of the closure variable.
                    AppContext.Invoke(new Action<T>(_ChangeSelectedParameter), value);
                }
            }
        }

        // This is a helper function to allow us to capture the value variable from the setter above.
        private void _ChangeSelectedParameter(T newParameter)
        {
            // Listeners see the old and the proposed selection, and any of them can veto the
            // change; when vetoed, nothing is assigned and no further events are raised.
            bool cancelChange = _RaiseSelectedParameterChangingEvent(_selectedParameter, newParameter);

            if (cancelChange == false)
            {
                T previousValue = _selectedParameter;

                _selectedParameter = newParameter;

                // SelectedIndex is derived from SelectedParameter, so both property names are
                // raised for every change of selection.
                RaisePropertyChanged("SelectedParameter");
                RaisePropertyChanged("SelectedIndex");

                // The previous value is captured before the field is overwritten, so the Changed
                // event can report both the old and the new selection.
                _RaiseSelectedParameterChangedEvent(previousValue, newParameter);
            }
        }

        private bool _RaiseSelectedParameterChangingEvent(T previousSelected, T newSelected)
        {
            var eventHandler = SelectedParameterChanging;
            // The args object is built even when there are no listeners, so that CancelOperation
            // can be read afterwards; with no listeners it stays false and the change goes ahead.
            var eventArgs = new SelectedParameterChangingEventArgs<T>(previousSelected, newSelected);
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
            return eventArgs.CancelOperation;
        }

        private void _RaiseSelectedParameterChangedEvent(T previousSelected, T newSelected)
        {
            var eventHandler = SelectedParameterChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new SelectedParameterChangedEventArgs<T>(previousSelected, newSelected));
            }
        }

        /// <summary>
        /// Gets or sets the selected index within the collection.
        /// The setter raises the SelectedParameterChanging event before setting the property and the SelectedParameterChanged event after.
        /// </summary>
        /// <value>The selected index.</value>
        /// <exception cref="ArgumentOutOfRangeException">Value must be greater than or equal to 0 and less than Collection.Count.</exception>
        public int SelectedIndex
        {
            get
            {
                // Returns whatever IndexOf gives for the current selection, including when nothing
                // is selected.
                return IndexOf(SelectedParameter);
            }
            set
            {
                SelectParameter(value);
            }
        }

        #endregion Properties

        #region Public public

        /// <summary>
        /// Selects the parameter to be the selected one.
        /// </summary>
        /// <param name="index">Zero-based index of parameter to select.</param>
        /// <exception cref="ArgumentOutOfRangeException">Index must be greater than or equal to 0 and less than Collection.Count.</exception>
        public void SelectParameter(int index)
        {
            // An index outside the collection fails in the indexer before the selection is
            // touched.
            SelectedParameter = this[index];
        }

        /// <summary>
        /// Selects the parameter to be the selected one.
        /// </summary>
        /// <param name="parameter">Parameter to select.</param>
        /// <exception cref="ArgumentException">Parameter does not exist in the collection</exception>
        public void SelectParameter(T parameter)
        {
            // A null parameter clears the selection without the Contains check, so no exception is
            // thrown for it.
            if (parameter == default(T))
            {
                // Allow setting of 'null' items by going directly to property.
                SelectedParameter = parameter;
                return;
            }

            if (Contains(parameter))
            {
                // Goes through the index, so selection always resolves to the item stored at
                // IndexOf, which is the first occurrence if the same object was added twice.
                SelectParameter(IndexOf(parameter));
                return;
            }

            throw new ArgumentException("The parameter does not exist in the collection", "parameter");
        }

        /// <summary>
        /// <para>
        /// Deletes the collection item at the specified index.
        /// If the collection item was selected, the first item in the collection will be selected. </para>
        /// The PropertyChanged event is raised if the collection item is successfully deleted.
        /// </summary>
        /// <param name="index">Zero-based index of the collection item to delete.</param>
        public override void RemoveAt(int index)
        {
            // The selected index has to be read before the removal, because afterwards the removed
            // slot no longer matches it.
            var prevSelectedIndex = SelectedIndex;
            base.RemoveAt(index);

            // If we removed the selected item
            if (prevSelectedIndex == index)
            {
                // Removing the selected item moves the selection to index 0, or to null if the
                // collection is now empty.
                _SetDefaultSelected();
            }
            else if (index < prevSelectedIndex)
            {
                // We removed something prior to the selected item, so adjust its index
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// <para>Create a new default item and add it to the end of the collection.</para>
        /// If the collection had no items, then the first item becomes the selected item.
        /// PropertyChanged is raised for the selected item.
        /// </summary>
        /// <returns>The added item.</returns>
        public override T Add()
        {
            var addedItem = base.Add();
            // Only the transition from empty to one item auto-selects; later additions leave the
            // current selection as it is.
            if (Count == 1)
            {
                // The first item added is automatically set as selected
                _SetDefaultSelected();
            }
            return addedItem;
        }

        /// <summary>
        /// <para>Adds the specified item to the collection. If this is the first item added, then also
        /// set it as the selected item.</para>
        /// The PropertyChanged event is raised.
        /// </summary>
        /// <param name="item">Item to be added.</param>
        public override void Add(T item)
        {
            base.Add(item);

            if (Count == 1)
            {
                _SetDefaultSelected();
            }
        }

        // This method is necessary because we don't want to set the default
        // selected item when we're restoring from serialized values. We have to restore
        // each item, and then find the original selected item
        // and set that.
        private void _AddWithoutSelecting(T item)
        {
            // Skips the base-class first-item selection handling in Add(T); used by FromXml so
            // that the stored index, not index 0, decides the selection.
            base.Add(item);
        }

        /// <summary>
        /// <para>
        /// Removes all items from the collection. Calls <see cref="SelectedParameter"/> with a null value.</para>
        /// The PropertyChanged event is raised.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // With the collection now empty, this sets the selection to null and raises the
            // selection events.
            _SetDefaultSelected();
        }

        /// <summary>
        /// Resizes this collection.
        /// </summary>
        /// <param name="newSize">The new size of the collection.</param>
        public override void Resize(int newSize)
        {
            var initialCount = Count;
            base.Resize(newSize);

            // A collection that was empty before the resize gets a default selection, as does one
            // whose selected item was cut off; otherwise the selection is left alone.
            if (0 == initialCount || (_selectedParameter != null && !Contains(_selectedParameter)))
            {
                _SetDefaultSelected();
            }
        }

        /// <summary>
        /// Inserts the specified item at the specified location within the collection.
        /// </summary>
        /// <param name="index">Zero-based location at which the item is inserted.</param>
        /// <param name="item">Item to insert.</param>
        public override void Insert(int index, T item)
        {
            var prevSelectedIndex = SelectedIndex;
            base.Insert(index, item);

            // An insert into an empty collection selects the new item; otherwise an insert at or
            // before the selected index shifts it up by one.
            if (Count == 1)
            {
                _SetDefaultSelected();
            }
            else if (index <= prevSelectedIndex)
            {
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Gets or sets the entry at the specified location within the collection.
        /// </summary>
        /// <param name="index">Zero-based index of collection entry being accessed.</param>
        /// <returns>The parameter at the given index..</returns>
        public override T this[int index]
        {
            get
            {
                return base[index];
            }

            set
            {
                base[index] = value;
                if (Count == 1)
                {
                    // Replacing the only item auto-selects the new one, since the old selected
                    // object is no longer in the collection.
                    _SetDefaultSelected();
                }
            }
        }

        // When we add the first item to an empty collection, it actually  gets selected, so we should
        // raise the selection-changed event here.
        private void _SetDefaultSelected()
        {
            if (Count > 0)
            {
                // Always index 0, not the neighbour of a removed item.
                SelectParameter(0);
            }
            else
            {
                // We shold still raise the event, if only to ensure that the UI gets updated
                // when the collection is cleared.
                SelectedParameter = default(T);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the specified item.
        /// </summary>
        /// <param name="item">Item to remove from the collection.</param>
        /// <returns>If <paramref name="item"/> is found in the collection,
        /// <see langword="true"/> is returned when the item is successfully removed.
        /// Otherwise, <see langword="false"/> is return to indicate that the item was not found in the collection.</returns>
        /// <remarks>If the value is not found in the List, Remove returns false. It does not throw an exception. </remarks>
        public override bool Remove(T item)
        {
            var result = base.Remove(item);
            // The comparison is by reference and runs after removal; if item was not in the
            // collection and is not selected, nothing changes.
            if (SelectedParameter == item)
            {
                _SetDefaultSelected();
            }
            return result;
        }

        #endregion Public public

        #region Public Events

#pragma warning disable 67
        /// <summary>
        /// The SelectedParameterChanging event is raised right before the selected parameter changes.
        /// The event can be cancelled by setting e.CancelOperation to true in the event args.
        /// </summary>
        public event System.EventHandler<SelectedParameterChangingEventArgs<T>> SelectedParameterChanging;

        /// <summary>
        /// The SelectedParameterChanged event is raised right after the selected parameter is changed.
        /// </summary>
        public event System.EventHandler<SelectedParameterChangedEventArgs<T>> SelectedParameterChanged;

        #endregion

        #region Public xml Methods

        /// <inheritdoc/>
        public override void ToXml(XmlWriter xmlWriter)
        {
            ToXmlPrologue(xmlWriter, "selectableCollection");

            // Write the selected item index
            if (_selectedParameter != null && IsSelectionPersisted)
            {
                // The index is written with the current culture, and FromXml compares it as a
                // string in the current culture, so both ends must use the same culture.
                var selectedIndex = SelectedIndex;
                xmlWriter.WriteAttributeString(
                    "selectedItemIndex",
                    selectedIndex.ToString(CultureInfo.CurrentCulture));
            }

            // Write out collection items
            foreach (var item in this)
            {
                item.ToXml(xmlWriter);
            }

            ToXmlEpilogue(xmlWriter);
        }

        public bool IsSelectionPersisted
        {
            get
            {
                return _isSelectionPersisted;
            }
            set
            {
                _isSelectionPersisted = value;
            }
        }

        #endregion Public xml Methods

        #region private xml Methods

        private static bool _IsXmlForACollectionParameter(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                // Matches XML written as a plain collection: the itemType attribute is
                // "suiteArray" followed by the full name of T.
                var itemTypeElement = xmlElement.Attribute("itemType");
                if (itemTypeElement != null &&
                    ("suiteArray" + typeof(T)) == itemTypeElement.Value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc/>
        public override void FromXml(XElement xmlElement)
        {
            // The suite converter no longer serializes selectable collection parameters, but
            // it does still support deserializing them. Instead, it'll map each selectable
            // collection to its base collection parameter type. Handle that now.
            if (_IsXmlForACollectionParameter(xmlElement))
            {
                // XML in the plain-collection form has no selection, so it is read by the base
                // class and the existing selection handling is not applied here.
                base.FromXml(xmlElement);
            }
            else
            {
                FromXmlPrologue(xmlElement, "selectableCollection");

                // Find the selected item index
                var selectedItemIndexElement = xmlElement.Attribute("selectedItemIndex");

                // Deserialize the individual collection items
                Clear();
                foreach (var parameterElement in xmlElement.Elements("parameterItem"))
                {
                    var item = new T();
                    var idElement = parameterElement.Attribute("id");
                    if (null == idElement)
                    {
                        // Every item element must carry an id; a missing id stops the load
                        // part-way, leaving the items read so far in the collection.
                        throw new System.IO.FileFormatException("Parameter id attribute is missing");
                    }

                    item.FromXml(parameterElement, idElement.Value);
                    _AddWithoutSelecting(item);

                    // If this item was selected as the selected item, set
                    // it as the selected item in the collection.
                    if (selectedItemIndexElement != null)
                    {
                        var selectedIndexString = selectedItemIndexElement.Value;
                        // The stored index is compared as text against each item's position as it
                        // is added, so a value that matches no position, for example "7" with only
                        // three items, leaves nothing selected.
                        if (selectedIndexString == IndexOf(item).ToString(CultureInfo.CurrentCulture))
                        {
                            SelectParameter(item);
                        }
                    }
                }
            }
        }

        #endregion private xml Methods

        #region IParameterBase Members

        /// <summary>
        /// <para>
        /// Copy everything from the source item except this parameter's ID.</para>
        /// <para>This method is for when a parameter value needs
        /// to be copied from one place to another, such as when a UI's value is being initialized to
        /// the default from the suite or with the settings from a macro.</para>
        /// <para>
        /// If the source item is not the same type as this item, no copying takes place.</para>
        /// </summary>
        /// <param name="sourceItem">Item to copy from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            base.CopyValuesFrom(sourceItem);

            // Also copy the selected parameter, if the source is a selectable collection parameter.
            if (GetIsModifiable() && sourceItem is SelectableCollectionParameter<T>)
            {
                var source = (SelectableCollectionParameter<T>)sourceItem;
                if (source.SelectedIndex >= 0)
                {
                    SelectParameter(source.SelectedIndex);
                }
            }
        }

        #endregion IParameterBase Members
    }
}
