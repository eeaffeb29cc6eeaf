/*
 * Presents a positive and a negative well image as one view model, fanning most commands out to
 * both WellImageDisplayViewModel instances so they stay in step. The two displays share one
 * ImageDisplayLayersViewModel built from an object overlay layer and a region drawing layer, whose
 * visibility parameters are pushed to both grid controllers when changed. SetWells loads the
 * datasets and subscribes to PlaneLoaded; each usable plane load then rescales channels from the
 * positive image's pixel ranges, sets up the layers the first time, and saves render settings plus
 * each display's zoom and centre to shared storage, which ReadDataFromSharedStorage restores.
 * Undo, redo and start-over go through an aggregate history that exists only once both wells are
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using BelleRo.Controls;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Core.DisplayOperations;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Getters that must return one value, such as RegionPenSize, RegionIsInContinuousCreation and
    /// IsClickNotifyingWithoutSelection, read the positive display only, while their setters write
    /// both displays, so the two agree while these values are changed through this class.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ImagePairDisplayViewModel : UIViewController, IImageDataDisplay, IScaleController
    {
        #region Constants

        /// <summary>
        /// Ids handed to ValueParameter.Create in the constructor.
        /// </summary>
        private const string _ShowRegionsId = "ShowRegionsId";
        private const string _ShowObjectOverlayId = "ShowObjectOverlayId";
        private const string _PositiveImageTextId = "PositiveImageTextId";
        private const string _NegativeImageTextId = "NegativeImageTextId";

        #endregion

        #region Fields

        /// <summary>
        /// Set by the first usable plane load, which runs ImageDisplayLayers.Setup, and cleared by
        /// OnClose, so setup happens once per open lifetime.
        /// </summary>
        internal bool HaveImageDisplayLayerBeenUpdated { get; private set; }
        /// <summary>
        /// Kept so the first layer setup in _HandlePlaneLoaded can apply a wavelength chosen before
        /// any plane had loaded.
        /// </summary>
        private double _selectedWavelengthForSegmentation = 0.0d;

        #endregion

        #region Properties

        public ImageDisplayLayersViewModel ImageDisplayLayers { get; private set; }

        public IEnumerable<BelleRo.Utilities.IDataset> Datasets
        {
            get
            {
                // A new two-element array on each get, positive at index 0 and negative at index
                // 1.
                return new IDataset[]
                  {
                      PositiveImageDisplay.GridDisplayController.Dataset,
                      NegativeImageDisplay.GridDisplayController.Dataset
                  };
            }
        }

        public ValueParameter<bool> ShowRegions { get; private set; }

        public ValueParameter<bool> ShowObjectOverlay { get; private set; }

        public WellImageDisplayViewModel PositiveImageDisplay { get; private set; }

        public ValueParameter<String> PositiveImageText { get; private set; }

        public WellImageDisplayViewModel NegativeImageDisplay { get; private set; }

        public ValueParameter<String> NegativeImageText { get; private set; }

        public OverlayDisplayLayer ObjectOverlay { get; private set; }

        public OverlayDisplayLayer RegionDrawing { get; private set; }

        internal AggregateUndoAndRedoItemHistory AggregateUndoAndRedoItemHistory { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creation order matters: the two flags exist before the overlay layers that wrap them,
        /// and those layers before the shared layers object that both displays receive.
        /// </summary>
        internal ImagePairDisplayViewModel(String id, string title, String description, Boolean usePixelDrawing, String showRegionsName, String showRegionsDescription, String showObjectOverlayName, String showObjectOverlayDescription) : base(id, title, description)
        {
            IntensityScaleBar = new IntensityScaleController(this);

            // The final argument is the callback that pushes a changed flag to both displays.
            ShowRegions = ValueParameter<bool>.Create(this, _ShowRegionsId, showRegionsName, showRegionsDescription, Facets.All, true, null, _OnShowRegionsChanged);
            ShowObjectOverlay = ValueParameter<bool>.Create(this, _ShowObjectOverlayId, showObjectOverlayName, showObjectOverlayDescription, Facets.All, true, null, _OnShowObjectOverlayChanged);

            ObjectOverlay = new OverlayDisplayLayer(ShowObjectOverlay);
            RegionDrawing = new OverlayDisplayLayer(ShowRegions);
            ImageDisplayLayers = new ImageDisplayLayersViewModel(ObjectOverlay, RegionDrawing, this);
            PositiveImageDisplay = new WellImageDisplayViewModel(new MeasurementQueryData(), this, null, ImageDisplayLayers, true,
                                                                 usePixelDrawing, true);
            NegativeImageDisplay = new WellImageDisplayViewModel(new MeasurementQueryData(), this, null, ImageDisplayLayers, true,
                                                                 usePixelDrawing, true);
            MaximumScalingValueList = new List<int>();
            MinimumScalingValueList = new List<int>();
            // Goes through the property setter, which writes to both grid controllers, so it has
            // to follow creation of the displays.
            RegionsUpdatedCallback = null;
            PositiveImageText = ValueParameter<String>.Create(this, _PositiveImageTextId, String.Empty, String.Empty, String.Empty);
            NegativeImageText = ValueParameter<String>.Create(this, _NegativeImageTextId, String.Empty, String.Empty, String.Empty);
            // Starts with both labels hidden and empty.
            ResetImageText();

            // Pushes the initial ShowRegions value to both displays explicitly; the overlay flag
            // gets no such call here.
            _OnShowRegionsChanged(ShowRegions);
        }

        #endregion

        #region Methods

        public void StartCreateAutoRegion()
        {
            PositiveImageDisplay.GridDisplayController.StartCreateAutoRegion();
            NegativeImageDisplay.GridDisplayController.StartCreateAutoRegion();
        }

        public void EndCreateAutoRegion()
        {
            PositiveImageDisplay.GridDisplayController.EndCreateAutoRegion();
            NegativeImageDisplay.GridDisplayController.EndCreateAutoRegion();
        }

        #region Region 'Display' methods

        protected override void OnClose()
        {
            // The IsClosed guard stops a second close from closing the displays again, while
            // base.OnClose runs on every call.
            if (!IsClosed)
            {
                // Goes through the property, so null is written to both grid controllers before
                // they close.
                RegionsUpdatedCallback = null;
                PositiveImageDisplay.Close();
                NegativeImageDisplay.Close();

                ImageDisplayLayers.Close();

                HaveImageDisplayLayerBeenUpdated = false;
            }
            base.OnClose();
        }

        private void _DoActionRegionsChanged(INotifyPropertyChanged imageDisplayViewModel, Boolean newValue)
        {
            Action<WellImageDisplayViewModel, bool> toInvoke =
                (i, b) =>
                {
                    // These checks run when the queued action executes, not when it is queued, so
                    // a display or controller missing at that moment is skipped.
                    if (i != null && i.GridDisplayController != null)
                    {
                        i.GridDisplayController.ShowRegions.SetValue(b);
                    }
                };
            AppContext.BeginInvoke(toInvoke, imageDisplayViewModel, newValue);
        }

        private void _OnShowRegionsChanged(ValueParameter<Boolean> showRegions)
        {
            // Read once so both displays receive the same value.
            var newValue = showRegions.GetValue();
            _DoActionRegionsChanged(PositiveImageDisplay, newValue);
            _DoActionRegionsChanged(NegativeImageDisplay, newValue);
        }


        private void _DoActionObjectOverlayChanged(INotifyPropertyChanged imageDisplayViewModel, Boolean newValue)
        {
            Action<WellImageDisplayViewModel, Boolean> toInvoke =
                (i, b) =>
                {
                    if (i != null && i.GridDisplayController != null)
                    {
                        // Same queued and checked pattern as the regions flag, applied to the
                        // overlay flag.
                        i.GridDisplayController.ShowObjectOverlay.SetValue(b);
                    }
                };
            AppContext.BeginInvoke(toInvoke, imageDisplayViewModel, newValue);
        }

        private void _OnShowObjectOverlayChanged(ValueParameter<Boolean> showObjectOverlay)
        {
            var newValue = showObjectOverlay.GetValue();
            _DoActionObjectOverlayChanged(PositiveImageDisplay, newValue);
            _DoActionObjectOverlayChanged(NegativeImageDisplay, newValue);
        }
        #endregion
        #region Region 'Analysis Setup' methods

        public void SetSegmentationWavelength(double selectedWavelengthForSegmentation)
        {
            // Stored first so a first-time layer setup in _HandlePlaneLoaded can reapply it; the
            // layers and both grids are also updated right away.
            _selectedWavelengthForSegmentation = selectedWavelengthForSegmentation;

            ImageDisplayLayers.UpdateSelectedWavelength(selectedWavelengthForSegmentation);
            PositiveImageDisplay.GridDisplayController.SetSegmentationWavelength(selectedWavelengthForSegmentation);
            NegativeImageDisplay.GridDisplayController.SetSegmentationWavelength(selectedWavelengthForSegmentation);
        }

        /// <summary>
        /// The wells are set individually for positive and negative. The aggregate 
        /// undo and redo item history is created only when both wells are given.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        internal void SetWells(IDataset positiveDataset, IDataset negativeDataset)
        {
            // A null dataset leaves that side untouched, so the two wells can arrive in separate
            // calls; each side given is loaded and subscribed to PlaneLoaded.
            if (positiveDataset != null)
            {
                PositiveImageDisplay.SetWell(positiveDataset, UserStrings.AnalysisSetup_PositiveWellName, true);
                PositiveImageDisplay.PlaneLoaded += _HandlePlaneLoaded;
            }

            if (negativeDataset != null)
            {
                NegativeImageDisplay.SetWell(negativeDataset, UserStrings.AnalysisSetup_NegativeWellName, true);
                NegativeImageDisplay.PlaneLoaded += _HandlePlaneLoaded;
            }

            if (positiveDataset != null && negativeDataset != null)
            {
                // A new history replaces any earlier one each time both datasets are passed
                // together.
                AggregateUndoAndRedoItemHistory = new AggregateUndoAndRedoItemHistory(this);
            }

            // Labels are hidden and emptied after every well change; ShowImageText and
            // SetImageText bring them back.
            ResetImageText();
        }

        private void _InitializeScaling()
        {
            // Scaling runs only when the positive display has one minimum and one maximum per
            // render setting; with 3 render settings but 2 minimums, the method returns and the
            // existing scaling lists are kept.
            int length = PositiveImageDisplay.GridDisplayController.GridSettings.RenderSettings.Count;
            if (PositiveImageDisplay.MinimumPixelValueList.Count != length || PositiveImageDisplay.MaximumPixelValueList.Count != length)
            {
                return;
            }

            // Cleared only after the check, so an early return leaves the previous values; after
            // the loop, index i in both lists matches render setting i.
            MinimumScalingValueList.Clear();
            MaximumScalingValueList.Clear();
            for (int i = 0; i < length; i++)
            {
                int min = PositiveImageDisplay.MinimumPixelValueList[i];
                int max = PositiveImageDisplay.MaximumPixelValueList[i];

                // Each channel i is scaled from its own range alone before auto-scale adjustment.
                ScaleRange adjustedValues = WellImageDisplayViewModel.CalculateAutoScaleAdjustment(min, max);
                MinimumScalingValueList.Add(adjustedValues.Min);
                MaximumScalingValueList.Add(adjustedValues.Max);

                // Only the positive display's scaling is set here.
                PositiveImageDisplay.SetScaling(adjustedValues.Min, adjustedValues.Max, i);
            }
        }

        private void _HandlePlaneLoaded(object sender, EventArgs e)
        {
            // Ignores loads after close and loads while either display has no render settings, so
            // scaling and layer setup wait until both sides have channels.
            if (IsClosed || PositiveImageDisplay.GridDisplayController.GridSettings.RenderSettings.Count <= 0
                || NegativeImageDisplay.GridDisplayController.GridSettings.RenderSettings.Count <= 0)
            {
                return;
            }

            _InitializeScaling();
            // Layer setup and the stored wavelength are applied only on the first qualifying load
            // since construction or the last close.
            if (HaveImageDisplayLayerBeenUpdated == false)
            {
                ImageDisplayLayers.Setup();
                ImageDisplayLayers.UpdateSelectedWavelength(_selectedWavelengthForSegmentation);
                HaveImageDisplayLayerBeenUpdated = true;
            }

            // Every qualifying load saves render settings and both view positions, then refreshes
            // the layer UI.
            WriteDataToSharedStorage();
            ImageDisplayLayers.UpdateUiSettings();
        }

        public void ClearAllRegions()
        {
            Action toInvoke =
                () =>
                {
                    // Checked when the queued action runs, so a side without a display, controller
                    // or region manager is skipped.
                    if (PositiveImageDisplay != null && PositiveImageDisplay.GridDisplayController != null &&
                        PositiveImageDisplay.GridDisplayController.RegionManager != null)
                    {
                        PositiveImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
                    }
                    if (NegativeImageDisplay != null && NegativeImageDisplay.GridDisplayController != null &&
                        NegativeImageDisplay.GridDisplayController.RegionManager != null)
                    {
                        NegativeImageDisplay.GridDisplayController.RegionManager.ClearAllRegions();
                    }
                };
            AppContext.BeginInvoke(toInvoke);
        }

        public void UpdateSegmentation(int measurementSetId, bool objectsAreSelectable)
        {
            // Both displays get the same measurement set id and selectability.
            PositiveImageDisplay.GridDisplayController.UpdateSegmentation(measurementSetId, objectsAreSelectable);
            NegativeImageDisplay.GridDisplayController.UpdateSegmentation(measurementSetId, objectsAreSelectable);
        }
        #endregion
        #region Image Text Methods
        internal void ShowImageText()
        {
            PositiveImageText.SetIsVisible(true);
            NegativeImageText.SetIsVisible(true);
        }

        internal void ResetImageText()
        {
            PositiveImageText.SetIsVisible(false);
            NegativeImageText.SetIsVisible(false);
            // Visibility and text are reset separately; SetImageText changes text only.
            SetImageText(String.Empty, String.Empty);
        }

        internal void SetImageText(string positiveText, string negativeText)
        {
            PositiveImageText.SetValue(positiveText);
            NegativeImageText.SetValue(negativeText);
        }
        #endregion
        #region Automated Scaling Methods
        public IntensityScaleController IntensityScaleBar
        {
            get;
            private set;
        }

        /// <summary>
        /// Auto-scaled minimum per render channel of the positive display, rebuilt by
        /// _InitializeScaling; its maximum counterpart follows.
        /// </summary>
        public IList<int> MinimumScalingValueList
        {
            get;
            private set;
        }
        public IList<int> MaximumScalingValueList
        {
            get;
            private set;
        }
        #endregion

        // This is convenienc method to avoid the IDataVisualizationController casting in calling code that would
        // require a reference to BelleRo.NXDataVisulaziton.
        public void StartRegionAction(RegionAction regionType)
        {
            // Queued with the action type as argument; both region managers start the same action
            // when the queued call runs.
            Action<RegionAction> toInvoke =
                p =>
                {
                    PositiveImageDisplay.GridDisplayController.RegionManager.StartRegionAction(p);
                    NegativeImageDisplay.GridDisplayController.RegionManager.StartRegionAction(p);
                };
            AppContext.BeginInvoke(toInvoke, regionType);
        }

        public PenSize RegionPenSize
        {
            get
            {
                // Reads the positive display only; the setter keeps both sides equal.
                return PositiveImageDisplay.GridDisplayController.RegionManager.PenSize;
            }

            set
            {
                PositiveImageDisplay.GridDisplayController.RegionManager.PenSize = value;
                NegativeImageDisplay.GridDisplayController.RegionManager.PenSize = value;
            }
        }

        public bool RegionIsInContinuousCreation
        {
            get
            {
                return PositiveImageDisplay.GridDisplayController.RegionIsInContinuousCreation;
            }

            set
            {
                PositiveImageDisplay.GridDisplayController.RegionIsInContinuousCreation = value;
                NegativeImageDisplay.GridDisplayController.RegionIsInContinuousCreation = value;
            }
        }
        public bool DoesMeasurementSetExist(int measurementSetId)
        {
            // True only when both displays have the set; && skips the negative check once the
            // positive one lacks it.
            return PositiveImageDisplay.GridDisplayController.DoesMeasurementSetExist(measurementSetId) &&
                   NegativeImageDisplay.GridDisplayController.DoesMeasurementSetExist(measurementSetId);
        }
        public void DeleteMeasurementSet(int measurementSetId)
        {
            PositiveImageDisplay.GridDisplayController.DeleteMeasurementSet(measurementSetId);
            NegativeImageDisplay.GridDisplayController.DeleteMeasurementSet(measurementSetId);
        }

        public IEnumerable<ISingleWellDisplay> GetImageDisplayData()
        {
            var positiveDisplayData = PositiveImageDisplay.GridDisplayController.GetImageDisplayData();
            var negativeDisplayData = NegativeImageDisplay.GridDisplayController.GetImageDisplayData();

            // Throws instead of returning one side's data alone.
            if (positiveDisplayData == null || negativeDisplayData == null)
            {
                throw new PellalinNXViewModelsFailureException(
                    "Image display data should not be null for the either positive and negative image display");
            }

            // Positive entries come before negative ones; Concat is lazy, so the two sequences are
            // walked only when the caller iterates.
            return positiveDisplayData.Concat(negativeDisplayData);
        }

        public Action<RegionsUpdatedEventArgs> RegionsUpdatedCallback
        {
            get
            {
                // Returns null when the positive display or its controller is missing, reading
                // that side only.
                if (PositiveImageDisplay != null && PositiveImageDisplay.GridDisplayController != null)
                {
                    return PositiveImageDisplay.GridDisplayController.RegionsUpdatedCallback;
                }
                return null;
            }
            set
            {
                PositiveImageDisplay.GridDisplayController.RegionsUpdatedCallback = value;
                NegativeImageDisplay.GridDisplayController.RegionsUpdatedCallback = value;
            }
        }

        internal bool HasRegions
        {
            get
            {
                // True when either side has at least one region.
                return PositiveImageDisplay.GridDisplayController.RegionManager.RegionList.Any() || 
                       NegativeImageDisplay.GridDisplayController.RegionManager.RegionList.Any();
            }
        }

        public void SetAutoFindRegionMeasurementUpdateAction(UpdateAutoRegionMeasurements autoRegionMeasurementUpdateAction)
        {
            PositiveImageDisplay.GridDisplayController.SetAutoFindRegionMeasurementUpdateAction(autoRegionMeasurementUpdateAction);
            NegativeImageDisplay.GridDisplayController.SetAutoFindRegionMeasurementUpdateAction(autoRegionMeasurementUpdateAction);
        }

        public bool IsClickNotifyingWithoutSelection
        {
            get
            {
                return PositiveImageDisplay.GridDisplayController.IsClickNotifyingWithoutSelection;
            }
            set
            {
                // Negative is set before positive; the getter reads the positive side.
                NegativeImageDisplay.GridDisplayController.IsClickNotifyingWithoutSelection = value;
                PositiveImageDisplay.GridDisplayController.IsClickNotifyingWithoutSelection = value;
            }
        }

        #region IUndoAndRedoItemHistory Methods

        internal void Undo()
        {
            // AggregateUndoAndRedoItemHistory stays null until SetWells has received both datasets
            // in one call, so Undo, Redo and StartOver throw NullReferenceException before then.
            AggregateUndoAndRedoItemHistory.Undo();
        }

        internal void Redo()
        {
            AggregateUndoAndRedoItemHistory.Redo();
        }

        internal void StartOver()
        {
            AggregateUndoAndRedoItemHistory.StartOver();
        }
        #endregion
        #region Shared Storage Methods

        internal void WriteDataToSharedStorage()
        {
            // Render settings go first, then a fresh pair of zoom and centre records filled from
            // the positive display (index 0) and the negative display (index 1) before they are
            // written.
            SharedDisplaySettings.WriteValuesToSharedStorage(ImageDisplayLayers.RenderSettings);
            var zoomPanScrollData = _CreateZoomPanScrollData();
            _CopyZoomPanScrollFrom(PositiveImageDisplay, zoomPanScrollData[0]);
            _CopyZoomPanScrollFrom(NegativeImageDisplay, zoomPanScrollData[1]);
            SharedDisplaySettings.WriteValuesToSharedStorage(zoomPanScrollData);
        }

        internal void ReadDataFromSharedStorage()
        {
            // Mirrors the write path with the same index pairing; the records are filled from
            // storage before being copied into the displays.
            SharedDisplaySettings.ReadValuesFromSharedStorage(ImageDisplayLayers.RenderSettings);
            var zoomPanScrollData = _CreateZoomPanScrollData();
            SharedDisplaySettings.ReadValuesFromSharedStorage(zoomPanScrollData);
            _CopyZoomPanScrollTo(PositiveImageDisplay, zoomPanScrollData[0]);
            _CopyZoomPanScrollTo(NegativeImageDisplay, zoomPanScrollData[1]);
        }

        private IList<ZoomPanScrollData> _CreateZoomPanScrollData()
        {
            // Exactly two fresh records, matching the positive and negative indices used by the
            // read and write paths.
            var data = new [] { new ZoomPanScrollData(), new ZoomPanScrollData() };
            return data;
        }

        private void _CopyZoomPanScrollFrom(WellImageDisplayViewModel imageDisplayViewModel, ZoomPanScrollData data)
        {
            var wellGridDisplayViewModel = imageDisplayViewModel.GridDisplayController;
            data.Zoom.SetValue(wellGridDisplayViewModel.Zoom);
            // The centre is saved together with the zoom so a later read can restore the same
            // view.
            wellGridDisplayViewModel.GetCenter(out double centerX, out double centerY);
            data.CenterX.SetValue(centerX);
            data.CenterY.SetValue(centerY);
        }

        private void _CopyZoomPanScrollTo(WellImageDisplayViewModel imageDisplayViewModel, ZoomPanScrollData data)
        {
            var wellGridDisplayViewModel = imageDisplayViewModel.GridDisplayController;
            // Zoom is set directly, but SetCenter is queued through BeginInvoke with centre values
            // read now, so the centre is applied after the zoom.
            wellGridDisplayViewModel.Zoom = data.Zoom.GetValue();
            Action<WellGridDisplayViewModel, double, double> toCall =
                (m, x, y) => { m.SetCenter(x, y); };
            AppContext.BeginInvoke(toCall, 
                                   wellGridDisplayViewModel,  
                                   data.CenterX.GetValue(), 
                                   data.CenterY.GetValue());
        }
        #endregion

        #endregion
    }
}
