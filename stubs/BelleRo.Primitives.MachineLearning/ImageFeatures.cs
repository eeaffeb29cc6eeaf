// Stands in for the machine-learning library's image-feature types (the kinds of per-pixel
// feature it computes and the handle to a computed feature set). The library is not here; see
// MachineLearningOperations.
using System;

namespace BelleRo.Primitives.MachineLearning
{
    /// <summary>
    /// The kinds of per-pixel feature the library computes from an image.
    /// </summary>
    public enum ImageFeatureType
    {
        Intensity,
        Gradient,
        Hessian,
        ShapeIndex,
        CurvaturePrincipalCurvature,
        Hist,
        LBP,
        GLCM
    }

    /// <summary>
    /// A feature set computed by the library for one image; disposing it frees the set.
    /// </summary>
    public class ImageFeaturesHandle : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
