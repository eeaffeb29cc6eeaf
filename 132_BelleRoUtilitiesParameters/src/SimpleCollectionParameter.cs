namespace BelleRo.Utilities.Parameters
{
    using System;
    using System.Xml;

    /// <summary>
    /// Parameter object to specify a collection of values of a given type.
    /// </summary>
    /// <typeparam name="TItemType">Collection item type.</typeparam>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SimpleCollectionParameter<TItemType> : CollectionParameterBase<TItemType>
        where TItemType : struct
    {
        /// <summary>
        /// Create is a factory method that creates a SimpleCollectionParameter whose new items get the default value of the item type.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <returns>SimpleCollectionParameter&lt;TItemType&gt;.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static SimpleCollectionParameter<TItemType> Create(ParameterSuite container, string id, string displayName, string description)
        {
            // New items created through the collection are default(TItemType), for example 0 for
            // int or false for bool.
            return new SimpleCollectionParameter<TItemType>(container, id, displayName, description);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleCollectionParameter{TItemType}"/> class.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        protected SimpleCollectionParameter(ParameterSuite container, string id, string displayName, string description)
            : base(container, id, displayName, description, Factory)
        {
        }

        /// <summary>
        /// Passed to the base as the factory for new items; struct values are copied, so items
        /// never share state.
        /// </summary>
        private static TItemType Factory()
        {
            return default(TItemType);
        }

        #region IParameterBase Members

        /// <summary>
        /// <para>
        /// Copy everything from the source item except this parameter's ID.</para>
        /// <para>This method is for when a parameter value needs
        /// to be copied from one place to another, such as when a UI's value is being initialized to
        /// the default from the suite or with the settings from a macro.</para>
        /// <para>
        /// If the source item is not a SimpleCollectionParameter object of the same type param,
        /// no copying takes place.</para>
        /// </summary>
        /// <param name="sourceItem">Item to copy from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            if (GetIsModifiable())
            {
                var source = sourceItem as SimpleCollectionParameter<TItemType>;

                if (source != null)
                {
                    // Resize first so that Count equals the source count; the loop then overwrites
                    // every slot, including any slots the resize created.
                    Resize(source.Count);

                    for (int i = 0; i < Count; i++)
                    {
                        // Struct items are copied by value, so later edits to the source do not
                        // reach this collection.
                        this[i] = source[i];
                    }
                }
            }
        }

        #endregion IParameterBase Members

        #region Public xml Methods

#pragma warning disable 67

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            // The tag includes the item type's full name, so XML saved for one item type does not
            // carry the same tag as XML saved for another.
            FromXml(xmlElement, "simpleArray" + (typeof(TItemType)), ID);
        }

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
        {
            FromXml(xmlElement, "simpleArray" + (typeof(TItemType)), newID);
        }

        /// <inheritdoc/>
        public override void ToXml(XmlWriter xmlWriter)
        {
            ToXml(xmlWriter, "simpleArray" + (typeof(TItemType)));
        }

        #endregion Public xml Methods

#pragma warning restore 67
    }
}
