using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Pellalin.Transforms;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Describes the capabilities of an object to run training and analysis on a dataset.
  /// </summary>
  internal interface ISegmentationTrainer
  {
    /// <summary>
    /// Runs segmentation.
    /// </summary>
    /// <param name="datasets">The datasets to train on.</param>
    /// <param name="segmentationWavelength">The wavelength to use for segmentation.</param>
    /// <param name="transformId">The ID of the analysis pipeline to train.</param>
    /// <param name="preExistingSegmentationTrainingParameters">Allow a complete set ofpre-existing segmentation parameters to be used, instead resolving using the regular path</param>
    /// <returns>The training result info.</returns>
    SegmentationTrainingResultInfo RunSegmentation(IEnumerable<IDataset> datasets, double segmentationWavelength, string transformId, SegmentationConfigurationBase preExistingSegmentationTrainingParameters); 
    /// <summary>
    /// Trains the analysis pipeline.
    /// </summary>
    /// <param name="datasets">The datasets to train.</param>
    /// <param name="cellGrowDistance">The final cell grow distance.</param>
    /// <param name="segmentationWavelength">The wavelength to use for segmentation.</param>
    /// <param name="drawingMasks">A collection of 8bpp, non-binary masks.</param>
    /// <param name="transformId">The ID of the analysis pipeline to train.</param>
    /// <returns>The training result info.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWrdsShouldBeCasedCorrectly", MessageId = "dataset")]
    SegmentationTrainingResultInfo Train(IEnumerable<IDataset> datasets, int cellGrowDistance, double segmentationWavelength, IEnumerable<Pixels> drawingMasks, string transformId);
  }
}
