/*
 * Shows the images of one well as a grid of site tiles, or of a single site, and routes mouse
 * input on that grid to a region manager. SetSourceWell or SetSourceSite must be called before
 * anything is drawn. Each call closes the previous render engines, rebuilds the per-channel render
 * settings and creates new plane and segmentation engines. It then disposes the old tiles, builds
 * one DVGridItem per site wired to those engines, and sizes the composite image as tile size times
 * row and column counts. Grid-setting changes are dispatched asynchronously and coalesced so that
 * only the last pending call re-renders the tiles. Clicks on the composite image are mapped to a
 * tile and a tile-local point, and OnClose unhooks the handlers and closes the engines and hints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Pellalin.Analysis.Logic;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.Measurement;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Serves both as the image display and as its own single-well display. Rows and Columns hold
    /// the tile counts, and _gridSettings.DisplayedRows and DisplayedColumns are set to the same
    /// values whenever a source is set.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class WellGridDisplayViewModel : GridDisplayControllerBase, IImageDataDisplay, ISingleWellDisplay
    {
        /// <summary>
        /// Created only when a measurement update action is supplied. While it is null,
        /// StartCreateAutoRegion and EndCreateAutoRegion do nothing.
        /// </summary>
        private AutoFindHelper _autoFindHelper;
        /// <summary>
        /// Called with the measurements of each auto-found region. The undo item it returns travels
        /// with the region drawing to the region manager.
        /// </summary>
        private UpdateAutoRegionMeasurements _autoRegionMeasurementUpdateAction;

        /// <summary>
        /// Its PropertyChanged event drives re-rendering. When a layers view model is given, its
        /// render settings replace these settings' own.
        /// </summary>
        private readonly DVGridSettings _gridSettings;
        /// <summary>
        /// Outer index is the row (Y site), inner index is the column (X site). PixelWasClicked
        /// relies on this order.
        /// </summary>
        private IList<List<DVGridItem>> _gridDataCollection;
        private IMouseRouter _mouseRouter;
        /// <summary>
        /// Its Revision is raised on every coalesced re-render so the tiles treat the pixel request
        /// as new.
        /// </summary>
        private readonly ApplicationHint _pixelRequestHint;
        /// <summary>
        /// Replaced, after closing the previous one, each time a source well or site is set.
        /// </summary>
        private PlaneRenderEngine _renderEngine;
        private SegmentationRenderEngine _segmentationRenderEngine;
        /// <summary>
        /// The same instance is handed to every PlaneRenderEngine built here, so threshold display
        /// state carries over between sources.
        /// </summary>
        private readonly ThresholdDisplayParameters _thresholdDisplayParameters = new ThresholdDisplayParameters("thresh", "thresh");
        /// <summary>
        /// Its Revision is raised by UpdateSegmentation before the tiles refresh their
        /// segmentation.
        /// </summary>
        private readonly ApplicationHint _segmentationHint;
        /// <summary>
        /// Supplies the DataTable that tiles receive through _RequestMeasurement. It is set only
        /// through SetQuery.
        /// </summary>
        private MeasurementQueryData _query;

        /// <summary>
        /// Starts at 1 because GetCenter divides by SourceToScreenPixelRatio times Zoom.
        /// </summary>
        private double _zoom = 1;
        /// <summary>
        /// Holds the site locations as returned by the dataset, in the same row and column layout
        /// as GridDataCollection. The tiles themselves carry display locations with channel -1.
        /// </summary>
        private ReadOnlyCollection<ReadOnlyCollection<PlaneLocation> > _gridPlaneLocations; // set once for each source image
        /// <summary>
        /// Height of the whole composite image: tile height times Rows.
        /// </summary>
        private int _sourcePixelsHeight;
        private int _sourcePixelsWidth;
        /// <summary>
        /// Screen offsets that GetCenter converts back into source pixels.
        /// </summary>
        private double _pan;
        private double _scroll;

        /// <summary>
        /// Tile size used until a visible tile reports its real pixel size.
        /// </summary>
        private readonly int _defaultImageWidth;
        private readonly int _defaultImageHeight;

        /// <summary>
        /// Stays NaN until SetCenter accepts a value.
        /// </summary>
        private double _desiredCenterPixelX = double.NaN;
        private double _desiredCenterPixelY = double.NaN;
        /// <summary>
        /// Picks the channel that auto-find regions are built from. A value matching 0 also
        /// switches on extended border drawing.
        /// </summary>
        private double _segmentationWavelength;

        /// <summary>
        /// Number of tile rows, equal to the Y site count of a well, or 1 for a single site.
        /// </summary>
        public ValueParameter<int> Rows { get; private set; }

        public ValueParameter<int> Columns { get; private set; }

        public ValueParameter<bool> ShowZoomPreview { get; private set; }

        public ValueParameter<bool> ShowObjectOverlay { get; private set; }

        public ValueParameter<bool> ShowThresholdOverlay { get; private set; }

        /// <summary>
        /// A one-element array holding Dataset, which is null before a source is set and after
        /// OnClose.
        /// </summary>
        public IEnumerable<IDataset> Datasets
        {
            get { return new[] { Dataset }; }
        }

        public ValueParameter<bool> ShowRegions { get; private set; }

        /// <summary>
        /// Fixed by the constructor argument and never changed afterwards.
        /// </summary>
        public Visibility ThumbTabToggleVisibility { get; private set; }

        /// <summary>
        /// Combined with Zoom in GetCenter to turn screen offsets into source pixels.
        /// </summary>
        public double SourceToScreenPixelRatio { get; set; }

        /// <summary>
        /// Current zoom value.
        /// Set externally.
        /// </summary>
        public double Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (!_zoom.Equals(value))
                {
                    _zoom = value;
                    RaisePropertyChangedEvent("Zoom");
                }
            }
        }

        /// <summary>
        /// Current pan value.
        /// Set externally.
        /// </summary>
        public double Pan
        {
            get
            {
                return _pan;
            }
            set
            {
                if (!_pan.Equals(value))
                {
                    _pan = value;
                    RaisePropertyChangedEvent("Pan");
                }
            }
        }

        /// <summary>
        /// Current scroll value.
        /// Set externally.
        /// </summary>
        public double Scroll
        {
            get
            {
                return _scroll;
            }
            set
            {
                if (!_scroll.Equals(value))
                {
                    _scroll = value;
                    RaisePropertyChangedEvent("Scroll");
                }
            }
        }

        /// <summary>
        /// The X pixel of the center of the view.
        /// </summary>
        public double DesiredCenterPixelX
        {
            get
            {
                return _desiredCenterPixelX;
            }
            set
            {
                // Uses Equals rather than != because double.Equals treats NaN as equal to NaN.
                // Assigning NaN over the initial NaN therefore raises no event.
                if (!_desiredCenterPixelX.Equals(value))
                {
                    _desiredCenterPixelX = value;
                    RaisePropertyChangedEvent("DesiredCenterPixelX");
                }
            }
        }

        /// <summary>
        /// The Y pixel of the center of the view.
        /// </summary>
        public double DesiredCenterPixelY
        {
            get
            {
                return _desiredCenterPixelY;
            }
            set
            {
                if (!_desiredCenterPixelY.Equals(value))
                {
                    _desiredCenterPixelY = value;
                    RaisePropertyChangedEvent("DesiredCenterPixelY");
                }
            }
        }

        /// <summary>
        /// Built anew from the region manager on each read. It is null once the region manager has
        /// been cleared, as OnClose does.
        /// </summary>
        public Pixels DrawingMask
        {
            get
            {
                if (RegionManager != null)
                {
                    return SegmentationUtilities.GetPixelSetMask(RegionManager);
                }
                return null;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public WellDataset Dataset { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IList<List<DVGridItem>> GridDataCollection
        {
            get
            {
                return _gridDataCollection;
            }
            // Pushes the click-notification flag onto the new tiles before announcing the change,
            // so listeners only ever see configured tiles. Null is accepted and skips the push.
            private set
            {
                _gridDataCollection = value;
                _UpdateIsClickNotifyWithoutSelection();
                RaisePropertyChangedEvent("GridDataCollection");
            }
        }

        /// <summary>
        /// Copies the current flag onto every tile in every row. It does nothing while the grid is
        /// null.
        /// </summary>
        private void _UpdateIsClickNotifyWithoutSelection()
        {
            if (_gridDataCollection != null)
            {
                foreach (DVGridItem gridItem in _gridDataCollection.SelectMany(gridData => gridData))
                {
                    gridItem.IsClickNotifyingWithoutSelection = _isClickNotifyingWithoutSelection;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IMouseRouter MouseRouter
        {
            get
            {
                return _mouseRouter;
            }
            // Raises a change so the view can pick up the new router, or null after close.
            private set
            {
                _mouseRouter = value;
                RaisePropertyChangedEvent("MouseRouter");
            }
        }

        /// <summary>
        /// May be null. In that case no intensity scale bar is set and the grid keeps its own
        /// render settings.
        /// </summary>
        public ImageDisplayLayersViewModel ImageDisplayLayers { get; private set; }

        public IntensityScaleController IntensityScaleBar { get; private set; }


        /// <summary>
        /// Leaves the view at 1×1 with no dataset and no tiles. SetSourceWell or SetSourceWell's
        /// single-site counterpart must follow before anything renders.
        /// </summary>
        public WellGridDisplayViewModel(string id, string title, string description, int defaultImageWidth, int defaultImageHeight, bool showOverlay, bool usePixelDrawing, bool isThumbTabToggleVisible, ImageDisplayLayersViewModel imageDisplayLayers)
            : base(id, title, description)
        {
            _defaultImageWidth = defaultImageWidth;
            _defaultImageHeight = defaultImageHeight;

            // Essentially static settings, not saved in view model snapshot.
            _gridSettings = new DVGridSettings("GridSettings");

            // When given, the grid shares the layers' intensity scale bar and their render
            // settings object.
            ImageDisplayLayers = imageDisplayLayers;
            if (ImageDisplayLayers != null)
            {
                IntensityScaleBar = ImageDisplayLayers.IntensityScaleBar;
                _gridSettings.RenderSettings = ImageDisplayLayers.RenderSettings;
            }

            // Shows a single tile until a source is set.
            _gridSettings.DisplayedRows.SetValue(1);
            _gridSettings.DisplayedColumns.SetValue(1);

            // Unsubscribed in OnClose. Changes made here are ignored until a grid exists, because
            // the handler returns while GridDataCollection is null.
            _gridSettings.PropertyChanged += _HandleGridSettingsChanged;
            _isClickNotifyingWithoutSelection = false;

            ThumbTabToggleVisibility = isThumbTabToggleVisible ? Visibility.Visible : Visibility.Collapsed;

            // Hint for low-resolution pixel requests. It is closed in OnClose.
            _pixelRequestHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.LowRes, true);

            ShowZoomPreview = ValueParameter<bool>.Create(this, "ShowZoomPreview", String.Empty, String.Empty, false);
            ShowObjectOverlay = ValueParameter<bool>.Create(this, "ShowObjectOverlay", String.Empty, String.Empty, showOverlay);
            ShowThresholdOverlay = ValueParameter<bool>.Create(this, "ShowThresholdOverlay", String.Empty, String.Empty, true);
            ShowRegions = ValueParameter<bool>.Create(this, "ShowRegions", String.Empty, String.Empty, true);

            Rows = ValueParameter<int>.Create(this, "Rows", string.Empty, string.Empty, 1);
            Columns = ValueParameter<int>.Create(this, "Columns", string.Empty, string.Empty, 1);

            // The auto-find handler is passed in so that region auto-find clicks come back to this
            // view model. Redraw starts disabled.
            RegionManager = new RegionManager(_AutoFindRegionRequestHandler, usePixelDrawing);
            RegionManager.SetIsRedrawEnabled(false);
            RegionManager.RegionsUpdated += _OnRegionsUpdated;
            // All mouse input on the view goes through this router to the region manager.
            var router = new WellViewMouseRouter();
            router.AddHandler(RegionManager);
            MouseRouter = router;

            GridDataCollection = null;
            _autoFindHelper = null;
            _segmentationWavelength = 0;
            // Separate hint for segmentation border bitmaps. Its revision is advanced
            // independently of the pixel hint.
            _segmentationHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.BorderBitmaps, true);
        }

        /// <summary>
        /// Counts each change and defers the work to the application dispatcher, so a burst of
        /// changes renders once. Without a grid, nothing is counted.
        /// </summary>
        private void _HandleGridSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (GridDataCollection == null)
            {
                return;
            }
            // Example: three quick changes raise the counter to 3. The first two dispatched calls
            // decrement it to 2 and 1 and return after recording their channel. The third reaches
            // 0 and does the rendering.
            ++_displayChangedCallCounter;
            AppContext.BeginInvoke(new Action<PropertyChangedEventArgs>(_UpdateRendering), e);
        }

        private void _UpdateRendering(PropertyChangedEventArgs e)
        {
            // Channel numbers are collected on every call, including the skipped ones, so channels
            // changed earlier in a burst still reach the engine.
            var channelPropertyChangedEventArgs = e as ChannelChangedPropertyChangedEventArgs; 
            if (channelPropertyChangedEventArgs != null && !_channelList.Contains(channelPropertyChangedEventArgs.ChannelNumber))
            {
                _channelList.Add(channelPropertyChangedEventArgs.ChannelNumber);
            }
            // The decrement happens before the engine check, so the counter returns to zero even
            // when no engine exists yet.
            if (--_displayChangedCallCounter != 0 || _renderEngine == null)
            {
                return;
            }

            // Each collected channel is passed the property name of the final event in the burst.
            // When that final event is not a channel change, the collected channels stay in the
            // list until a later channel event.
            if (channelPropertyChangedEventArgs != null)
            {
                foreach (int channel in _channelList)
                {
                    _renderEngine.HandleGridSettingsChanged(GridSettings.RenderSettings[channel], e.PropertyName);
                }
                _channelList.Clear();
            }

            // The grid can be cleared between the dispatch and this call, for example by OnClose.
            if (GridDataCollection == null)
            {
                return;
            }
            // A higher revision marks the pending request as newer than any earlier one.
            _pixelRequestHint.Revision += 1;
            foreach (DVGridItem item in GridDataCollection.SelectMany(i => i))
            {
                item.SetPixelsPendingRefresh(_pixelRequestHint);
                // The empty callback reloads pixels and segmentation without any completion work.
                item.LoadPixelsAndSegmentation(delegate { });
            }
        }

        /// <summary>
        /// Handlers are unhooked first so that no region or settings events run while the engines
        /// and tiles are torn down.
        /// </summary>
        protected override void OnClose()
        {
            RegionManager.RegionsUpdated -= _OnRegionsUpdated;
            _gridSettings.PropertyChanged -= _HandleGridSettingsChanged;
            if (_renderEngine != null)
            {
                _renderEngine.Close();
            }
            if (_segmentationRenderEngine != null)
            {
                _segmentationRenderEngine.Close();
            }
            Dataset = null;
            if (GridDataCollection != null)
            {
                foreach (DVGridItem item in GridDataCollection.SelectMany(i => i))
                {
                    item.Dispose();
                }
                // Assigning null raises the GridDataCollection change, letting the view release
                // the disposed tiles.
                GridDataCollection = null;
            }
            MouseRouter = null;
            RegionManager = null;
            // The hints are closed last, after every tile that used them has been disposed.
            ApplicationLogic.ResponsivenessLogic.CloseHint(_segmentationHint);
            ApplicationLogic.ResponsivenessLogic.CloseHint(_pixelRequestHint);
        }

        /// <summary>
        /// Ignores the click while another region creation is running. It takes the first channel
        /// whose wavelength matches the segmentation wavelength. When none match, FirstOrDefault
        /// yields 0 and channel 0 is used. Every other location index is 0.
        /// </summary>
        private void _AutoFindRegionRequestHandler(Point position, bool findDarkObjects)
        {
            if (ApplicationLogic.RegionCreator.IsRegionCreationWorkRunning)
            {
                return;
            }
            var channels = Dataset.Channels;
            int channelNumber = channels.Where(channel => WavelengthUtilities.DoesWavelengthMatch(channel.Value.Wavelength, _segmentationWavelength)).Select(channel => channel.Key).FirstOrDefault();
            var location = new SinglePlaneLocation(0, 0, channelNumber, 0);
            IPlane plane = Dataset.GetPlaneByLocation(location);
            ApplicationLogic.RegionCreator.AsynchronousCreateAutoFindRegion(new AutoFindRegionArguments(position, plane, findDarkObjects, _HandleCreateAutoFindRegion));
        }

        /// <summary>
        /// Called when auto-find finishes. The measurements are recorded first to obtain the undo
        /// item. The drawing is then queued on the application dispatcher together with that item.
        /// </summary>
        private void _HandleCreateAutoFindRegion(Collection<Point> vertexes, Point clickPoint, RegionMeasurementData measurements)
        {
            IUndoAndRedoItem addMeasurementsAction = _autoRegionMeasurementUpdateAction(measurements);
            Action<Collection<Point>, Point, RegionMeasurementData, IUndoAndRedoItem> createAction = RegionManager.CreateAutoObjectDrawing;
            AppContext.BeginInvoke(createAction, vertexes, clickPoint, measurements, addMeasurementsAction);
        }

        /// <summary>
        /// Returns the result data of whichever query was last passed to SetQuery.
        /// </summary>
        private DataTable _RequestMeasurement()
        {
            return _query.ResultData;
        }

        public void SetQuery(MeasurementQueryData query)
        {
            _query = query;
        }

        public override DVGridSettings GridSettings
        {
            get { return _gridSettings; }
        }

        public override ReadOnlyCollection<ReadOnlyCollection<PlaneLocation> > GridPlaneLocations
        {
            get
            {
                return _gridPlaneLocations;
            }
        }

        /// <summary>
        /// Reports true whatever the loading state of the tiles.
        /// </summary>
        public override bool AreAllVisibleImagesLoaded
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shows one site (x, y) as a 1×1 grid. The direct cast throws InvalidCastException for a
        /// dataset that is not a WellDataset. Render settings must be rebuilt from the channels
        /// before _InitializeAllChannelRenderSettings checks the counts, and before the new engines
        /// read the settings.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void SetSourceSite(IDataset dataset, int x, int y)
        {
            if (_renderEngine != null)
            {
                _renderEngine.Close();
            }
            if (_segmentationRenderEngine != null)
            {
                _segmentationRenderEngine.Close();
            }
            Dataset = (WellDataset)dataset;
            _UpdateRenderSettings();

            // Fixed scaling mode is selected before the channels are configured and before the
            // engine is built.
            _gridSettings.SelectedScalingMode.EnumValue = ScalingMode.Fixed;
            _InitializeAllChannelRenderSettings();
            _renderEngine = new PlaneRenderEngine(Dataset, _gridSettings, _thresholdDisplayParameters);
            _segmentationRenderEngine = new SegmentationRenderEngine(_PlaneSegmentationCallback);

            SinglePlaneLocation siteLocation = Dataset.GetSitePlaneLocation(x, y, 0);

            // unhook and dispose
            if (GridDataCollection != null)
            {
                // Old tiles are unhooked before disposal so that their IsVisible changes no longer
                // reach this view model.
                foreach (DVGridItem item in GridDataCollection.SelectMany(collection => collection))
                {
                    item.PropertyChanged -= _HandleItemPropertyChanged;
                    item.Dispose();
                }
            }

            // Channel -1 in the display location, while the full site location is kept in
            // _gridPlaneLocations.
            var displayLocation = new PlaneLocation(siteLocation.ZStep, siteLocation.TimeStep, -1, siteLocation.StageStep);
            var gridItem = new DVGridItem(
                displayLocation,
                _renderEngine.RequestRenderedPixels,
                _renderEngine.RequestThresholdPixels,
                _segmentationRenderEngine.RequestSegmentation,
                _renderEngine.RequestResultPixels,
                null,
                null,
                _RequestMeasurement);
            gridItem.PropertyChanged += _HandleItemPropertyChanged;

            // Single-cell nested collections keep the same row and column shape as the multi-site
            // grid.
            var gridPlaneLocation = new List<PlaneLocation> { siteLocation }.AsReadOnly();
            _gridPlaneLocations = new List<ReadOnlyCollection<PlaneLocation > > { gridPlaneLocation }.AsReadOnly();
            GridDataCollection = new List<List<DVGridItem>> { new List<DVGridItem> { gridItem } };
            // With one row and one column, _ConfigureSourcePixelsSize makes the composite exactly
            // one default tile.
            Rows.SetValue(1);
            Columns.SetValue(1);
            _gridSettings.DisplayedRows.SetValue(1);
            _gridSettings.DisplayedColumns.SetValue(1);
            RepresentativeItem = gridItem;
            // Uses the default tile size until the tile becomes visible and reports its real pixel
            // size.
            _ConfigureSourcePixelsSize(_defaultImageWidth, _defaultImageHeight);
        }

        /// <summary>
        /// Requires exactly one render setting per channel and throws otherwise. Each channel is
        /// then coloured by its own wavelength and marked as displayed.
        /// </summary>
        private void _InitializeAllChannelRenderSettings()
        {
            if (Dataset.Channels.Count != _gridSettings.RenderSettings.Count)
            {
                throw new Pellalin.NX.Logic.PellalinNXLogicFailureException("channels and render settings counts must match");
            }
            for (int i = 0; i < Dataset.Channels.Count; ++i)
            {
                _gridSettings.RenderSettings[i].ColorFunction.PlaneColorMode.EnumValue = ColorMode.ByWavelength;
                _gridSettings.RenderSettings[i].ColorFunction.Wavelength.SetValue(Dataset.Channels[i].Wavelength);
                _gridSettings.RenderSettings[i].IsDisplayed.SetValue(true);
            }
        }

        /// <summary>
        /// Shows every site of the well as a YSiteCount × XSiteCount grid. With a dataset that is
        /// not a WellDataset, the old engines are already closed and Dataset is null when the
        /// ArgumentException is thrown.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void SetSourceWell(IDataset dataset)
        {
            if (_renderEngine != null)
            {
                _renderEngine.Close();
            }
            if (_segmentationRenderEngine != null)
            {
                _segmentationRenderEngine.Close();
            }
            Dataset = dataset as WellDataset;
            if (Dataset == null)
            {
                throw new ArgumentException("SetSourceWell dataset must be a WellDataset", "dataset");
            }

            _UpdateRenderSettings();

            _gridSettings.SelectedScalingMode.EnumValue = ScalingMode.Fixed;
            _InitializeAllChannelRenderSettings();
            _renderEngine = new PlaneRenderEngine(Dataset, _gridSettings, _thresholdDisplayParameters);
            _segmentationRenderEngine = new SegmentationRenderEngine(_PlaneSegmentationCallback);

            // unhook
            if (GridDataCollection != null)
            {
                foreach (DVGridItem item in GridDataCollection.SelectMany(collection => collection))
                {
                    item.PropertyChanged -= _HandleItemPropertyChanged;
                    item.Dispose();
                }
            }

            // Row index is the Y site and column index is the X site. Example: XSiteCount 3 and
            // YSiteCount 2 produce 2 rows of 3 tiles.
            var dvGrid = new List<List<DVGridItem>>();
            var gridPlaneLocations = new List<ReadOnlyCollection<PlaneLocation> >();
            for (int rowCounter = 0; rowCounter < Dataset.YSiteCount; rowCounter++)
            {
                dvGrid.Add(new List<DVGridItem>());
                var rowLocations = new List<PlaneLocation>();
                // AsReadOnly wraps the list rather than copying it, so the locations added in the
                // inner loop appear in the read-only row.
                gridPlaneLocations.Add(rowLocations.AsReadOnly());
                for (int columnCounter = 0; columnCounter < Dataset.XSiteCount; columnCounter++)
                {
                    SinglePlaneLocation siteLocation = Dataset.GetSitePlaneLocation(columnCounter, rowCounter, 0);
                    rowLocations.Add(siteLocation);
                    var displayLocation = new PlaneLocation(siteLocation.ZStep, siteLocation.TimeStep, -1, siteLocation.StageStep);
                    var gridItem = new DVGridItem(
                        displayLocation,
                        _renderEngine.RequestRenderedPixels,
                        _renderEngine.RequestThresholdPixels,
                        _segmentationRenderEngine.RequestSegmentation,
                        _renderEngine.RequestResultPixels,
                        null,
                        null,
                        _RequestMeasurement);
                    gridItem.PropertyChanged += _HandleItemPropertyChanged;
                    dvGrid[rowCounter].Add(gridItem);
                }
            }
            _gridPlaneLocations = gridPlaneLocations.AsReadOnly();
            // Assigned only after every tile is built and hooked, so the change event sees a
            // complete grid.
            GridDataCollection = dvGrid;
            Rows.SetValue(Dataset.YSiteCount);
            Columns.SetValue(Dataset.XSiteCount);
            _gridSettings.DisplayedRows.SetValue(Dataset.YSiteCount);
            _gridSettings.DisplayedColumns.SetValue(Dataset.XSiteCount);
            // The top-left tile becomes the representative. A well with zero X or Y sites makes
            // this index throw ArgumentOutOfRangeException.
            RepresentativeItem = GridDataCollection[0][0];
            // Example: a default tile of 100×80 in 2 rows and 3 columns gives a composite of
            // 300×160.
            _ConfigureSourcePixelsSize(_defaultImageWidth, _defaultImageHeight);
        }

        /// <summary>
        /// After the settings are rebuilt from the channels, any channel whose wavelength is
        /// exactly 0 is named with the transmitted-light abbreviation. The test is exact equality,
        /// not WavelengthUtilities matching.
        /// </summary>
        private void _UpdateRenderSettings()
        {
            _gridSettings.UpdateRenderSettingsUsingChannels(Dataset.Channels);
            foreach (ChannelRenderSettings renderSetting in _gridSettings.RenderSettings.Where(renderSetting => renderSetting.ColorFunction.Wavelength.GetValue().Equals(0d)))
            {
                renderSetting.ChannelName.SetValue(UserStrings.TransmittedLightAbbreviation);
            }
        }

        /// <summary>
        /// Returns null when there is no dataset or the dataset has no measurement manager.
        /// Otherwise it asks the manager for the plane's segmentation in the selected measurement
        /// set.
        /// </summary>
        private PlaneSegmentation _PlaneSegmentationCallback(PlaneLocation location, int selectedMeasurementSetId)
        {
            if (Dataset == null)
            {
                return null;
            }

            IMeasurementManager measurementManager = Dataset.MeasurementManager;
            if (measurementManager == null)
            {
                return null;
            }
            PlaneSegmentation segmentation = measurementManager.GetPlaneSegmentation(location, selectedMeasurementSetId);
            return segmentation;
        }

        /// <summary>
        /// Height of the whole composite image in source pixels, not of one tile.
        /// </summary>
        public int SourcePixelsHeight
        {
            get
            {
                return _sourcePixelsHeight;
            }
            set
            {
                if (_sourcePixelsHeight != value)
                {
                    _sourcePixelsHeight = value;
                    RaisePropertyChangedEvent("SourcePixelsHeight");
                }
            }
        }

        public int SourcePixelsWidth
        {
            get
            {
                return _sourcePixelsWidth;
            }
            set
            {
                if (_sourcePixelsWidth != value)
                {
                    _sourcePixelsWidth = value;
                    RaisePropertyChangedEvent("SourcePixelsWidth");
                }
            }
        }

        /// <summary>
        /// Reacts only when a tile reports IsVisible as true. A new hint is obtained for each such
        /// tile. Once its pixels load, the composite is resized from the real tile size. Example: a
        /// 1024×768 tile in a 2×3 grid gives 3072×1536.
        /// </summary>
        private void _HandleItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                var gridItem = sender as DVGridItem;
                if (gridItem != null && gridItem.IsVisible)
                {
                    ApplicationHint segmentationHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.LowRes, true);
                    gridItem.SetSegmentationPendingRefresh(segmentationHint, true);
                    gridItem.ForcePixelLoading(segmentationHint, delegate(DVGridItem item)
                    {
                        Pixels imagePixels = item.ImagePixels;
                        if (imagePixels != null)
                        {
                            _ConfigureSourcePixelsSize(imagePixels.Width, imagePixels.Height);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Multiplies the tile size by the current Columns and Rows. The region manager is updated
        /// before the properties raise their change events.
        /// </summary>
        private void _ConfigureSourcePixelsSize(int siteWidth, int siteHeight)
        {
            int zoomScreenWidth = (siteWidth * Columns.GetValue());
            int zoomScreenHeight = (siteHeight * Rows.GetValue());
            RegionManager.SetSourcePixelsSize(zoomScreenWidth, zoomScreenHeight);
            SourcePixelsHeight = zoomScreenHeight;
            SourcePixelsWidth = zoomScreenWidth;
        }

        /// <summary>
        /// Puts the region manager into rectangle-region creation.
        /// </summary>
        public void StartRoiDrawing()
        {
            RegionManager.StartRegionAction(RegionAction.CreateRectangleRegion);
        }

        public void StartRoiSelection()
        {
            RegionManager.SetSelectionMode();
        }

        public void StartRoiEditing()
        {
            RegionManager.SetEditingMode();
        }

        /// <summary>
        /// Does nothing until a source dataset is set.
        /// </summary>
        public void ClearAllRegions()
        {
            if (Dataset == null)
            {
                return;
            }
            RegionManager.ClearAllRegions();
        }

        public void StartRegionAction(RegionAction regionType)
        {
        }

        /// <summary>
        /// Both a dataset and an auto-find helper are required. Without a measurement update
        /// action, no helper exists.
        /// </summary>
        public void StartCreateAutoRegion()
        {
            if (Dataset != null && _autoFindHelper != null)
            {
                _autoFindHelper.BeginCreateAutoRegion();
            }
        }

        public void EndCreateAutoRegion()
        {
            if (Dataset != null && _autoFindHelper != null)
            {
                _autoFindHelper.EndCreateAutoRegion();
            }
        }

        /// <summary>
        /// Also turns on extended border drawing when the wavelength matches 0 according to
        /// WavelengthUtilities.
        /// </summary>
        public void SetSegmentationWavelength(double selectedWavelengthForSegmentation)
        {
            _segmentationWavelength = selectedWavelengthForSegmentation;
            RegionManager.SetExtendBorderDrawing(WavelengthUtilities.DoesWavelengthMatch(selectedWavelengthForSegmentation, 0d));
        }

        public PenSize RegionPenSize
        {
            get { return RegionManager.PenSize; }
            set { RegionManager.PenSize = value; }
        }

        /// <summary>
        /// Turning continuous creation on is ignored without a dataset. Turning it off is always
        /// passed on.
        /// </summary>
        public bool RegionIsInContinuousCreation
        {
            get { return RegionManager.IsInContinuousCreationMode; }
            set
            {
                if (value && Dataset == null)
                {
                    return;
                }
                RegionManager.IsInContinuousCreationMode = value;
            }
        }

        /// <summary>
        /// This view is the only single-well display it exposes.
        /// </summary>
        public IEnumerable<ISingleWellDisplay> GetImageDisplayData()
        {
            return new List<ISingleWellDisplay> { this };
        }

        /// <summary>
        /// Invoked asynchronously on the application dispatcher by _OnRegionsUpdated.
        /// </summary>
        public Action<RegionsUpdatedEventArgs> RegionsUpdatedCallback { get; set; }

        /// <summary>
        /// Given to the auto-find helper as its end callback. Unlike EndCreateAutoRegion, it does
        /// not require a dataset.
        /// </summary>
        private void _EndCreateAutoRegion()
        {
            if (_autoFindHelper != null)
            {
                _autoFindHelper.EndCreateAutoRegion();
            }
        }

        /// <summary>
        /// Replacing the action discards the previous helper, and null disables auto-find. The
        /// helper reads RegionManager through a lambda, so it always sees the current manager
        /// rather than the one present when it was created.
        /// </summary>
        public void SetAutoFindRegionMeasurementUpdateAction(UpdateAutoRegionMeasurements autoRegionMeasurementUpdateAction)
        {
            _autoRegionMeasurementUpdateAction = autoRegionMeasurementUpdateAction;
            _autoFindHelper = null;
            if (autoRegionMeasurementUpdateAction != null)
            {
                _autoFindHelper = new AutoFindHelper(() => RegionManager, _EndCreateAutoRegion, autoRegionMeasurementUpdateAction);
            }
        }

        public bool IsClickNotifyingWithoutSelection
        {
            get
            {
                return _isClickNotifyingWithoutSelection;
            }
            // Pushes the value onto every tile even when it is unchanged.
            set
            {
                _isClickNotifyingWithoutSelection = value;
                _UpdateIsClickNotifyWithoutSelection();
            }
        }

        /// <summary>
        /// Returns early before any source has been set. Otherwise the segmentation engine switches
        /// to the measurement set, and every tile is marked for a segmentation refresh under a new
        /// hint revision and reloaded. Selectable objects also reset the query.
        /// </summary>
        public void UpdateSegmentation(int measurementSetId, bool objectsAreSelectable = false)
        {
            if (_segmentationRenderEngine == null)
            {
                return;
            }
            _segmentationRenderEngine.UpdateSelectedMeasurementSetId(measurementSetId);
            _segmentationHint.Revision += 1;
            foreach (DVGridItem item in GridDataCollection.SelectMany(i => i))
            {
                item.SetSegmentationPendingRefresh(_segmentationHint, true);
                item.LoadPixelsAndSegmentation(delegate { });
            }
            if (objectsAreSelectable)
            {
                _RefreshQuery();
            }
        }

        /// <summary>
        /// Resets the query to the dataset's default, then flushes the dispatcher queue. Queued
        /// work runs during that flush, so _query and its Query are read again afterwards. Only the
        /// region and site column sources are left enabled.
        /// </summary>
        private void _RefreshQuery()
        {
            if (_query == null)
            {
                return;
            }
            _query.SetDefaultQuery(Dataset);
            AppContext.FlushQueue();
            if (_query == null)
            {
                return;
            }
            MeasurementSetQuery query = _query.Query;
            if (query == null)
            {
                return;
            }
            query.DisableAllColumns();
            query.SetColumnSourceEnableState(ColumnSource.Region, true);
            query.SetColumnSourceEnableState(ColumnSource.Site, true);
        }

        /// <summary>
        /// Only a DatasetMeasurementManager is consulted. Any other manager, or no dataset, reports
        /// false. A negative index means the set was not found.
        /// </summary>
        public bool DoesMeasurementSetExist(int measurementSetId)
        {
            if (Dataset != null)
            {
                var manager = Dataset.MeasurementManager as DatasetMeasurementManager;
                if (manager != null)
                {
                    int setIndex = manager.GetMeasurementSetIndex(measurementSetId);
                    if (setIndex >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unknown set ids, a missing dataset and managers of any other type are ignored without
        /// error.
        /// </summary>
        public void DeleteMeasurementSet(int measurementSetId)
        {
            if (Dataset != null)
            {
                var manager = Dataset.MeasurementManager as DatasetMeasurementManager;
                if (manager != null)
                {
                    int setIndex = manager.GetMeasurementSetIndex(measurementSetId);
                    if (setIndex >= 0)
                    {
                        manager.DeleteMeasurementSet(measurementSetId);
                    }
                }
            }
        }

        /// <summary>
        /// Null until SetObjectClickCallback is called. Clicks then still reach the tile, but no
        /// callback runs.
        /// </summary>
        private ObjectClickCallbackMethod _objectClickCallbackMethod;
        private bool _isClickNotifyingWithoutSelection;

        public void SetObjectClickCallback(ObjectClickCallbackMethod objectClickCallbackMethod)
        {
            _objectClickCallbackMethod = objectClickCallbackMethod;
        }

        /// <summary>
        /// Maps a point on the composite image to a tile and to a point inside it. Example: a
        /// composite 300 pixels wide with 3 columns and X = 250 gives column floor(3×250/300) = 2.
        /// </summary>
        public void PixelWasClicked(Point position)
        {
            int activeColumn = (int)Math.Floor(((double)Columns.GetValue()) * position.X / ((double)_sourcePixelsWidth));
            int activeRow = (int)Math.Floor(((double)Rows.GetValue()) * position.Y / ((double)_sourcePixelsHeight));
            // Indices outside the grid are rejected here. A click at or past the right or bottom
            // edge yields an index equal to the count.
            if (activeColumn < 0 || activeRow < 0 || activeRow >= _gridDataCollection.Count || activeColumn >= _gridDataCollection[activeRow].Count)
            {
                return;
            }
            DVGridItem gridItem = _gridDataCollection[activeRow][activeColumn];
            // Tile width is the composite width divided by the column count. The remainder gives
            // the tile-local coordinate, so 250 % 100 = 50.
            var gridItemX = (int)(position.X % (_sourcePixelsWidth / (double)Columns.GetValue()));
            var gridItemY = (int)(position.Y % (_sourcePixelsHeight / (double)Rows.GetValue()));
            int clickedObjectID = gridItem.PixelWasClicked(new Point(gridItemX, gridItemY));
            // Only object ids above zero are reported. The object is looked up by that id in the
            // tile's plane segmentation.
            if (_objectClickCallbackMethod != null && clickedObjectID > 0)
            {
                ObjectSegmentation clickedObjectSegmentation = gridItem.PlaneSegmentation.GetSegmentationObjects()[clickedObjectID];
                _objectClickCallbackMethod(RegionManager, position, clickedObjectID, clickedObjectSegmentation);
            }
        }

        /// <summary>
        /// Replays a selection change on every other tile, skipping null entries and the tile that
        /// raised it. Each update runs synchronously through AppContext.Invoke.
        /// </summary>
        internal void UpdateGridItemSelectionDisplay(DataTable dataTable, DataTableSelectionChangedParameters parameters)
        {
            var gridItem = parameters.Sender as DVGridItem;
            IEnumerable<Action<DataTable, ICollection<int>, ICollection<int>, bool>> gridItemActions = from DVGridItem i in _gridDataCollection.SelectMany(i => i)
                                                                                                        where i != null
                                                                                                        where i != gridItem
                                                                                                        select (Action<DataTable, ICollection<int>, ICollection<int>, bool>)i.UpdateGridItemSelectionDisplay;
            foreach (var action in gridItemActions)
            {
                AppContext.Invoke(action, dataTable, parameters.DeselectedList, parameters.SelectedList, parameters.ClearAllSelections);
            }
        }

        private void _OnRegionsUpdated(object sender, RegionsUpdatedEventArgs e)
        {
            // The delegate is copied into a local so that the value checked is the same one
            // dispatched.
            Action<RegionsUpdatedEventArgs> callback = RegionsUpdatedCallback;
            if (callback != null)
            {
                AppContext.BeginInvoke(callback, e);
            }
        }

        /// <summary>
        /// Converts the screen offsets back to source pixels. Example: width 1000, ratio 0.5 and
        /// zoom 2 give a scale of 1, so Pan 100 yields x = floor(500 − 100) = 400.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public void GetCenter(out double x, out double y)
        {
            double fullSizeScale = SourceToScreenPixelRatio * Zoom;
            x = Math.Floor((_sourcePixelsWidth / 2d) - (Pan / fullSizeScale));
            y = Math.Floor((_sourcePixelsHeight / 2d) - (Scroll / fullSizeScale));
        }

        /// <summary>
        /// Rejects NaN and values below 1, so pixel 0 can never become the desired center. The
        /// property setters raise events only for changed values.
        /// </summary>
        public void SetCenter(double x, double y)
        {
            if (double.IsNaN(x) || double.IsNaN(y) || x < 1 || y < 1)
            {
                return;
            }
            DesiredCenterPixelX = x;
            DesiredCenterPixelY = y;
        }

        /// <summary>
        /// Exposes the inherited region manager through the interface.
        /// </summary>
        RegionManager ISingleWellDisplay.RegionManager
        {
            get { return RegionManager; }
        }
        /// <summary>
        /// Channels collected across a burst of coalesced settings changes. The list is cleared
        /// after they are passed to the render engine.
        /// </summary>
        private List<int> _channelList = new List<int>();
        /// <summary>
        /// Raised by _HandleGridSettingsChanged and lowered by each dispatched _UpdateRendering
        /// call. Only the call that brings it to zero renders.
        /// </summary>
        private int _displayChangedCallCounter;
    }
}
