using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters
{
    #region ParameterIO Static class
    /// <summary> Binds up all triggering code for storing and retrieving objects </summary>
    public static class ParameterSerialization
    {
        /// <summary>
        /// The root element name; ImportParameterFromStream requires exactly this name.
        /// </summary>
        private const string _headParameterElementName = "ParisUemParameter";
        private const string _typeParameterElementName = "TypeParameter";
        private const string _typeAttributeName = "Type";

        // Chained constants used when writing files
        private const string _parameterConfigurationElementName = "parameterItem";
        /// <summary>
        /// Written with the current culture's default format and never read back on import.
        /// </summary>
        private const string _dateTimeAttributeName = "DateTime";

        /// <summary> Exports the systemParameters as XML to a stream </summary>
        /// <param name="parameter">The parameter to export</param>
        /// <returns>An XML stream containing a text representation of <paramref name="parameter"/></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Parameter is checked in code")]
        [SuppressMessage("Microsoft.Usage", "CA2301:EmbeddableTypesInContainersRule", MessageId = "BelleRo.Utilities.BaseTypes.IXmlSerializable", Justification = "Standard serialization type")]
        public static XElement ExportParameterToStream(IXmlSerializable parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            StringBuilder builder = new StringBuilder();
            using (var xmlWriter = XmlWriter.Create(builder))
            {
                xmlWriter.WriteStartDocument();
                {
                    xmlWriter.WriteStartElement(_headParameterElementName);
                    // Only informative; import does not check it.
                    xmlWriter.WriteAttributeString(_dateTimeAttributeName, DateTime.Now.ToString());

                    // Full runtime type name, including the namespace and any generic arguments;
                    // import compares it by exact string match.
                    string currentParameterType = parameter.GetType().ToString();

                    // element for header.
                    xmlWriter.WriteStartElement(_typeParameterElementName);
                    xmlWriter.WriteAttributeString(_typeAttributeName, currentParameterType);

                    // export parameter
                    parameter.ToXml(xmlWriter);

                    xmlWriter.WriteEndElement(); //end type header.
                }
                xmlWriter.WriteEndDocument();
                // The using block also disposes the writer; this close flushes it before the
                // builder is read.
                xmlWriter.Close();
            }

            return XElement.Parse(builder.ToString());
        }

        /// <summary> Imports the localParameter from a XML stream</summary>
        /// <param name="parameter">The parameter to import into</param>
        /// <param name="element"></param>
        /// <exception cref="ParameterReadFailureException">The Xml stream is invalid</exception>
        public static void ImportParameterFromStream(IXmlSerializable parameter, XElement element)
        {
            // Import succeeds only into a parameter of exactly the same runtime type as the one
            // exported.
            string currentParameterType = parameter.GetType().ToString();

            // Check that we are loading the expected type of parameter
            if (element.Name != _headParameterElementName)
            {
                string exceptionMessage = "Parameter file does not contain a parameter of type " + currentParameterType;
                throw new ParameterReadFailureException(exceptionMessage);
            }

            XElement typeParameterElement = element.Element(_typeParameterElementName);
            if (typeParameterElement == null)
            {
                string exceptionMessage = "Parameter file does not contain a parameter of type " + currentParameterType;
                throw new ParameterReadFailureException(exceptionMessage);
            }

            XAttribute parameterTypeAttribute = typeParameterElement.Attribute(_typeAttributeName);
            if (parameterTypeAttribute == null || parameterTypeAttribute.Value != currentParameterType)
            {
                string exceptionMessage = "Parameter file does not contain a parameter of type " + currentParameterType;
                throw new ParameterReadFailureException(exceptionMessage);
            }

            // Only the first parameterItem under the type element is read; anything after it is
            // ignored.
            XElement parameterConfigurationElement = typeParameterElement.Element(_parameterConfigurationElementName);
            if (parameterConfigurationElement == null) throw new ParameterReadFailureException("Error in configuration file");

            // The parameter reads only after all header checks pass, so a header mismatch leaves
            // it unchanged.
            parameter.FromXml(parameterConfigurationElement);
        }
    }
    #endregion
}
