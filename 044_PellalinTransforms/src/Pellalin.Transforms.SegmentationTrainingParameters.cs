/*
 * Segmentation configuration for the machine learning method that carries a model string, a
 * wavelength and a grow distance. Validity depends only on the model being non-blank. The model
 * can be set only through the three-argument constructor, so a parameterless instance stays
 * invalid.
 */
using System;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;

namespace Pellalin.Transforms
{
    public class SegmentationTrainingParameters : SegmentationConfigurationBase
    {
        public string SegmentationModel { get; private set; }
        public double SegmentationWavelength { get; private set; }

        public SegmentationTrainingParameters()
        {
            this.SegmentationMethod = MiniMaxSegmentationMethod.MachineLearning;
            this.SegmentationModel = string.Empty;
            this.SegmentationWavelength = 0.0;
            this.ObjectGrowDistance = 0;
        }

        public void SetGrowDistance(int growDistance)
        {
            this.ObjectGrowDistance = growDistance;
        }

        public override bool IsConfigurationValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.SegmentationModel) ? true : false;
            }
        }

        /// <summary>
        /// A null model is rejected, but an empty or whitespace model is accepted and leaves
        /// IsConfigurationValid false; for example, "  " is invalid.
        /// </summary>
        public SegmentationTrainingParameters(string segmentationModel, int objectGrowDistance, double wavelength)
        {
            if (segmentationModel == null)
            {
                throw new ArgumentNullException("segmentationModel");
            }

            this.SegmentationModel = segmentationModel;
            this.ObjectGrowDistance = objectGrowDistance;
            this.SegmentationWavelength = wavelength;
        }
    }
}
