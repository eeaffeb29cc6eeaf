/*
 * Extends the segmentation training settings with three integer cell settings and converts them to
 * and from TLCountCellsSegmentationTrainingParameters. The three new parameters start at -1 until
 * SetSegmentationParameters fills them. Setting accepts only that subtype, lets the base class
 * store the model, grow distance and wavelength, then stores the cell values. Getting builds a new
 * parameters object from all six stored values.
 */
namespace Pellalin.Transforms
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    
    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal class CellSegmentationTrainingSettingSuite : SegmentationTrainingSettingSuite
    {
        /// <summary>
        /// Identifiers under which the three cell parameters are registered with the suite.
        /// </summary>
        private const string _CellPropagationThresholdId = "CellPropagationThresholdId";
        private const string _CellSeedAreaInPixelsId = "CellSeedAreaInPixelsId";
        private const string _CellPropagationRegulationFactorId = "CellPropagationRegulationFactorId";

        internal NoUiValueParameter<int> CellPropagationRegulationFactor { get; private set; }

        internal NoUiValueParameter<int> CellPropagationThreshold { get; private set; }

        internal NoUiValueParameter<int> CellSeedAreaInPixels { get; private set; }

        public CellSegmentationTrainingSettingSuite()
        {
            // All three start at -1 and keep it until SetSegmentationParameters stores real
            // values.
            this.CellPropagationRegulationFactor = NoUiValueParameter<int>.Create(this, _CellPropagationRegulationFactorId, Facets.DefaultFlags, -1);
            this.CellPropagationThreshold = NoUiValueParameter<int>.Create(this, _CellPropagationThresholdId, Facets.DefaultFlags, -1);
            this.CellSeedAreaInPixels = NoUiValueParameter<int>.Create(this, _CellSeedAreaInPixelsId, Facets.DefaultFlags, -1);
        }

        internal override void SetSegmentationParameters(SegmentationTrainingParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // A plain SegmentationTrainingParameters or any other subtype fails the cast and is
            // rejected with ArgumentException.
            var tlCountCellsParameters = parameters as TLCountCellsSegmentationTrainingParameters;
            if (tlCountCellsParameters == null)
            {
                throw new ArgumentException("Expecting a parameter of type TLCountCellsTrainingParameters.");
            }
            
            // The base call stores model, grow distance and wavelength, so both levels are filled
            // from the same object.
            base.SetSegmentationParameters(tlCountCellsParameters);
            this.CellPropagationRegulationFactor.SetValue(tlCountCellsParameters.CellPropagationRegulationFactor);
            this.CellPropagationThreshold.SetValue(tlCountCellsParameters.CellPropagationThreshold);
            this.CellSeedAreaInPixels.SetValue(tlCountCellsParameters.CellSeedAreaInPixels);    
        }

        public override SegmentationTrainingParameters GetSegmentationParameters()
        {
            // Arguments go in constructor order: model, regulation factor, threshold, seed area,
            // grow distance, wavelength; swapping the integer ones would not fail to compile.
            return new TLCountCellsSegmentationTrainingParameters(
                this.SegmentationModel.GetValue(),
                this.CellPropagationRegulationFactor.GetValue(),
                this.CellPropagationThreshold.GetValue(),
                this.CellSeedAreaInPixels.GetValue(),
                this.ObjectGrowDistance.GetValue(),
                this.SegmentationWavelength.GetValue());
        }
    }
}
