/*
 * Describes one well's display: its drawing mask, its dataset and its region manager, plus a way
 * to register the method to call when an object is clicked.
 */
using System.Diagnostics.CodeAnalysis;
using Pellalin.Analysis.Logic;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace Pellalin.NX.ViewModels
{
    public interface ISingleWellDisplay
    {
        Pixels DrawingMask { get; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        WellDataset Dataset { get; }

        void SetObjectClickCallback(ObjectClickCallbackMethod objectClickCallbackMethod);
        RegionManager RegionManager { get; }
    }

    /// <summary>
    /// Receives the region manager, the click position, the clicked object's id and that object's
    /// segmentation.
    /// </summary>
    public delegate void ObjectClickCallbackMethod(IRegionManager regionManager, System.Windows.Point position, int objectId, ObjectSegmentation objectSegmentation);
}
