using System.Xml;
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// A wrapper class to encapsulate the serialization/deserialization of variant parameters.
    /// Variant parameters are those for which parameter type is not known until run time.
    /// The methods for serialization are overridden to do the extra bookkeeping required
    /// to create parameters of unknown type.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class VariantParameterWrapper : ParameterSuite
    {
        // These are the tags we expect to see for the xml for this class.
        private const string _VariantParameterWrapperXmlTag = "VariantParameterWrapper";
        private const string _VariantParameterContentXmlTag = "VariantParameterContentXmlTag";

        /// <summary>
        /// Gets the content of this variant parameter container.
        /// </summary>
        public IParameterBase Content { get; private set; }

        /// <summary>
        /// Puts an object in this variant container.
        /// </summary>
        /// <param name="content">The variant content.</param>
        public void SetContent(IParameterBase content)
        {
            // The wrapper holds at most one parameter: the old content is removed before the new
            // one is added, and null leaves it empty.
            Clear();
            Content = content;
            if (Content != null)
            {
                Add(Content);
            }
        }

        /// <summary>
        /// Stands in for null content when writing, so the content element is always present;
        /// FromXml removes it again on reading.
        /// </summary>
        class EmptyContent : ValueParameter<string>
        {
            public EmptyContent()
            {
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantParameterWrapper" /> class.
        /// </summary>
        public VariantParameterWrapper()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantParameterWrapper" /> class.
        /// </summary>
        /// <param name="id">ID string for this suite.</param>
        public VariantParameterWrapper(string id)
            : base(id)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantParameterWrapper" /> class.
        /// </summary>
        /// <param name="id">ID string for this suite.</param>
        /// <param name="displayName">Display name for this suite.</param>
        /// <param name="majorVersion">Major version of contained parameters.</param>
        /// <param name="minorVersion">Minor version of contained parameters.</param>
        public VariantParameterWrapper(string id, string displayName, int majorVersion, int minorVersion)
            : base(id, displayName, majorVersion, minorVersion)
        {
        }

        #region XML Methods

        /// <inheritdoc/>
        public override void FromXml(XElement xmlElement)
        {
            SetContent(null);
            FromXmlPrologue(xmlElement, _VariantParameterWrapperXmlTag);

            var wrapperElement = xmlElement.Element(_VariantParameterContentXmlTag);
            // Content is reset before reading, so if the element gives no usable item, the
            // wrapper is left empty along with the cleared suite.
            var item = VariantParameterElement.FromXml(wrapperElement) as IParameterBase;
            if (item != null 
                && !(item is EmptyContent))
            {
                Content = item;
                Add(Content);
            }
        }

        /// <inheritdoc/>
        public override void ToXml(XmlWriter xmlWriter)
        {
            ToXmlPrologue(xmlWriter, _VariantParameterWrapperXmlTag);
            // Null content is written as an EmptyContent object, so VariantParameterElement.ToXml
            // never receives null.
            var content = Content ?? new EmptyContent();
            VariantParameterElement.ToXml(content, _VariantParameterContentXmlTag, xmlWriter);
            ToXmlEpilogue(xmlWriter);
        }

        #endregion
    }
}
