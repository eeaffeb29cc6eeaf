/*
 * Describes an image display that view models drive. It exposes datasets and two boolean toggles,
 * and it manages regions and segmentation keyed by measurement set id. Region creation is split
 * into a start call and an end call, and pen size and continuous creation are state the caller can
 * set. Region changes are reported back through a settable callback, and automatic region
 * measurements go through a separately registered update action. Per-well display data come from
 * GetImageDisplayData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities.Parameters;

namespace Pellalin.NX.ViewModels
{
    public interface IImageDataDisplay
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        IEnumerable<BelleRo.Utilities.IDataset> Datasets { get; }
        ValueParameter<bool> ShowRegions { get; }
        ValueParameter<bool> ShowObjectOverlay { get; }

        void ClearAllRegions();
        void UpdateSegmentation(int measurementSetId, bool objectsAreSelectable);
        bool DoesMeasurementSetExist(int measurementSetId);
        void DeleteMeasurementSet(int measurementSetId);
        void StartRegionAction(RegionAction regionType);
        void StartCreateAutoRegion();
        void EndCreateAutoRegion();
        void SetSegmentationWavelength(double selectedWavelengthForSegmentation);
        PenSize RegionPenSize { get; set; }
        bool RegionIsInContinuousCreation { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        System.Collections.Generic.IEnumerable<ISingleWellDisplay> GetImageDisplayData(); 
          
        Action<RegionsUpdatedEventArgs> RegionsUpdatedCallback { get; set; }
        void SetAutoFindRegionMeasurementUpdateAction(UpdateAutoRegionMeasurements autoRegionMeasurementUpdateAction);
        Boolean IsClickNotifyingWithoutSelection { get; set; }
    }
}
