using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// This parameter is used for collection child parameters. The parameter has a specified 
    /// type of child parameters and it will be always of this specified type and you cannot
    /// add paramets of other type. Unlike a <see cref="CollectionParameterBase"/> <see cref="CollectionParameter{T}"/> derives from
    /// <see cref="CollectionParameterBase{TItemType}"/> and therefore can have items added and deleted and can perform
    /// Xml serialization and deserialization.
    /// </summary>
    /// <typeparam name="TItemType">The type of the item the collection is responsible for</typeparam>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CollectionParameter<TItemType> : CollectionParameterBase<TItemType>, ICollectionParameter where TItemType : IParameterBase, new()
    {
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static CollectionParameter<TItemType> Create(ParameterSuite container, string id, string displayName, string description)
        {
            return new CollectionParameter<TItemType>(container, id, displayName, description);
        }

        protected CollectionParameter(ParameterSuite container, string id, string displayName, string description) : base(container, id, displayName, description, _Factory)
        {
        }

        /// <summary>
        /// A non-null default, which happens when TItemType is a value type, is returned as is;
        /// reference types get a new instance.
        /// </summary>
        private static TItemType _Factory()
        {
            if (default(TItemType) != null)
            {
                return default(TItemType);
            }
            return new TItemType();
        }

        public override void Add(TItemType item)
        {
            // IDs must be unique, so adding a second "a" throws and the collection is left
            // unchanged.
            if(ContainsId(item.ID))
            {
                throw new ArgumentException(@"The item's Id already exists in the collection", "item");
            }
            base.Add(item);
        }


        /// <summary>
        /// Checks if there is an item in the collection with the provided id
        /// </summary>
        /// <param name="id">Id of the item</param>
        /// <returns>true if there is an item in the collection with the passed id</returns>
        public bool ContainsId(string id)
        {
            // This is a linear scan; item IDs are compared with ordinal string equality.
            var parameter = this.FirstOrDefault((p) => p.ID == id);
            return parameter != null;
        }

        /// <summary>
        /// Performs a O[n] search in the collection and returns the item with the matching id.
        /// </summary>
        /// <param name="id">The id to use</param>
        /// <returns>The child item</returns>
        public TItemType this[string id]
        {
            get
            {
                var parameter = this.FirstOrDefault((p) => p.ID == id);
                if (parameter != null)
                {
                    return parameter;
                }
                throw new ArgumentOutOfRangeException("id", @"No parameter with the specified id was found");            
            }
        }

        /// <summary>
        /// Gets a child parameter from the collection
        /// </summary>
        /// <param name="parameterId">The id (as defined in the ICP xml file) of the child parameter to get</param>
        /// <param name="parameter">The child parameter to get</param>
        /// <returns>True if a child parameter with the specified Id could be found</returns>
        public bool TryGetParameter(string parameterId, out TItemType parameter)
        {
            // On a miss, parameter is set to default(TItemType) and false is returned.
            parameter = this.FirstOrDefault((p) => p.ID == parameterId);

            if (parameter == null)
                return false;
            else
                return true;
        }

        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            // Without a resize mode the destination is resized to exactly the source's item count.
            CopyValuesFrom(sourceItem, DestinationResizeMode.ExactSize);
        }

        public void CopyValuesFrom(IParameterBase sourceItem, DestinationResizeMode resizeMode)
        {
            // A copy into a collection that cannot be modified, or from a source of another type,
            // does nothing and raises no error.
            if (GetIsModifiable())
            {
                var sourceArray = sourceItem as CollectionParameter<TItemType>;
                if (sourceArray != null)
                {
                    //Resize if the size is different
                    if (resizeMode == DestinationResizeMode.ExactSize || resizeMode == DestinationResizeMode.GrowAsNeeded && (Count < sourceArray.Count))
                        Resize(sourceArray.Count);

                    //Copy as much as we can
                    var copyCount = (Count < sourceArray.Count) ? Count : sourceArray.Count;
                    // Only the overlap is copied: with 5 destination items under GrowAsNeeded and
                    // 3 source items, items 0 to 2 are copied and items 3 and 4 keep their values.
                    for (var i = 0; i < copyCount; ++i)
                    {
                        this[i].CopyValuesFrom(sourceArray[i]);
                    }
                }
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            // The XML item type includes the CLR name of TItemType, so collections of different
            // item types cannot be read into each other.
            FromXml(xmlElement, "suiteArray" + typeof(TItemType), ID);
        }

        public override void FromXml(XElement xmlElement, string newID)
        {
            FromXml(xmlElement, "suiteArray" + typeof(TItemType), newID);
        }

        public override void ToXml(XmlWriter xmlWriter)
        {
            ToXml(xmlWriter, "suiteArray" + typeof(TItemType));
        }

        protected override void FromXmlPrologue(XElement xmlElement, string itemType)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }

            var idElement = xmlElement.Attribute("id");
            if (idElement == null)
            {
                throw new FileFormatException(@"element has no Id");
            }

            var typeAttribute = xmlElement.Attribute("itemType");
            if (typeAttribute == null)
            {
                throw new FileFormatException("Expected " + itemType + " but none found");
            }
            // When the type names differ, a match is still accepted if the stored name ends with
            // the last dot-separated segment of the expected name.
            var parts = itemType.Split('.');
            if (itemType != typeAttribute.Value)
            {
                // Fix for 2980957:
                // There is no way to guarantee that the specified child chain type will always be serialized with the correct namespace. We chose to
                // allow the namespace specified to be only the last part of the full namespace (Ex: MultiLayerParameter<SuiteParameters.ImsParameterGroup> is serialized as 
                // MultiLayerParameter<ImsParameterGroup> instead of ...[SuiteParameters.ImsParameterGroup] with version 1.0.8.2). To maintain backward compatibility
                // the same behavior is kept here.
                if((typeAttribute.Value == null) || (parts.Length < 1) || (!typeAttribute.Value.EndsWith(parts[parts.Length - 1], StringComparison.Ordinal)))
                {
                    throw new FileFormatException("Expected " + itemType + " but got " + typeAttribute.Value);
                }
            }
            
        }
    }
}
