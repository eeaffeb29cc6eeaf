/*
 * Represents the choice of running no image analysis. It adds no steps and reports classification,
 * wavelength selection and regions of interest as unsupported. Its override for updating summary
 * measurements does nothing. Instead of using a base-class helper with an identifier, its
 * configuration string wraps the serialized parameters of this object in a fixed "NoAnalysis"
 * suite element.
 */
namespace Pellalin.Analysis.Logic
{
    using System.Xml.Linq;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class NoAnalysis : MiniMaxAnalysisBase
    {
        private const string _NoAnalysisId = "NoAnalysisId";

        /// <summary>
        /// Passes an empty string as the second base argument, where the other analyses pass a
        /// selected-wavelength display name.
        /// </summary>
        public NoAnalysis() : base(_NoAnalysisId, string.Empty)
        {
            Name = ValueParameter<string>.Create(this, _NoAnalysisId, UserStrings.NoAnalysisName, UserStrings.NoAnalysisDescription, UserStrings.NoAnalysisName);
            // Stores the None member of the enum as an integer in the inherited AnalysisType
            // parameter.
            AnalysisType.SetValue((int)Logic.AnalysisType.None);
        }

        public override bool IsClassificationEnabled => false;

        public override bool HasWavelengthSelection => false;

        /// <summary>
        /// The override does not call the base implementation, so whatever the base would do for
        /// these input parameters is skipped.
        /// </summary>
        public override void UpdateAvailableSummaryMeasurements(IAnalysisInputParameters inputParameters)
        {
        }

        public override string GetConfigurationString()
        {
            // The serialized parameters become the text content of an element below, so XElement
            // escapes any markup characters in them.
            var applicationParameters = XmlToString(this);

            // Builds a "NoAnalysis" suite element at version 1.0. It holds a Version item with
            // value 1 and an "inputParameters" suite, whose "ApplicationParametersId" string item
            // carries the serialized parameters.
            var rootNode = new XElement("parameterItem",
                                        new XAttribute("itemType", "suite"),
                                        new XAttribute("id", "NoAnalysis"),
                                        new XAttribute("SuiteMajorVersion", "1"),
                                        new XAttribute("SuiteMinorVersion", "0"),
                                        new XElement("parameterItem",
                                                     new XAttribute("itemType", "valueSystem.Int32"),
                                                     new XAttribute("id", "Version"),
                                                     @"1"),
                                        new XElement("parameterItem",
                                                     new XAttribute("itemType", "suite"),
                                                     new XAttribute("id", "inputParameters"),
                                                     new XAttribute("SuiteMajorVersion", "1"),
                                                     new XAttribute("SuiteMinorVersion", "0"),
                                                     new XElement("parameterItem",
                                                                  new XAttribute("itemType", "valueSystem.String"),
                                                                  new XAttribute("id", "ApplicationParametersId"),
                                                                  applicationParameters)));

            return rootNode.ToString();
        }

        public override bool AreRoisSupported => false;
    }
}
