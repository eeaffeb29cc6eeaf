using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.BaseTypes;
using System.Collections.Generic;
using BelleRo.Utilities.Image;

namespace Pellalin.Transforms
{
    public interface ISegmentationTrainingInputs
    {
        /// <summary>
        /// Images, Masks and ImageFeatures are separate sequences; nothing here ties their lengths
        /// or order together.
        /// </summary>
        IEnumerable<Pixels16> Images { get; }
        IEnumerable<Pixels16> Masks { get; }
        IEnumerable<ImageFeaturesHandle> ImageFeatures { get; }
        double SegmentationWavelength { get; }
        /// <summary>
        /// Number of pixels to grow the manual object annotations by to 
        /// account for inaccuracies
        /// </summary>
        int ObjectGrowDistance { get; }

        /// <summary>
        /// Validity rules are left to the implementation.
        /// </summary>
        bool IsValid();
    }
}
