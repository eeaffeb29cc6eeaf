/*
 * Parameter suite registered as "SegmentationTrainingSettingId" that stores a segmentation model
 * name, a wavelength and an object grow distance as non-UI parameters. SetSegmentationParameters
 * copies them in from a SegmentationTrainingParameters object and GetSegmentationParameters builds
 * a new one from them. Both are virtual so subclasses can add fields while still going through
 * this level. Defaults are an empty model, wavelength 0 and grow distance 0.
 */
namespace Pellalin.Transforms
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Utilities.Parameters;

    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SegmentationTrainingSettingSuite : ParameterSuite
    {
        private const string _SegmentationWavelengthID = "SegmentationWavelengthId";
        private const string _TrainingModelID = "TrainedModelId";
        private const string _GrowDistanceParameterId = "DistanceId";

        internal NoUiValueParameter<double> SegmentationWavelength { get; private set; }

        public NoUiValueParameter<string> SegmentationModel { get; private set; }

        public NoUiValueParameter<int> ObjectGrowDistance { get; private set; }

        internal SegmentationTrainingSettingSuite()
            : base("SegmentationTrainingSettingId")
        {
            this.SuiteMajorVersion = 1;
            this.SegmentationModel = NoUiValueParameter<string>.Create(this, _TrainingModelID, Facets.DefaultFlags, string.Empty);
            this.SegmentationWavelength = NoUiValueParameter<double>.Create(this, _SegmentationWavelengthID, Facets.DefaultFlags, 0);
            // This Create call passes no Facets flags, unlike the two before it.
            this.ObjectGrowDistance = NoUiValueParameter<int>.Create(this, _GrowDistanceParameterId, 0);
        }

        /// <summary>
        /// Stores model, grow distance and wavelength; overriding classes call this before storing
        /// their own values.
        /// </summary>
        internal virtual void SetSegmentationParameters(SegmentationTrainingParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this.SegmentationModel.SetValue(parameters.SegmentationModel);
            this.ObjectGrowDistance.SetValue(parameters.ObjectGrowDistance);
            this.SegmentationWavelength.SetValue(parameters.SegmentationWavelength);
        }
        
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual SegmentationTrainingParameters GetSegmentationParameters()
        {
            // Arguments follow constructor order: model, grow distance, wavelength.
            return new SegmentationTrainingParameters(
                this.SegmentationModel.GetValue(),
                this.ObjectGrowDistance.GetValue(),
                this.SegmentationWavelength.GetValue());
        }
    }
}
