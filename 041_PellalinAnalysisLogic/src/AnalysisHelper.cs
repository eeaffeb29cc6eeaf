using System;
using System.Linq;
using System.Xml.Linq;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Static class that holds helper methods used in parameter value caching
    /// </summary>
    public static class AnalysisHelper
    {
        /// <summary>
        /// Input parameter container element id for input parameter xml
        /// </summary>
        public const string InputParametersId = "inputParameters";

        /// <summary>
        /// Input image name container element id
        /// </summary>
        public const string InputImageNamesId = "inputImageNames";

        /// <summary>
        /// Constant of "AnalysisTypeId" used when looking for the configuration inside the application parameters
        /// </summary>
        public const string AnalysisTypeId = "AnalysisTypeId";

        /// <summary>
        /// Constant for application parameter id.  Used when looking for old application parameter node for RCC 6.3 compatibility
        /// </summary>
        private const string _Legacy63ApplicationParametersId = "ApplicationParameters";

        /// <summary>
        /// Retrieve the analysis type xElement from the configuration of the AnalysisPrepared operation definition
        /// </summary>
        /// <param name="configuration">xml with the configuration for MD.AMD.ApplicationLib_AnalysisPrepared</param>
        /// <returns>xml for the parameter holding the analysis type</returns>
        internal static XElement RetrieveAnalysisTypeElementFromConfiguration(string configuration)
        {
            // Extract inner text for the application parameters element from the basetransformation xml
            if (string.IsNullOrEmpty(configuration))
            {
                throw new ArgumentException("configuration should not be null or empty");
            }

            // XElement.Parse throws on malformed text rather than returning null, so a bad
            // configuration surfaces as an XmlException here.
            var doc = XElement.Parse(configuration);
            if (doc == null)
            {
                throw new PellalinAnalysisAppLogicFailureException("transformXml should not be null");
            }

            // The lookup is two-level: first the input parameter container, then the application
            // parameters item inside it.
            var inputParametersElement = FindDescendantElement(doc, InputParametersId);

            // FindDescendantElement throws ArgumentNullException if no input parameter container
            // was found, so a configuration without it fails here.
            var applicationParameterElement = FindDescendantElement(inputParametersElement, "ApplicationParametersId");
            if (applicationParameterElement == null)
            {
                // To support RCC 6.3
                applicationParameterElement = FindDescendantElement(inputParametersElement, _Legacy63ApplicationParametersId);
                if (applicationParameterElement == null)
                {
                    throw new PellalinAnalysisAppLogicFailureException("The applicationParameterElement should not be null");
                }
            }

            if (string.IsNullOrEmpty(applicationParameterElement.Value))
            {
                throw new PellalinAnalysisAppLogicFailureException("The value of applicationParameterElement should not be null or empty");
            }

            // The application parameters item holds a second XML document as escaped text, which
            // must be parsed again before searching it.
            var embeddedXmlInAnalysisPreparedApp = XElement.Parse(applicationParameterElement.Value);
            var analysisTypeXml = FindDescendantElement(embeddedXmlInAnalysisPreparedApp, AnalysisTypeId);

            // May be null when the embedded document has no analysis type item; callers must
            // check.
            return analysisTypeXml;
        }

        /// <summary>
        /// Find the element of interest.  Id is uniquely identifier in the networked version
        /// </summary>
        /// <param name="inputElement">xml of input parameter container element</param>
        /// <param name="id"> id of the element to find</param>
        /// <returns>xelement found. Null otherwise</returns>
        internal static XElement FindDescendantElement(XContainer inputElement, string id)
        {
            if (inputElement == null)
            {
                throw new ArgumentNullException("inputElement", "inputElement should not be null");
            }

            // Every parameterItem must carry an id attribute, or reading Value throws
            // NullReferenceException. Only the first match is returned when ids repeat.
            return inputElement.Descendants("parameterItem").FirstOrDefault(e => e.Attribute("id").Value == id);
        }
    }
}
