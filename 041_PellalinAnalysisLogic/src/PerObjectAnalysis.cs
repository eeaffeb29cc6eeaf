/*
 * Configures an analysis that segments individual objects, optionally classifies them, and then
 * selects measurements. It keeps a persistent copy of the classification step's enabled flag,
 * refreshed by an event handler, and reports that copy as IsClassificationEnabled. Edits to either
 * classification label are forwarded as a "ClassificationLabelChanged" property change only when
 * both labels are within limits. Configuration uses the "MachineLearning.TLCountCells" identifier.
 */
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.Analysis.Logic
{
    using System.Xml.Linq;

    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class PerObjectAnalysis : MiniMaxAnalysisBase
    {
        private const string _PerObjectAnalysisId = "PerObjectAnalysisId";
        private const string _IsClassificationEnabledId = "IsClassificationEnabledId";
        private readonly ClassificationStep _classificationStep;
        private readonly ValueParameter<bool> _isClassificationEnabled;

        public PerObjectAnalysis() : base(_PerObjectAnalysisId, UserStrings.PerObjectSelectedWavelengthDisplayName)
        {
            Name = ValueParameter<string>.Create(this, _PerObjectAnalysisId, UserStrings.PerObjectAnalysisName, UserStrings.PerObjectAnalysisDescription, UserStrings.PerObjectAnalysisName);

            // The step is kept in a field so that its flag, labels and events can be reached after
            // construction. Its constructor receives null.
            _classificationStep = new ClassificationStep(null);

            Steps.Add(SegmentationStep.CreatePerObjectStep(this));
            Steps.Add(_classificationStep);
            Steps.Add(new MeasurementSelectionStep(this));

            AnalysisType.SetValue((int)Logic.AnalysisType.PerObject);
            // Starts from the step's current enabled value, so the two agree before any change
            // event fires.
            _isClassificationEnabled = ValueParameter<bool>.Create(this, _IsClassificationEnabledId, string.Empty, string.Empty, _classificationStep.IsEnabled.GetValue());
            _isClassificationEnabled.SetIsPersistent(true);

            // Handlers are attached only after _isClassificationEnabled exists, since the
            // enabled-state handler writes to it.
            _classificationStep.IsEnabled.ValuePropertyChanged += _HandleEnabledStateChanged;
            _classificationStep.ValuePropertyChanged += _HandleLabelChange;
        }

        private void _HandleLabelChange(object sender, ValuePropertyChangedEventArgs e)
        {
            if (e.ParameterId == "ClassificationLabel1" || e.ParameterId == "ClassificationLabel2")
            {
                // Both labels must pass the limit check. For example, a valid edit to label 1
                // while label 2 is out of limits raises nothing.
                if (_classificationStep.ClassificationLabel1.IsValueWithinLimits() &&
                    _classificationStep.ClassificationLabel2.IsValueWithinLimits())
                {
                    RaisePropertyChangedEvent("ClassificationLabelChanged");
                }
            }
        }

        private void _HandleEnabledStateChanged(object sender, ValuePropertyChangedEventArgs e)
        {
            // Copies the step's flag rather than using the event arguments, so the stored value
            // always equals the step's current state.
            _isClassificationEnabled.SetValue(_classificationStep.IsEnabled.GetValue());
        }

        protected override string SummaryMeasurementPrefix => "Object";

        public override bool IsClassificationEnabled => _isClassificationEnabled.GetValue();

        public override string GetConfigurationString()
        {
            return GetConfigurationString("MachineLearning.TLCountCells");
        }

        public override void LoadConfiguration(XElement xmlElement)
        {
            LoadConfiguration("MachineLearning.TLCountCells", xmlElement);
        }



        /// <summary>
        /// Adds "Area [um2]" only for channels other than the segmentation channel, under the given
        /// classification name.
        /// </summary>
        protected override void AddAdditionalSummaryMeasurementInfoForFL(double wavelength, bool isSegmentationChannel, string classificationName)
        {
            if (!isSegmentationChannel)
            {
                AddSummaryMeasurementInfo("Area [um2]", wavelength, classificationName);
            }
        }
    }
}
