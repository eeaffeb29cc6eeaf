using System;
using System.IO;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using System.Linq;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Base class for named image or mask slots. _format is a composite format string that receives
    /// the slot's display name as {0} and the transform's display name as {1}.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public abstract class TransformNamesBase : StringParameterSuite
    {
        #region CTORs

        private readonly string _format;
        private Func<string, string> _nameLimiter;

        /// <summary>
        /// A functor for verifying that a changed input name is unique to the surrounding transform definition
        /// </summary>
        /// <param name="name">
        /// The input name
        /// </param>
        private string _UniqueNameLimiter(string name)
        {
            // With no limiter set, any name is accepted unchanged.
            return _nameLimiter == null ? name : _nameLimiter(name);
        }

        /// <summary>
        /// Sets the name limiter. 
        /// </summary>
        public void SetNameLimiter(Func<string, string> nameLimiter)
        {
            _nameLimiter = nameLimiter;
        }

        protected TransformNamesBase(string id, string format) : base(id)
        {
            _format = format;
            _nameLimiter = null;
        }

        /// <summary>
        /// This CTOR is present simply to make XML serialization/deserialization work   
        /// </summary>
        private TransformNamesBase()
        {
        }

        #endregion

        #region AddName

        /// <summary>
        /// Adds a new named input image to the transform
        /// </summary>
        /// <param name="id">
        /// The unique name to give to the new name
        /// </param>
        /// <param name="displayName">
        /// The display name given to the input image by the transform being edited
        /// (eg. "Measurement Channel", "Classifier Channel")
        /// </param>
        /// <param name="defaultValue">
        /// The default name for the input image (eg. "C001T001")
        /// </param>
        /// <param name="transformDisplayName">
        /// The display name for the transform being edited
        /// </param> 
        public void AddName(string id, string displayName, string defaultValue, string transformDisplayName)
        {
            // The limiter is bound to this instance's method, not to the current delegate, so a
            // limiter set later with SetNameLimiter also applies to names that already exist.
            var valueParameter = ValueParameter<string>.Create(null, id, displayName,
                                    _FormatDescription(displayName, transformDisplayName),
                                    Facets.Visible | Facets.Modifiable | Facets.Available,
                                    defaultValue, new StringParameterLimiter(_UniqueNameLimiter), null);
            AddName(valueParameter);
        }

        /// <summary>
        /// Add a new name to the collection.  Any existing named with the same name will be overwritten.
        /// </summary>
        public void AddName(ValueParameter<string> newName)
        {
            // Names are always marked persistent so they are written out with the definition.
            newName.SetIsPersistent(true);
            AddParameter(newName);
        }

        #endregion

        #region RemoveName

        /// <summary>
        /// Removes the specified name from the collection
        /// </summary>
        public void RemoveName(string id)
        {
            // An empty id is also rejected, though the exception type is ArgumentNullException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");

            // Removing an id that does not exist does nothing.
            if (ContainsKey(id))
                RemoveParameter(id);
        }

        #endregion

        #region ClearNames

        /// <summary>
        /// Clear all valid names from the collection
        /// </summary>
        public void ClearNames()
        {
            Clear();
        }

        #endregion

        #region CloneContents

        /// <summary>
        /// Copies the contence of another transform name collection into this one
        /// </summary>
        /// <param name="names">
        /// The instance to clone
        /// </param>
        public void CloneContents(TransformNamesBase names)
        {
            foreach (var nameEntry in names)
            {
                // Only id, display name, description and value are copied; the limiter and facets
                // given by the other AddName overload are not.
                var newName = ValueParameter<string>.Create(null, nameEntry.ID, nameEntry.DisplayName, nameEntry.Description, nameEntry.GetValue());
                AddName(newName);
            }
        }

        #endregion

        #region Private Methods

        private string _FormatDescription(string parameterName, string transformName)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                _format, parameterName, transformName);
        }

        #endregion

        #region "Standard" Serialization/Deserialization Support Members

        #region NonSerialized Support for XML Serialization/Deserialization

        /// <summary>
        /// Initializes an instance of the collection from XML
        /// </summary>
        /// <param name="xmlElement">
        /// The XML element to parse
        /// </param>
        protected void FromXmlHelper(System.Xml.Linq.XContainer xmlElement)
        {
            // Existing names are cleared first, so loading replaces the contents instead of
            // merging.
            ClearNames();
            foreach (var element in xmlElement.Elements("parameterItem"))
            {
                var idValue = element.Attribute("id");
                if (idValue == null)
                    throw new System.IO.FileFormatException("Parameter id attribute is missing");
                var id = idValue.Value;

                // A blank entry is created first; FromXml then fills in the value.
                var valueParameterStr = ValueParameter<string>.Create(null, id, string.Empty, string.Empty, string.Empty);
                valueParameterStr.FromXml(element, id);
                AddName(valueParameterStr);
            }
        }

        #endregion


        /// <summary>
        /// Copy the user-configurable values from the specified parameter item
        /// </summary>
        /// <param name="sourceItem">
        /// The source parameter item
        /// </param>
        /// <remarks>
        /// This operation is only applicable to IParameterItems of the same runtime type
        /// </remarks>
        protected void CopyValuesFromHelper(IParameterBase sourceItem)
        {
            // StringParameterSuite
            var sourceCollection = sourceItem as StringParameterSuite;
            if (sourceCollection != null)
            {
                foreach (var sourceParameter in sourceCollection)
                {
                    // Ids already present keep their current value; only ids that are missing are
                    // added. This is a merge, not an overwrite.
                    if (!ContainsKey(sourceParameter.ID))
                    {
                        var destinationParameter = ValueParameter<string>.Create(null,
                                                                                 sourceParameter.ID,
                                                                                 string.Empty,
                                                                                 string.Empty,
                                                                                 sourceParameter.GetValue());
                        AddName(destinationParameter);
                    }
                }
            }
        }

        #endregion 
    }
}
