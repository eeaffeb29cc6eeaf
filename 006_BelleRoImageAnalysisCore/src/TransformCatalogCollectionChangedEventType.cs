/*
 * Names three kinds of catalog collection change: reset, add, remove.
 */
namespace BelleRo.ImageAnalysis.Core
{
    public enum TransformCatalogCollectionChangedEventType
    {
        Reset,
        Add,
        Remove
    }
}
