using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters
{
    #region MixedCollectionParameter

    /// <summary>
    /// This type allows for creating a collection of heterogenous items, where the each must implement
    /// the IParameter interface. 
    /// </summary>
    /// <remarks>If the types contained in the parameter are known upfront (as a interface), this is indexed by the
    /// id of the parameter - otherwise this is indexed by the enumeration order</remarks>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "It makes sense to postfix a collection type with 'Parameter'")]
    public class MixedCollectionParameter<TItemType>
        : CollectionParameterBase<TItemType> where TItemType : class, IParameterBase
    {
        #region members
        /// <summary>
        /// Tag passed to the Xml prologue so the element names this as a mixed collection.
        /// </summary>
        private const string _MixedCollectionXmlTag = "MixedCollectionParameter";
        /// <summary>
        /// Each item is wrapped in an element of this name; FromXml reads only these.
        /// </summary>
        private const string _MixedCollectionElementName = "mixedCollectionElement";
        #endregion

        #region constructor
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static MixedCollectionParameter<TItemType> Create(ParameterSuite container, string id, string displayName, string description)
        {
            // Construction goes through Create because the constructor is protected.
            var mixedCollectionParameter = new MixedCollectionParameter<TItemType>(container, id, displayName, description);
            return mixedCollectionParameter;
        }

        /// <summary>
        /// No factory is given, so Add() with no argument and Resize cannot build items here.
        /// </summary>
        protected MixedCollectionParameter(ParameterSuite container, string id, string displayName, string description)
            : base(container, id, displayName, description, default(Func<TItemType>)) // No factory for MixedCollections
        {
        }
        #endregion

        #region create, read and write

        /// <summary>
        /// Add a new parameter to the collection
        /// </summary>
        /// <param name="item">Parameter object. Must implement IParameter and have a parameterless constructor</param>
        /// <remarks>Parameter ID is a unique key in this collection, so no two Ids can exist in the collection</remarks>
        public override void Add(TItemType item)
        {
            // Ids must be unique; item.ID is read before any null check, so a null item fails here
            // with NullReferenceException rather than ArgumentNullException.
            if (ContainsId(item.ID)) throw new ArgumentException("The item's Id already exists in the collection", "item");
            // The runtime type of each item must have a public parameterless constructor.
            var defaultConstructor = item.GetType().GetConstructor(Type.EmptyTypes);
            if (defaultConstructor == null) throw new ArgumentException("Only the type has a parameterless constructor is supported in this collection");
            base.Add(item);
        }

        /// <summary>
        /// Does the collection contain this Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsId(string id)
        {
            // Linear scan over all items, so lookups cost grow with the list.
            var parameter = this.FirstOrDefault(p => p.ID == id);
            return (parameter != null);
        }

        /// <summary>
        /// Get the parameter with the specified id
        /// </summary>
        /// <param name="id">Id of the parameter</param>
        /// <returns>The parameter</returns>
        public IParameterBase this[string id]
        {
            get
            {
                // Matching is exact and case-sensitive, using string equality.
                var item = this.FirstOrDefault(p => p.ID == id);
                if (item != null) return item;
                throw new ArgumentOutOfRangeException("id", "No parameter with the specified id was found");
            }
        }

        /// <summary>
        /// TryGetParameter lets you resolve the item without an exception, it requires an itemId and a output-parameter for returning the item
        /// </summary>
        /// <param name="parameterId">Id of the parameter</param>
        /// <param name="parameter">An reference to the parameter returned from the method</param>
        /// <returns>True if a item with specified id exists and the parameter is returned, otherwise False</returns>
        public bool TryGetParameter(string parameterId, out IParameterBase parameter)
        {
            parameter = this.FirstOrDefault(p => p.ID == parameterId);
            return parameter != null;
        }

        /// <summary>
        /// Does nothing unless this parameter is modifiable, and silently ignores a source of
        /// another type.
        /// </summary>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            if (GetIsModifiable())
            {
                var mixedSource = sourceItem as MixedCollectionParameter<TItemType>;
                if (mixedSource != null)
                {
                    // Only the overlapping part is copied: with 5 items here and 3 in the source,
                    // items 0 to 2 are updated and items 3 and 4 are kept; no items are added or
                    // removed.
                    int copyUpTo;
                    if (Count >= mixedSource.Count) copyUpTo = mixedSource.Count;
                    else copyUpTo = Count;

                    // Copy those that we have
                    for (int i = 0; i < copyUpTo; i++)
                    {
                        var item = this[i];
                        // Values are copied item by item in list order, not by id, so both lists
                        // must hold their items in the same order.
                        item.CopyValuesFrom(mixedSource[i]);
                    }
                }

                // The version number is decided by parameters contained in the list
            }
        }

        /// <summary> Reads data back from an XmlReader </summary>
        /// <param name="xmlElement">The Xml element to deserialize from</param>
        public override void FromXml(XElement xmlElement)
        {
            // Start work on this object
            Clear();

            // Read the parameters
            foreach (XElement mixedParameterElement in xmlElement.Elements(_MixedCollectionElementName))
            {
                // Parse the element for the first (and only) child element, which is the parameter
                var newParameter = VariantParameterElement.FromXml(mixedParameterElement) as TItemType;

                // We fail silently when parameters are not recognized
                if (newParameter != null) Add(newParameter);
            }

            // Mixed collection parameter's version is not saved, it is determined by the items within it
        }

        /// <summary>
        /// Resize would need a factory, which mixed collections do not have.
        /// </summary>
        public override void Resize(int newSize)
        {
            throw new NotSupportedException("Resize method is not supported in MixedCollectionParameter");
        }

        /// <summary>
        /// Same syntax as IParameter.LoadParameter
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="newID"></param>
        public override void FromXml(XElement xmlElement, string newID)
        {
            // The base read runs first for the id and header, then Clear; the base item reading
            // finds no parameterItem or valueItem elements to add, before the mixed reader below
            // clears again and fills the list.
            FromXml(xmlElement, _MixedCollectionXmlTag, newID);
            FromXml(xmlElement);
        }

        /// <summary> Writes the xml code to represent this object </summary>
        /// <param name="item">The item to serialize</param>
        /// <param name="xmlWriter">The Xml writer to write to</param>
        /// <remarks>This method writes an element named MixedCollectionElementName, with a child element</remarks>
        private void _WriteItem(TItemType item, XmlWriter xmlWriter)
        {
            // The cast always succeeds only for items that implement IXmlSerializable; other items
            // throw InvalidCastException.
            VariantParameterElement.ToXml(item, _MixedCollectionElementName, xmlWriter);
        }

        /// <summary> Writes the xml code to represent this object </summary>
        /// <param name="xmlWriter">The Xml stream to receive the output</param>
        public override void ToXml(XmlWriter xmlWriter)
        {
            // The prologue result is ignored here, unlike the base ToXml, so items and the closing
            // element are always written.
            ToXmlPrologue(xmlWriter, _MixedCollectionXmlTag); //MixedCollectionParameter tag

            foreach (TItemType item in this)
            {
                _WriteItem(item, xmlWriter);
            }
            ToXmlEpilogue(xmlWriter);
        }
        #endregion
    }
    #endregion
}
