using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Provides an interface to work with classification transforms.
  /// </summary>
  public interface IClassificationTrainer
  {
    /// <summary>
    /// Runs classification.
    /// </summary>
    /// <param name="trainingParameters">The classification training paramters to run.</param>
    void RunClassification(ClassificationTrainingParameters trainingParameters);

    /// <summary>
    /// Runs classification.
    /// </summary>
    /// <param name="classificationLabels">The classification labels.</param>
    /// <param name="classificationColors">The classification colors.</param>
    /// <param name="classificationKeys">The classification keys.</param>
    /// <param name="knownObjectClassification">The known object classifications.</param>
    /// <returns>The classification training parameters.</returns>
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    ClassificationTrainingParameters TrainAndRunClassification(IList<string> classificationLabels, IList<Color> classificationColors, IList<int> classificationKeys, IList<ObjectSelectionDictionary> knownObjectClassification);
  }
}
