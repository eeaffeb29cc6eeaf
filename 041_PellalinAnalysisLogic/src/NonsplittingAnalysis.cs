/*
 * Configures an analysis made of a non-splitting segmentation step followed by measurement
 * selection. Classification is switched off and "Covered Area [%]" is the default summary
 * measurement. Configuration is written and read under the "MachineLearning.TLConfluency"
 * identifier through the base class helpers.
 */
namespace Pellalin.Analysis.Logic
{
    using System.Xml.Linq;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class NonSplittingAnalysis : MiniMaxAnalysisBase
    {
        private const string _NonSplittingAnalysisId = "NonSplittingAnalysisId";

        public NonSplittingAnalysis() : base(_NonSplittingAnalysisId, UserStrings.NonSplittingSelectedWavelengthDisplayName)
        {
            Name = ValueParameter<string>.Create(this, _NonSplittingAnalysisId, UserStrings.NonSplittingAnalysisName, UserStrings.NonSplittingAnalysisDescription, UserStrings.NonSplittingAnalysisName);

            // Segmentation is added before measurement selection, so it comes first in the Steps
            // list.
            Steps.Add(SegmentationStep.CreateNonSplittingStep(this));
            Steps.Add(new MeasurementSelectionStep(this));

            AnalysisType.SetValue((int)Logic.AnalysisType.NonSplitting);
        }

        public override bool IsClassificationEnabled => false;

        protected override string DefaultSummaryMeasurement => "Covered Area [%]";

        /// <summary>
        /// Prefix "Field" is used here, where the per-object analysis uses "Object".
        /// </summary>
        protected override string SummaryMeasurementPrefix => "Field";
        public override string GetConfigurationString()
        {
            // Uses the same identifier string as LoadConfiguration below.
            return GetConfigurationString("MachineLearning.TLConfluency");
        }

        public override void LoadConfiguration(XElement xmlElement)
        {
            LoadConfiguration("MachineLearning.TLConfluency", xmlElement);
        }
    }
}
