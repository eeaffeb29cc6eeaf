/*
 * Holds three extra integer cell-propagation settings on top of the inherited machine-learning
 * transform parameters and copies them to and from segmentation configuration objects.
 * SetSegmentationParameters fills the settings from either training parameters, which also pass
 * through the base class, or a local-threshold configuration, which sets only inherited
 * local-threshold fields. CreateSegmentationTrainingParameters works the other way, bundling the
 * stored values with a caller-given wavelength into a new training-parameters object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
	/// <summary>
	/// <see cref="MachineLearningTransformInputParameters"/> for transmitted-light cell counting,
	/// adding cell propagation settings.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	internal class TLCountCellsTransformInputParameters: MachineLearningTransformInputParameters
    {
       /// <summary>
       /// Each id is passed to NoUiValueParameter.Create in the constructor to name one of the
       /// three settings.
       /// </summary>
       private const string _CellPropagationThresholdId = "CellPropagationThresholdId";
		private const string _CellSeedAreaInPixelsId = "CellSeedAreaInPixelsId";
		private const string _CellPropagationRegulationFactorId = "CellPropagationRegulationFactorId";

        /// <summary>
        /// See <see cref="TLCountCellsSegmentationTrainingParameters.CellPropagationRegulationFactor"/>.
        /// </summary>
        internal NoUiValueParameter<int> CellPropagationRegulationFactor { get; private set; }

        /// <summary>
        /// See <see cref="TLCountCellsSegmentationTrainingParameters.CellPropagationThreshold"/>.
        /// </summary>
        internal NoUiValueParameter<int> CellPropagationThreshold { get; private set; }

        /// <summary>
        /// See <see cref="TLCountCellsSegmentationTrainingParameters.CellSeedAreaInPixels"/>.
        /// </summary>
        internal NoUiValueParameter<int> CellSeedAreaInPixels { get; private set; }

        internal TLCountCellsTransformInputParameters()
        {
            // Each setting starts at -1 and keeps that value until SetSegmentationParameters is
            // given training parameters.
            this.CellPropagationRegulationFactor = NoUiValueParameter<int>.Create(this, _CellPropagationRegulationFactorId, -1);
            this.CellPropagationRegulationFactor.SetIsPersistent(true);

			this.CellPropagationThreshold = NoUiValueParameter<int>.Create(this, _CellPropagationThresholdId, -1);
			this.CellPropagationThreshold.SetIsPersistent(true);

			this.CellSeedAreaInPixels = NoUiValueParameter<int>.Create(this, _CellSeedAreaInPixelsId, -1);
			this.CellSeedAreaInPixels.SetIsPersistent(true);
        }

        #region MachineTrainingBasedInputParameters Members

        public override void SetSegmentationParameters(SegmentationConfigurationBase configuration)
        {
            // The training-parameters type is tried first, so an object that matches it is never
            // handled as a local-threshold configuration.
            var trainingParameters = configuration as TLCountCellsSegmentationTrainingParameters;

            if (trainingParameters == null)
			{
				var localThresholdConfiguration = configuration as LocalThresholdSegmentationConfiguration;

            	// A null configuration fails both casts and also ends here with an
            	// ArgumentException.
            	if (localThresholdConfiguration == null)
					throw new ArgumentException("configuration must be LocalThresholdSegmentationConfiguration or TLCountCellsSegmentationTrainingParameters", "configuration");

				// If an appropriate local-threshold configuration was provided, extract default local-threshold settings from it.
				this.SegmentationMethod.EnumValue = MiniMaxSegmentationMethod.LocalThreshold;
            	// This branch returns early without calling the base method, so the three
            	// cell-propagation settings keep their earlier values, which are -1 on a fresh
            	// instance.
            	this.ObjectGrowDistance.SetValue(localThresholdConfiguration.ObjectGrowDistance);
				this.LocalThresholdParameters.ApproximateMinimumWidth.SetValue(localThresholdConfiguration.MinWidth);
				this.LocalThresholdParameters.ApproximateMaximumWidth.SetValue(localThresholdConfiguration.MaxWidth);
				this.LocalThresholdParameters.Intensity.SetValue(localThresholdConfiguration.Intensity);

            	return;
			}

            // The base call runs before the three cell-specific values are copied in.
            base.SetSegmentationParameters(trainingParameters);
            this.CellPropagationRegulationFactor.SetValue(trainingParameters.CellPropagationRegulationFactor);
            this.CellPropagationThreshold.SetValue(trainingParameters.CellPropagationThreshold);
            this.CellSeedAreaInPixels.SetValue(trainingParameters.CellSeedAreaInPixels);
        }

        /// <summary>
        /// Creates a <see cref="TLCountCellsSegmentationTrainingParameters"/> object corresponding
        /// to this one, minus the local threshold parameters.
        /// </summary>
        /// <param name="segmentationWavelength">
        /// Wavelength of light corresponding to the segmentation files being used for segmentation training.
        /// </param>
        public override SegmentationTrainingParameters CreateSegmentationTrainingParameters(double segmentationWavelength)
        {
            // Arguments must follow the constructor's order: model, regulation factor, threshold,
            // seed area, grow distance, wavelength. The local-threshold parameters and
            // SegmentationMethod are not passed, so only values that arrived through training
            // parameters are carried into the result.
            return new TLCountCellsSegmentationTrainingParameters(this.CompressedSegmentationModel.GetValue(),
																 this.CellPropagationRegulationFactor.GetValue(),
																 this.CellPropagationThreshold.GetValue(),
			                                                     this.CellSeedAreaInPixels.GetValue(),
																 this.ObjectGrowDistance.GetValue(),
                                                                 segmentationWavelength);
        }

        #endregion MachineTrainingBasedInputParameters Members
    }
}
