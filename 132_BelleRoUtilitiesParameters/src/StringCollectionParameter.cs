namespace BelleRo.Utilities.Parameters
{
    using System;

    /// <summary>
    /// Parameter object to specify a collection of String values.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class StringCollectionParameter : CollectionParameterBase<String>
    {
        /// <summary>
        /// <para>Create is a factory method that creates a StringCollectionParameter whose new items are empty strings.</para>
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        /// <returns>StringCollectionParameter.</returns>
        public static StringCollectionParameter Create(ParameterSuite container, string id, string displayName, string description)
        {
            // New items created through the collection start as String.Empty rather than null.
            return new StringCollectionParameter(container, id, displayName, description);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringCollectionParameter"/> class.
        /// </summary>
        /// <param name="container">Container into which the parameter will be placed.</param>
        /// <param name="id">Parameter id. Must be unique within the container.</param>
        /// <param name="displayName">Display name for UI.</param>
        /// <param name="description">Description used for tooltip description of parameter.</param>
        protected StringCollectionParameter(ParameterSuite container, string id, string displayName, string description)
            : base(container, id, displayName, description, Factory)
        {
        }

        private static string Factory()
        {
            return String.Empty;
        }

        #region IParameterBase Members

        /// <summary>
        /// <para>
        /// Copy everything from the source item except this parameter's ID.</para>
        /// <para>This method is for when a parameter value needs
        /// to be copied from one place to another, such as when a UI's value is being initialized to
        /// the default from the suite or with the settings from a macro.</para>
        /// <para>
        /// If the source item is not a StringCollectionParameter object, no copying takes place.</para>
        /// </summary>
        /// <param name="sourceItem">Item to copy from.</param>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            if (GetIsModifiable())
            {
                var source = sourceItem as StringCollectionParameter;
                if (source != null)
                {
                    Resize(source.Count);
                    for (int i = 0; i < Count; i++)
                    {
                        // Copies each string from the source; a null item in the source would
                        // throw a NullReferenceException here.
                        this[i] = source[i].Clone() as String;
                    }
                }
            }
        }

        #endregion

        #region Public xml Methods

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            FromXml(xmlElement, "stringArray", ID);
        }

        /// <inheritdoc/>
        public override void FromXml(System.Xml.Linq.XElement xmlElement, string newID)
        {
            FromXml(xmlElement, "stringArray", newID);
        }

        /// <inheritdoc/>
        public override void ToXml(System.Xml.XmlWriter xmlWriter)
        {
            // Unlike SimpleCollectionParameter, the tag carries no type name, since the items are
            // always strings.
            ToXml(xmlWriter, "stringArray");
        }

        #endregion
    }
}
