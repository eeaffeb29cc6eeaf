/*
 * Holds the shared state and change machinery for parameters: ID, display name, description, five
 * boolean facets (modifiable, visible, available, persistent, overridable) and an optional local
 * modifiable value. Each facet change goes through _SetProperty. It takes the process-wide mutex
 * via LockPrologue and records each parameter/facet pair in VisitList so the pair is set only once
 * per outermost change. It then copies the value along the strong-tie chain, refreshes weak ties
 * and, for modifiable, asks DependencyManager dependents to recompute; the outermost LockEpilogue
 * then calls VisitList.NotifyAllItems. Modifiable dependencies keep the user's choice in
 * _localModifiable and derive the effective value from it and the sources, while ToXmlPrologue,
 * ToXmlEpilogue and FromXmlPrologue frame the XML handled by derived types.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// This is the abstract base class for Parameters.
    /// </summary>
    public abstract partial class ParameterBase : IParameterBase, INotifyPropertyChanged, IBroadcastNotifications, IXmlSerializable, IDependencySource<ParameterBase>, IDependencyTarget<ParameterBase>
    {
        #region Constants

        /// <summary>
        /// Walks a strong-tie chain from its root along StrongTieChild links, so every member of a
        /// chain yields the same sequence; it starts out reset, and the first MoveNext lands on the
        /// root.
        /// </summary>
        private class StrongTieEnumerator : IEnumerator<ParameterBase>
        {
            private readonly ParameterBase _startPosition;

            #region Structors
            internal StrongTieEnumerator(ParameterBase start)
            {
                // The root is fixed here by climbing parent links until a parameter with no parent
                // is reached; a parent linked above it after construction is not seen.
                _startPosition = start;
                while (_startPosition._StrongTieParent != null)
                    _startPosition = _startPosition._StrongTieParent;
            }
            #endregion

            #region Properties

            /// <summary>
            /// Null before the first MoveNext and after Reset; MoveNext relies on that null to know
            /// it must start at the root.
            /// </summary>
            public ParameterBase Current { get; private set; }

            #endregion

            #region Overrides

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private bool _alreadyDisposed;
            /// <summary>
            /// No resources are held, so disposing only records the flag; MoveNext does not check
            /// it and keeps working.
            /// </summary>
            protected virtual void Dispose(bool isDisposing)
            {
                // It is advised to check Disposed first in case
                // the base class uses the same pattern and derived
                // class destructor has already been called.  Changing
                // the order here would cause Dispose logic to run
                // twice.
                if (!_alreadyDisposed)
                {
                    _alreadyDisposed = true;
                }
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Example: for chain A→B starting with Current null, calls return true (Current A),
            /// true (Current B), then false with Current left at B, and every later call also
            /// returns false.
            /// </summary>
            public bool MoveNext()
            {
                // is there a list at all?
                if (Current == null)
                {
                    Current = _startPosition;
                }
                else
                {
                    // are there any child pointers?
                    if (Current.StrongTieChild != null)
                    {
                        Current = Current.StrongTieChild;
                    }
                    else
                    {
                        // we are at the end
                        return false;
                    }                
                }

                return true;
            }

            public void Reset()
            {
                // The next MoveNext starts again at the root.
                Current = null;
            }

            #endregion
            #endregion

            #region Methods
            #endregion
        }
        #endregion

        #region Fields

        /// <summary>
        /// Persistent is left out, so a parameter built with the short constructor is skipped by
        /// ToXmlPrologue until SetIsPersistent(true) is called.
        /// </summary>
        private const Facets _DefaultFacets = Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable;

        /// <summary>
        /// Each ParameterProperty pairs a facet with its current flag and the options checked by
        /// _SerializeProperty; _modifiable holds the effective value that GetIsModifiable returns.
        /// </summary>
        private readonly ParameterProperty _modifiable;
        private readonly ParameterProperty _visible;
        private readonly ParameterProperty _available;
        private readonly ParameterProperty _persistent;
        private readonly ParameterProperty _overridable;
        /// <summary>
        /// Null unless modifiable dependency sources exist; while present it holds the value set
        /// through SetIsModifiable, and _modifiable becomes the value derived from it and the
        /// sources.
        /// </summary>
        private ParameterProperty _localModifiable;

        // ReSharper disable once StaticFieldInGenericType
        private static readonly Mutex s_changeLock = new Mutex();

        // ReSharper disable once StaticFieldInGenericType
        private static int s_nestingLevel;

        /// <summary>
        /// _weakTieList holds the parameters depending on this one, with their callbacks;
        /// _dependedOnList holds the parameters this one depends on, so ClearAllDependencies can
        /// detach both sides.
        /// </summary>
        internal readonly WeakTies _weakTieList;
        internal readonly List<ParameterBase> _dependedOnList;

        /// <summary>
        /// The field below keeps the explanation last given with SetIsModifiable(false);
        /// ModifiableExplanation is rebuilt from it each time dependencies are re-evaluated.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Fields is used in other partial-class")]
        private String _modifiableExplanation = String.Empty;
        /// <summary>
        /// Cleared by DisallowDependencies; every Add dependency method checks it and throws
        /// InvalidOperationException when it is false.
        /// </summary>
        private bool _allowDependencies = true;

        #endregion

        #region Structors

        protected ParameterBase(ParameterSuite container, string id, string displayName, string description)
            : this(container, id, displayName, description, _DefaultFacets)
        {
        }

        /// <summary>
        /// Example: facets Modifiable|Visible give modifiable and visible true and available,
        /// persistent and overridable false. An empty or null id throws ArgumentException, a null
        /// displayName or description throws ArgumentNullException, and a null container leaves the
        /// parameter unregistered.
        /// </summary>
        protected ParameterBase(ParameterSuite container, string id, string displayName, string description, Facets facets)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentException("A non-empty id is required", "id");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            ID = id;
            DisplayName = displayName;
            Description = description;

            _modifiable = new ParameterProperty(Facets.Modifiable, (facets & Facets.Modifiable) == Facets.Modifiable, ParameterProperty.Options.Copy);
            _visible = new ParameterProperty(Facets.Visible, (facets & Facets.Visible) == Facets.Visible, ParameterProperty.Options.Copy);
            _available = new ParameterProperty(Facets.Available, (facets & Facets.Available) == Facets.Available, ParameterProperty.Options.Copy);
            _persistent = new ParameterProperty(Facets.Persistent, (facets & Facets.Persistent) == Facets.Persistent, ParameterProperty.Options.None);
            _overridable = new ParameterProperty(Facets.Overridable, (facets & Facets.Overridable) == Facets.Overridable, ParameterProperty.Options.None);

            _weakTieList = new WeakTies();

            if (container != null)
            {
                container.Add(this);
            }

            _dependedOnList = new List<ParameterBase>();
        }

        #endregion

        #region Properties

        #region ISystemItemBase Members

        /// <summary>
        /// Returns the Reference unique to this parameter. 
        /// This must be set at creation time.
        /// </summary>
        public string ID { get; private set; }


        /// <summary>
        /// Returns the Display Name of this parameter.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Set a new DisplayName of this parameter.
        /// </summary>
        public void ChangeDisplayName(string newName)
        {
            // Unlike the constructor, no null check is made and no PropertyChanged is raised.
            DisplayName = newName;
        }

        /// <summary>
        /// Returns the Description of this parameter.
        /// </summary>

        public virtual String Description { get; private set; }

        /// <summary>
        /// Set the Description of this parameter.
        /// </summary>
        public void ChangeDescription(string newDescription)
        {
            Description = newDescription;
        }

        /// <summary>
        /// Gets or sets whether this parameter is modifiable by the UI.
        /// </summary>
        public Boolean UiIsModifiable
        {
            // Reads the effective value, which can differ from the value last set while modifiable
            // dependencies are active; setting goes through SetIsModifiable with an empty
            // explanation.
            get { return GetIsModifiable();}
            set { SetIsModifiable(value);}
        }

        /// <summary>
        /// Gets whether this parameter is visible to the UI.
        /// </summary>
        public Boolean UiIsVisible
        {
            get { return GetIsVisible();}
            set { SetIsVisible(value);}
        }

        /// <summary>
        /// Gets whether this parameter is available to the UI.
        /// </summary>
        public Boolean UiIsAvailable
        {
            get { return GetIsAvailable();}
            set { SetIsAvailable(value);}
        }
        #endregion

        /// <summary>
        /// The parameter's own explanation, followed by the explanation of each blocking source in
        /// parentheses while dependencies hold it read-only.
        /// </summary>
        protected string ModifiableExplanation { get; private set; }
        #endregion

        #region Methods

        #region ISystemItemBase Members

        #region UI Interface
        public void SetIsModifiable(bool newValue)
        {
            this.SetIsModifiable(newValue, String.Empty);
        }

        /// <summary>
        /// The explanation is stored only when turning modifiable off, so setting true keeps the
        /// old text. With a local value present, the local flag changes and the effective value is
        /// recomputed from the sources; otherwise the effective value is set directly. An unchanged
        /// value causes no work.
        /// </summary>
        public void SetIsModifiable(bool newValue, string explanation)
        {
            if (!newValue)
            {
                _modifiableExplanation = explanation;
                ModifiableExplanation = _modifiableExplanation;
            }

            if (_localModifiable != null)
            {
                if (!_localModifiable.IsPropertySet.Equals(newValue))
                {
                    _localModifiable.IsPropertySet = newValue;

                    this._UpdateModifiableValueUsingDependencies();
                }
            }
            else if (!_modifiable.IsPropertySet.Equals(newValue))
            {
                this._SetProperty(Facets.Modifiable, newValue);
            }
        }

        /// <summary>
        /// Visible, available, overridable and persistent setters share one pattern: an unchanged
        /// value does nothing, otherwise _SetProperty propagates it through ties and notifications.
        /// </summary>
        public void SetIsVisible(bool newValue)
        {
            if (!_visible.IsPropertySet.Equals(newValue))
            {
                this._SetProperty(Facets.Visible, newValue);
            }
        }

        public void SetIsAvailable(bool newValue)
        {
            if (!_available.IsPropertySet.Equals(newValue))
            {
                this._SetProperty(Facets.Available, newValue);
            }
        }

        public void SetIsOverridable(bool newValue)
        {
            if (!_overridable.IsPropertySet.Equals(newValue))
            {
                this._SetProperty(Facets.Overridable, newValue);
            }
        }

        public void SetIsPersistent(bool newValue)
        {
            if (!_persistent.IsPropertySet.Equals(newValue))
            {
                _SetProperty(Facets.Persistent, newValue);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual bool GetIsModifiable()
        {
            return _modifiable.IsPropertySet;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual bool GetIsVisible()
        {
            return _visible.IsPropertySet; 
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual bool GetIsAvailable()
        {
            return _available.IsPropertySet;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual bool GetIsPersistent()
        {
            return _persistent.IsPropertySet;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public bool GetIsOverridable()
        {
            return _overridable.IsPropertySet;
        }
        #endregion

        #region ISystemItemBase Interface Implementation

        /// <summary>
        /// Passing true adds the pair to the visit list as the value is set, so later attempts for
        /// the same pair within the same outermost change are ignored.
        /// </summary>
        private static void _UpdateValue(ParameterBase parameterBase, Facets facet, bool value)
        {
            parameterBase.SetProperty(facet, value, true);
        }

        /// <summary>
        /// Example: A with strong-tie child B, A.SetIsVisible(false): the level becomes 1, A is set
        /// and visited, the chain loop sets B, the weak ties of A and B update, and the closing
        /// LockEpilogue at level 1 calls VisitList.NotifyAllItems.
        /// </summary>
        private void _SetProperty(Facets facet, bool newValue)
        {
            try
            {
                // Enters the shared mutex and raises the nesting level; the LockEpilogue in
                // finally pairs with it, including on the early return below.
                LockPrologue();

                // Check to see if the value has already been marked for
                // an update --- if it has, we can skip it.
                if (VisitList.HasBeenVisited(this, facet))
                    return;

                _UpdateValue(this, facet, newValue);
                

                // The enumerator starts at the chain root, so this reaches every member, this one
                // included; this parameter is already visited, so SetProperty leaves it alone.
                this.ForEachStrongTie(newValue,
                    (parameter, val) => _UpdateValue(parameter, facet, val));
                // Weak ties are refreshed only after every chain member holds the new value.
                this.ForEachStrongTie(newValue,
                    (parameter, val) => parameter.InternalUpdateWeakTies(facet));

                // Only modifiable changes reach DependencyManager dependents, which recompute
                // their own effective value from their sources.
                if (facet == Facets.Modifiable)
                {
                    var myDependentNotifier = new DependencyManagerCallback<ParameterBase>(
                        (dependent, source) => dependent._UpdateModifiableValueUsingDependencies());

                    DependencyManager<ParameterBase>.NotifyDependents(this, myDependentNotifier);
                }
            }
            finally
            {
                LockEpilogue();                
            }
        }

        /// <summary>
        /// Maps the facet to its property, and any facet not listed, or LocalModifiable while no
        /// local value exists, is a no-op. Once a pair is in the visit list, further calls for it
        /// change nothing; needToNotify records whether the value actually changed.
        /// </summary>
        internal void SetProperty(Facets facet, bool newValue, bool addToVisitList)
        {
            ParameterProperty property = null;
            switch (facet)
            {
                case Facets.Available:
                    property = _available;
                    break;
                case Facets.Modifiable:
                    property = _modifiable;
                    break;
                case Facets.Visible:
                    property = _visible;
                    break;
                case Facets.Overridable:
                    property = _overridable;
                    break;
                case Facets.Persistent:
                    property = _persistent;
                    break;
                case Facets.LocalModifiable:
                    property = _localModifiable;
                    break;
            }

            if (property == null)
                return;

            bool needToNotify = !(property.IsPropertySet == newValue);
    
  
            if (!VisitList.HasBeenVisited(this, facet))
            {
                if (addToVisitList)
                {
                    VisitList.AddToVisitList(this, facet, needToNotify);
                }

                if (needToNotify)
                {
                    property.IsPropertySet = newValue;
                }
            }

        }

        /// <summary>
        /// For a non-persistent parameter nothing is written and false is returned. On true the
        /// caller writes its content and must close the element with ToXmlEpilogue. Attributes
        /// follow in a fixed order: itemType, id, then the facets.
        /// </summary>
        protected bool ToXmlPrologue(XmlWriter xmlWriter, string itemType)
        {
            if (!GetIsPersistent())
                return false;

            xmlWriter.WriteStartElement("parameterItem");

            xmlWriter.WriteAttributeString("itemType", itemType);
            xmlWriter.WriteAttributeString("id", ID);

            _SerializeProperty(xmlWriter, _available);
            _SerializeProperty(xmlWriter, _modifiable);
            _SerializeProperty(xmlWriter, _overridable);
            _SerializeProperty(xmlWriter, _persistent);
            _SerializeProperty(xmlWriter, _visible);
            _SerializeProperty(xmlWriter, _localModifiable);

            return true;
        }

        /// <summary>
        /// Skips a missing local property and any property whose options lack Serialize. For
        /// modifiable, the locally set value is written instead of the dependency-derived one, so
        /// reloading restores the user's choice. Values are written under the facet's name as
        /// XmlConvert booleans, "true" or "false".
        /// </summary>
        private void _SerializeProperty(XmlWriter xmlWriter, ParameterProperty property)
        {
            if (property == null)
                return;

            if ((property.Option & ParameterProperty.Options.Serialize) != ParameterProperty.Options.Serialize)
                return;

            bool isPropertySet = property.IsPropertySet;
            if ((property.Facet == Facets.Modifiable) && (_localModifiable != null))
            {
                isPropertySet = _localModifiable.IsPropertySet;
            }

            xmlWriter.WriteAttributeString(property.Facet.ToString(), XmlConvert.ToString(isPropertySet));
        }

        protected static void ToXmlEpilogue(XmlWriter xmlWriter)
        {
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The new ID is assigned before the element is checked, so it stays in place even if the
        /// check throws.
        /// </summary>
        protected void FromXmlPrologue(XElement xmlElement, string itemType, string newID)
        {
            ID = newID;

            FromXmlPrologue(xmlElement, itemType);
        }

        /// <summary>
        /// Only checks the element: it must be non-null and carry an id attribute plus an itemType
        /// equal to the expected one, otherwise FileFormatException is thrown; no attribute values
        /// are applied here.
        /// </summary>
        protected virtual void FromXmlPrologue(XElement xmlElement, string itemType)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }

            XAttribute idAttribute = xmlElement.Attribute("id");
            if (idAttribute == null)
            {
                throw new FileFormatException("element has no Id");
            }
            XAttribute typeAttribute = xmlElement.Attribute("itemType");

            if (typeAttribute == null)
            {
                throw new FileFormatException("Expected " + itemType + " but none found");
            }

            if (itemType != typeAttribute.Value)
            {
                throw new FileFormatException("Expected " + itemType + " but got " + typeAttribute.Value);
            }
        }

        /// <summary>
        /// Serializes an instance of this type into an XML stream.
        /// </summary>
        /// <param name="xmlWriter">The stream to serialize this type.</param>
        public abstract void ToXml(XmlWriter xmlWriter);
        /// <summary>
        /// Deserializes derived types from an XmlElement.
        /// </summary>
        /// <param name="xmlElement">The serialized XML to deserialize.</param>
        public abstract void FromXml(XElement xmlElement);

        public abstract void FromXml(XElement xmlElement, string newID);

        public abstract void CopyValuesFrom(IParameterBase sourceItem);

        /// <summary>
        /// Lets other classes in the assembly trigger the same notification path as
        /// FinalizePropertyChange.
        /// </summary>
        internal void ForceFinalizePropertyChange(Facets facet)
        {
            FinalizePropertyChange(facet);
        }

        protected virtual void FinalizePropertyChange(Facets facet)
        {
            try
            {
                // RaisePropertyChanged runs through AppContext.BeginInvoke rather than directly.
                // Failures from that invocation are reported as Unhandled and rethrown as
                // TransactionFailedException wrapping the original.
                AppContext.BeginInvoke(new Action<Facets>(RaisePropertyChanged), facet);
            }
            catch (TargetInvocationException ex)
            {
                // Since this was called inside a BeginInvoke an Reporter exception will ne be raised here.
                // We can just report, then flow to rethrow the exception up to the UI.
                ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.Unhandled);
                throw new TransactionFailedException("Error while setting value", ex);
            }
            catch (ContextInvocationException ex)
            {
                // On the other hand, ContextInvocationException will be raised when the context invoker has a fault.
                // We can just report, then flow to rethrow the exception up to the UI.
                ComponentManager.ExceptionReporter.HandleException(ex, ExceptionStatus.Unhandled);
                throw new TransactionFailedException("Error while setting value", ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected virtual void RaisePropertyChanged(Facets facet)
        {
            // Only available, modifiable and visible map to UI property names; every other facet
            // raises no event.
            String s = "Unknown";
            switch (facet)
            {
                case Facets.Available:
                    s = "UiIsAvailable";
                    break;
                case Facets.Modifiable:
                    s = "UiIsModifiable";
                    break;
                case Facets.Visible:
                    s = "UiIsVisible";
                    break;
            }
            if (s != "Unknown") RaisePropertyChanged(s);
        }
        #endregion
        #endregion
        #endregion

        #region Additional members

        /// <summary>
        /// True when no LockPrologue is outstanding; it is read without taking the lock.
        /// </summary>
        public static bool IsNestingLevelZero
        {
            get
            {
                return s_nestingLevel == 0;
            }
        }

        protected delegate void UpdateSetting<in TValueType>(ParameterBase parameter, TValueType newValue) where TValueType : IComparable;

        /// <summary>
        /// Each parameter has at most one child link and one parent link, forming a single chain
        /// walked by StrongTieEnumerator.
        /// </summary>
        protected ParameterBase StrongTieChild { get; private set; }
        private ParameterBase _StrongTieParent { get; set; }

        /// <summary>
        /// Also sets the child's parent pointer, so enumeration from either parameter starts at the
        /// same root; a null child throws NullReferenceException.
        /// </summary>
        public void SetStrongTie(ParameterBase childParameter)
        {
            StrongTieChild = childParameter;
            childParameter._StrongTieParent = this;
        }

        [Flags]
        internal enum SetOptions
        {
            None = 0,
            Notification = 0x01,
            RespectModifiable = 0x02,
            RespectNotModifiable = 0x04
        }

        /// <summary>
        /// Registers both directions: this parameter with its callback goes into dependedOn's weak
        /// tie list, and dependedOn goes into this one's list so ClearAllDependencies can undo it.
        /// Throws InvalidOperationException after DisallowDependencies; adding the same pair twice
        /// lists dependedOn twice.
        /// </summary>
        public void AddDependencyOn(ParameterBase dependedOn, Action<Facets> dependentDelegate)
        {
            if (!this._allowDependencies)
            {
                throw new InvalidOperationException(
                    "Attempt made to add dependency on a parameter that has them disallowed");
            }

            dependedOn._weakTieList.Add(this, dependentDelegate);
            this._dependedOnList.Add(dependedOn);
        }
        
        /// <summary>
        /// List.Remove drops only the first occurrence of dependedOn.
        /// </summary>
        public void RemoveDependencyOn(ParameterBase dependedOn)
        {
            dependedOn._weakTieList.Remove(this);
            this._dependedOnList.Remove(dependedOn);
        }

        /// <summary>
        /// Recomputes the effective modifiable value at once, so adding a non-modifiable source can
        /// make this parameter read-only immediately.
        /// </summary>
        public void AddModifiableDependencyOn(IDependencySource<ParameterBase> dependsOn)
        {
            if (!this._allowDependencies)
            {
                throw new InvalidOperationException(
                    "Attempt made to add dependency on a parameter that has them disallowed");
            }

            DependencyManager<ParameterBase>.AddDependency(this, dependsOn);

            _UpdateModifiableValueUsingDependencies();
        }

        public void RemoveModifiableDependencyOn(IDependencySource<ParameterBase> dependsOn)
        {
            DependencyManager<ParameterBase>.RemoveDependency(this, dependsOn);

            _UpdateModifiableValueUsingDependencies();
        }

        /// <summary>
        /// ownModifiable is the current effective value, and with sources present the first call
        /// seeds _localModifiable from it. Example: local true, source S1 modifiable, source S2 not
        /// modifiable with explanation "locked": the explanation becomes the own text plus "
        /// (locked)", the target is false, and _SetProperty turns modifiable off. A local false
        /// keeps the target false whatever the sources say.
        /// </summary>
        private void _UpdateModifiableValueUsingDependencies()
        {
            ModifiableExplanation = _modifiableExplanation;

            bool ownModifiable = GetIsModifiable();

            bool targetModifiableValue = false;

            var sources = DependencyManager<ParameterBase>.GetDependencySources(this);
            // A null result means no sources; a non-null empty sequence still takes this branch
            // and yields the local value.
            if (sources != null)
            {
                if (_localModifiable == null)
                {
                    _localModifiable = new ParameterProperty(Facets.LocalModifiable, ownModifiable, ParameterProperty.Options.Copy);
                }

                if (_localModifiable.IsPropertySet)
                {
                    targetModifiableValue = true;
                    foreach (var source in sources.Where(parameter => parameter.GetIsModifiable() == false))
                    {
                        ModifiableExplanation += " (" + source.ModifiableExplanation + ")";
                        targetModifiableValue = false;
                    }
                }
            }
            else
            {
                // Once the last source is gone, the local value becomes the effective one again
                // and is dropped, so SetIsModifiable goes back to setting _modifiable directly.
                if (_localModifiable != null)
                {
                    targetModifiableValue = _localModifiable.IsPropertySet;

                    _localModifiable = null;
                }
                else
                {
                    targetModifiableValue = ownModifiable;
                }

            }

            // _SetProperty runs only on a real change, which also notifies this parameter's own
            // dependents.
            if (ownModifiable != targetModifiableValue)
                _SetProperty(Facets.Modifiable, targetModifiableValue);
        }

        public void ClearAllDependencies()
        {
            // Takes the mutex directly rather than through LockPrologue, so the nesting level is
            // unchanged and no visit-list notification runs for this part.
            s_changeLock.WaitOne();

            try
            {
                foreach (var pb in _dependedOnList)
                {
                    pb._weakTieList.Remove(this);
                }
                _dependedOnList.Clear();

                // Each parameter that depends on this one forgets it before the weak tie list is
                // emptied.
                Action<ParameterBase, ParameterBase> r = (target, parent) => target._dependedOnList.Remove(parent);
                this._weakTieList.ForEach(r, this);
                this._weakTieList.Clear();

                DependencyManager<ParameterBase>.RemoveAllDependenciesFor(this);
            }
            finally
            {
                s_changeLock.ReleaseMutex();
            }

            // Runs after the lock is released; with no sources left it restores the local
            // modifiable value.
            _UpdateModifiableValueUsingDependencies();
        }


        /// <summary>
        /// The mutex can be re-entered by the thread that owns it, so nested changes on one thread
        /// only raise the level; other threads block until every matching LockEpilogue has released
        /// it.
        /// </summary>
        internal static void LockPrologue()
        {
            s_changeLock.WaitOne();
            ++s_nestingLevel;
        }

        /// <summary>
        /// Only the outermost call, at level 1, calls VisitList.NotifyAllItems. The level is
        /// lowered and the mutex released in finally, even if the notification throws.
        /// </summary>
        internal static void LockEpilogue()
        {
            if (s_nestingLevel > 1)
            {
                ++s_nestingLevel;
                --s_nestingLevel;
            }

            if (s_nestingLevel == 0)
                throw new InvalidOperationException("LockEpilogue called more times than LockPrologue");

            try
            {
                if (s_nestingLevel == 1)
                {
                    VisitList.NotifyAllItems();
                }
            }
            finally
            {
                --s_nestingLevel;
                s_changeLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Every chain member, the caller included, gets the same value. Example: chain A→B→C
        /// called on B invokes the delegate for A, B and C in that order. A member of a different
        /// runtime type stops the loop with InvalidOperationException after the earlier members
        /// have already been updated.
        /// </summary>
        protected void ForEachStrongTie<TValueType>(TValueType newTValue, UpdateSetting<TValueType> theDelegate) where TValueType : IComparable
        {
            // enumerate the list and set the requested values      
            var enumerator = GetStrongTieEnumerator();


            // Reset enumerator
            enumerator.Reset();

            // set the new values for the personal parameters

            while (enumerator.MoveNext())
            {
                var parameter = enumerator.Current;

                // Check for tie list corruption
                if (parameter.GetType() != this.GetType())
                    throw new InvalidOperationException("Strong tie list corrupt");

                // Safe to call Set() for all PersonalParameters in the list.
                theDelegate.Invoke(parameter, newTValue);
            }            
        }

        /// <summary>
        /// Both forward to the weak tie list; the internal one is what _SetProperty calls for each
        /// chain member.
        /// </summary>
        protected void UpdateWeakTies(Facets facets)
        {
            this._weakTieList.UpdateWeakTies(facets);
        }

        internal void InternalUpdateWeakTies(Facets facets)
        {
            _weakTieList.UpdateWeakTies(facets);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerator<ParameterBase> GetStrongTieEnumerator()
        {
            return new StrongTieEnumerator(this);
        }

        /// <summary>
        /// Existing dependencies stay; only new ones are refused.
        /// </summary>
        protected void DisallowDependencies()
        {
            this._allowDependencies = false;
        }

        #endregion
    }
}
