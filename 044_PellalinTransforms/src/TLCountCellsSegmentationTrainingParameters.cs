using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    /// <summary>
    /// Extends the segmentation training parameters class to store additional valus
    /// used by TLCountCells.
    /// </summary>
    public class TLCountCellsSegmentationTrainingParameters : SegmentationTrainingParameters
    {

        /// <summary>
        /// These three values are kept alongside the inherited model, grow distance and wavelength.
        /// </summary>
        public int CellPropagationRegulationFactor { get; private set; }
        public int CellPropagationThreshold { get; private set; }
        public int CellSeedAreaInPixels { get; private set; }

        /// <summary>
        /// This ctors is used when this object is purposely created without values.
        /// It is used in collection.
        /// </summary>
        public TLCountCellsSegmentationTrainingParameters()
        {
            // -1 marks an instance created without values, as opposed to one built from a training
            // result.
            CellPropagationRegulationFactor = -1;
            CellPropagationThreshold = -1;
            CellSeedAreaInPixels = -1;
        }

        internal TLCountCellsSegmentationTrainingParameters(string segmentationModel, int regulationFactor, int threshold,
            int areaInPixels, int objectGrowDistance, double wavelength)
            : base(segmentationModel, objectGrowDistance, wavelength)
        {
            CellPropagationRegulationFactor = regulationFactor;
            CellPropagationThreshold = threshold;
            CellSeedAreaInPixels = areaInPixels;
        }
    }
}
