/*
 * Keeps the regions drawn over an image of SourcePixelsWidth by SourcePixelsHeight pixels, and
 * turns left-button mouse input and key input into creating, selecting, moving, editing and
 * deleting them. Shape regions add their drawings to one DrawingGroup, which is exposed as
 * RegionDrawing. That group also holds a transparent background rectangle and, when pixel drawing
 * is on, one shared PixelSetImageDrawing that pixel-set regions paint into. The _drawingMode field
 * steers every mouse handler: Create starts a region on mouse down, and Creating passes later
 * down, move and up events to the active region until it reports completion. Select and Editing
 * pick and drag regions, and Editing works on the vertex handles that EditingVertices adds to
 * RegionList. Most changes to RegionList are reported through RegionsUpdated, and most creation
 * calls made from code run inside AppContext.Invoke.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using Key = System.Windows.Input.Key;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Owns RegionList and the drawing group that shows it, and acts as the mouse handler for the
    /// region display layer. A host forwards input here and listens to RegionsUpdated,
    /// RegionPixelDataChanged and the creation-mode events.
    /// </summary>
    public class RegionManager : IRegionManager, IGridItemMouseHandler, IDisposable
    {
        #region public properties/methods 

        /// <summary>
        /// Called on a mouse-down in Create mode when the pending region type is AutoFind. It
        /// receives the clicked point after PixelPoint.PointToCenterPoint, plus the bright or dark
        /// object choice made in StartRegionAction.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Nested due to defined script syntax")]
        public delegate void AutoFindRegionRequestHandler(Point position, bool findDarkObjects);

        #endregion public properties/methods 

        #region private members

        /// <summary>
        /// Upper bound checked by _ValidateRegionLimit. Vertex handles are list entries too, so
        /// they count toward it.
        /// </summary>
        private const int _RegionCountLimit = 10000;

        /// <summary>
        /// Stroke width wanted on screen; _SetStrokeThickness divides it by the zoom so that lines
        /// keep this apparent width.
        /// </summary>
        private const double _DesiredDisplayStrokeThickness = 2.0;
        private const string _ResourceFacilityName = "RegionManager";
        /// <summary>
        /// Shared by all instances; used only for the region-limit warning.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// Undo item for the current pixel-drawing action. It is replaced on each left mouse-down
        /// in pixel mode and by CreateAutoObjectDrawing. _UpdateRegionList ties each newly listed
        /// region to whichever item is current at that time.
        /// </summary>
        private PixelUndoAndRedoItem _pixelUndoAndRedoItem;

        /// <summary>
        /// Fixed at construction. When false, no PixelSetImageDrawing is created, so pixel-set
        /// region types cannot be drawn.
        /// </summary>
        private readonly bool _usePixelDrawing;
        /// <summary>
        /// Root of everything shown through RegionDrawing. Regions add and remove their
        /// RegionGeometryDrawing here, next to the background drawing and the pixel-set image.
        /// </summary>
        private readonly DrawingGroup _sourceDrawingGroup;
        /// <summary>
        /// May be null; HandleMouseDown checks it before calling.
        /// </summary>
        private readonly AutoFindRegionRequestHandler _handleAutoFindRegion;

        #region editing

        /// <summary>
        /// Vertex handles for the region being edited. Every mode change first calls Delete on it,
        /// so handles never outlive Editing mode.
        /// </summary>
        private EditingVertices _editingVertices;

        #endregion editing

        #region region color properties

        /// <summary>
        /// Palette given to every region created here. SetPalette and SetPaletteToDefault also push
        /// it to the existing regions.
        /// </summary>
        private Color _selectedColor;
        private Color _unselectedColor;
        private Color _highLightColor;

        #endregion region color properties

        #endregion private members

        #region protected/private properties/methods/events

        #region highlight

        /// <summary>
        /// Set by StartRegionAction and passed to the auto-find handler on the next Create click.
        /// </summary>
        private bool _isAutoFindForDarkObjects;

        #endregion highlight

        #region drawing

        /// <summary>
        /// Region being drawn by the mouse. It stays referenced after completion, so
        /// HandleMouseDrag's wheel check still sees the last one drawn.
        /// </summary>
        private RegionBase _activeRegion;

        /// <summary>
        /// State machine for the mouse handlers. None is only read by the Alt shortcut in
        /// HandleMouseDown and is never assigned here.
        /// </summary>
        private DrawingMode _drawingMode = DrawingMode.Select;
        /// <summary>
        /// Region type to build on the next Create click; StartRegionAction compares it to the old
        /// value to decide whether to raise NewRegionTypeCreationStarted.
        /// </summary>
        private BelleRo.Globals.RegionType _newRegionType = BelleRo.Globals.RegionType.Line;
        /// <summary>
        /// Pixel-centred point where a drag began; HandleMouseDrag and _FinalizeMove measure their
        /// offsets from it.
        /// </summary>
        private Point _startMovePosition;
        /// <summary>
        /// True from a selecting click until mouse-up or Space. While it is false, drags in Select
        /// or Editing are ignored.
        /// </summary>
        private bool _isDraggingRegion;
        private bool _isInContinuousCreationMode;
        /// <summary>
        /// Lets one mouse move through in Select mode even when RegionList is empty, so the cursor
        /// can refresh after continuous auto-find ends.
        /// </summary>
        private bool _updateCursor;

        #endregion drawing

        #region drawing collection

        /// <summary>
        /// Stays null unless pixel drawing is on and the source size is positive. Kept across
        /// resizes while the size is unchanged.
        /// </summary>
        private PixelSetImageDrawing _pixelSetImageDrawing;

        #endregion drawing collection

        /// <summary>
        /// Raised when region creation mode changes from continuous to not.
        /// </summary>
        public event EventHandler<EventArgs> EndContinuousAutoRegionCreation;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot cause a null call.
        /// </summary>
        private void _RaiseEndContinuousAutoRegionCreationEvent()
        {
            EventHandler<EventArgs> temp = this.EndContinuousAutoRegionCreation;
            if (temp != null)
            {
                temp(this, new EventArgs());
            }
        }

        /// <summary>
        /// Transparent rectangle covering the whole source area. _RemoveAllRegionsFromDrawing keeps
        /// it, and _ResizeArea replaces it.
        /// </summary>
        private GeometryDrawing _backgroundGeometryDrawing;
        /// <summary>
        /// Passed to every PixelSetRegion created afterwards; regions that already exist keep the
        /// value they were built with.
        /// </summary>
        private bool _shouldExtendBorder;

        /// <summary>
        /// Receives the pixel undo item when a pixel-mode drawing completes on mouse-up, and from
        /// CreateAutoObjectDrawing.
        /// </summary>
        public UndoAndRedoItemHistory UndoAndRedoItemHistory { get; private set; }

        #endregion drawing collection

        #region region 

        /// <summary>
        /// Returns a new list of the non-vertex regions, so callers can change it without touching
        /// RegionList.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IList<RegionBase> GetMeasurementRegionList()
        {
            return RegionList.Where(region => region.IsVertex == false).ToList();
        }

        /// <summary>
        /// Read when a pixel-set region is created and mapped to a radius by _PenSizeToPixels.
        /// </summary>
        public PenSize PenSize
        {
            get;
            set;
        }

        public int ScriptSelection
        {
            get; 
            set;
        }

        #endregion region

        #region drawing collection

        /// <summary>
        /// Order matters: later entries are hit-tested first by _GetRegionUnderPoint, and
        /// index-based methods use positions in this list, which shift when entries are removed.
        /// </summary>
        public ObservableCollection<RegionBase> RegionList { get; private set; }

        /// <summary>
        /// Wraps _sourceDrawingGroup once at construction, so later changes to the group show up
        /// without replacing this image.
        /// </summary>
        public DrawingImage RegionDrawing { get; private set; }

        #endregion drawing collection


        #region visibility 
        
        /// <summary>
        /// Gets or sets a value determining if regions are editable by mouse manipulations
        /// </summary>
        public bool AreRegionsEditable { get; set; }

        #endregion visibility

        #region color palette

        /// <summary>
        /// Also recolours every region already in the list. The constructor relies on this running
        /// after RegionList exists.
        /// </summary>
        public void SetPaletteToDefault()
        {
            _selectedColor = RegionBase.DefaultSelectedColor;
            _unselectedColor = RegionBase.DefaultUnselectedColor;
            _highLightColor = RegionBase.DefaultHighlightedColor;
            foreach (RegionBase region in RegionList)
            {
                region.SetColors(_selectedColor, _unselectedColor, _highLightColor);
            }
        }

        /// <summary>
        /// New regions take these colours. SetRegionColors can still override a single region
        /// afterwards.
        /// </summary>
        public void SetPalette(Color selectedColor, Color unselectedColor, Color highlightColor)
        {
            _selectedColor = selectedColor;
            _unselectedColor = unselectedColor;
            _highLightColor = highlightColor;
            foreach (RegionBase region in RegionList)
            {
                region.SetColors(_selectedColor, _unselectedColor, _highLightColor);
            }
        }

        #endregion color palette

        #region GUI visibility

        /// <summary>
        /// Gets or sets value that determines if destroying a region should return to a selection mode
        /// </summary>
        public bool IsInContinuousCreationMode
        {
            get
            {
                return this._isInContinuousCreationMode;
            }
            // Turning the mode off while a Create is pending drops back to Select. When the
            // pending type is AutoFind, it also sets _updateCursor so that the next mouse move
            // refreshes the cursor. The end event fires only on a true-to-false change, so setting
            // false twice raises it once.
            set
            {
                if ((this._drawingMode == DrawingMode.Create) && this._isInContinuousCreationMode && (!value))
                {
                    this._drawingMode = DrawingMode.Select;
                    if (this._newRegionType == BelleRo.Globals.RegionType.AutoFind)
                    {
                        this._updateCursor = true; // just woke up and need to update cursor
                    }
                }

                var wasInContinuousMode = this._isInContinuousCreationMode;

                this._isInContinuousCreationMode = value;

                if (value == false)
                {
                    if (wasInContinuousMode)
                    {
                        this._RaiseEndContinuousAutoRegionCreationEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an array snapshot of the selected non-vertex regions, taken when the method is
        /// called.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<RegionBase> GetSelectedMeasurementRegions()
        {
            return RegionList.Where(r => (r.IsSelected && !r.IsVertex)).ToArray();
        }


        #endregion GUI visibility 

        #region zoom
        public int SourcePixelsWidth { get; private set; }
        public int SourcePixelsHeight { get; private set; }

        /// <summary>
        /// Runs the compare and resize inside AppContext.Invoke. Setting the same size again does
        /// nothing; a real change rebuilds the drawing and drops every region without raising
        /// RegionsUpdated.
        /// </summary>
        public void SetSourcePixelsSize(int width, int height)
        {
            Action set = () =>
            {
                if (width != this.SourcePixelsWidth || height != this.SourcePixelsHeight)
                {
                    this.SourcePixelsWidth = width;
                    this.SourcePixelsHeight = height;
                    this._ResizeArea();
                }
            };
            AppContext.Invoke(set);
        }

        /// <summary>
        /// Example: at zoom 4 the stroke is 2.0/4 = 0.5 source pixels, which appears 2 pixels wide
        /// on screen; at zoom 0.5 it is 4.0. A zero or negative zoom falls back to 2.0 to avoid
        /// dividing by it.
        /// </summary>
        private void _SetStrokeThickness()
        {
            _strokeThickness = _zoom > 0.0 ? _DesiredDisplayStrokeThickness / _zoom : _DesiredDisplayStrokeThickness;
            foreach (RegionBase region in this.RegionList)
            {
                region.StrokeThickness = _strokeThickness;
            }
        }

        /// <summary>
        /// Kept in source-pixel units and used as the stroke width for every region created
        /// afterwards.
        /// </summary>
        private double _strokeThickness = _DesiredDisplayStrokeThickness;
        private double _zoom = 1.0;
        /// <summary>
        /// Only a changed value re-applies the stroke thickness to all regions.
        /// </summary>
        public double Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                if (!_zoom.Equals(value))
                {
                    _zoom = value;
                    this._SetStrokeThickness();
                }
            }
        }
        #endregion zoom

        #region drawing collection operations


        /// <summary>
        /// Keeps the background drawing and the pixel-set image, so the display size and clip stay
        /// as they are. The pixel content itself is cleared. Regions are found by comparing
        /// children against those two drawings.
        /// </summary>
        private void _RemoveAllRegionsFromDrawing()
        {
            ImageDrawing pixelSetDrawing = null;
            if (_usePixelDrawing && _pixelSetImageDrawing != null)
            {
                pixelSetDrawing = _pixelSetImageDrawing.ImageDrawing;
                _pixelSetImageDrawing.Clear();
            }

            // The list is copied with ToList before removal, because removing while enumerating
            // Children would fail.
            var drawingItems = _sourceDrawingGroup.Children.Where(child => !child.Equals(_backgroundGeometryDrawing) && !child.Equals(pixelSetDrawing)).ToList();

            foreach (var drawingItem in drawingItems)
            {
                _sourceDrawingGroup.Children.Remove(drawingItem);
            }

            RegionList.Clear();
        }

        /// <summary>
        /// Clears every child and every region, then rebuilds the background at the current source
        /// size. The constructor calls it with a 0 by 0 size.
        /// </summary>
        private void _ResizeArea()
        {
            _sourceDrawingGroup.Children.Clear();
            RegionList.Clear();

            // The rectangle serves as both the transparent background and the clip, so the
            // drawing's bounds always match the source image size.
            var drawingRect = new RectangleGeometry(new Rect(0, 0, this.SourcePixelsWidth, this.SourcePixelsHeight));

            var pen = new Pen(Brushes.Transparent, 0.0);

            _backgroundGeometryDrawing = new GeometryDrawing(Brushes.Transparent, pen, drawingRect);
            _sourceDrawingGroup.Children.Add(_backgroundGeometryDrawing);

            _sourceDrawingGroup.ClipGeometry = drawingRect; // clip whliche drawing to avoid WPF operations going out of bound error on big spikes when zoomed in big

            // Runs before the early return, so the stroke thickness is refreshed even without
            // pixel drawing.
            _SetStrokeThickness();
            if (!_usePixelDrawing 
                || this.SourcePixelsWidth <= 0 
                || this.SourcePixelsHeight <= 0)
            {
                return;
            }

            // Creates a new pixel image only when none exists or the size differs; the old one is
            // disposed first so its resources are released.
            if (_pixelSetImageDrawing == null || _pixelSetImageDrawing.Width != this.SourcePixelsWidth || _pixelSetImageDrawing.Height != this.SourcePixelsHeight)
            {
                if (_pixelSetImageDrawing != null)
                {
                    _pixelSetImageDrawing.Dispose();
                }

                _pixelSetImageDrawing = new PixelSetImageDrawing(this.SourcePixelsWidth, this.SourcePixelsHeight);
            }

            // Added after the background, so the pixel image draws above it and below the shape
            // regions added later.
            _sourceDrawingGroup.Children.Add(_pixelSetImageDrawing.ImageDrawing);
        }
        #endregion drawing collection operations


        #region IRegionManager Members


        /// <summary>
        /// Takes a snapshot before removal, because _RemoveAllRegionsFromDrawing empties
        /// RegionList. This lets the Deleted event list what was removed; no event is raised when
        /// nothing was there.
        /// </summary>
        public void ClearAllRegions()
        {
            Action clear = () =>
            {
                RegionBase[] regionHistoryList = this.RegionList.ToArray();

                this._RemoveAllRegionsFromDrawing();

                if (regionHistoryList.Any())
                {
                    this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Deleted, regionHistoryList);
                }
            };
            AppContext.Invoke(clear);
        }

        #endregion IRegionManager Members


        #region Constructors 


        public RegionManager(AutoFindRegionRequestHandler autoFindRegionRequestHandler)
            : this(autoFindRegionRequestHandler, false)
        {
        }

        /// <summary>
        /// Order is required: RegionList must exist before SetPaletteToDefault walks it and before
        /// _ResizeArea clears it, and _sourceDrawingGroup must exist before RegionDrawing wraps it.
        /// </summary>
        public RegionManager(AutoFindRegionRequestHandler autoFindRegionRequestHandler, bool usePixelDrawing)
        {
            this.UndoAndRedoItemHistory = new UndoAndRedoItemHistory();

            this.SetIsRedrawEnabled(true);
            this.AreRegionsEditable = true;
            this.ScriptSelection = 0;
            _isInContinuousCreationMode = false;
            _updateCursor = false;

            _usePixelDrawing = usePixelDrawing;
            _handleAutoFindRegion = autoFindRegionRequestHandler;
            _drawingMode = DrawingMode.Select;
            _sourceDrawingGroup = new DrawingGroup();

            RegionDrawing = new DrawingImage(_sourceDrawingGroup);
            
            this.RegionList = new ObservableCollection<RegionBase>();

            this.SetPaletteToDefault();

            this._ResizeArea();
        }

        #endregion Constructors

        /// <summary>
        /// Returns extremes rather than averages: the largest RegionLength, the smallest
        /// RegionBreadth and the smallest IntensityAboveBackground across regions that have
        /// measurements. Example: lengths 5 and 8 with breadths 3 and 2 give length 8 and breadth
        /// 2. Returns null when no region has measurements.
        /// </summary>
        internal RegionMeasurementData CalculateMeasurementsRange()
        {
            var maxLength = Double.MinValue;
            var minWidth = Double.MaxValue;
            var minIntensity = Int32.MaxValue;
            var totalCount = 0;

            foreach (var measurementData in this.RegionList.Select(region => region.RegionMeasurements).Where(measurements => measurements != null))
            {
                if (minWidth > measurementData.RegionBreadth)
                {
                    minWidth = measurementData.RegionBreadth;
                }
                if (maxLength < measurementData.RegionLength)
                {
                    maxLength = measurementData.RegionLength;
                }
                if (minIntensity > measurementData.IntensityAboveBackground)
                {
                    minIntensity = measurementData.IntensityAboveBackground;
                }
                totalCount++;
            }

            var averageData = totalCount > 0 ? new RegionMeasurementData(maxLength, minWidth, minIntensity) : null;

            return averageData;
        }


        /// <summary>
        /// Affects only pixel-set regions created after this call.
        /// </summary>
        public void SetExtendBorderDrawing(bool shouldExtend)
        {
            _shouldExtendBorder = shouldExtend;
        }

        /// <summary>
        /// Selects only RegionList[0], and only if it passes the selection rules. It also arms
        /// dragging without updating _startMovePosition, so a later drag offset is measured from
        /// the last stored start point.
        /// </summary>
        public void SetSelectionMode()
        {
            if (_editingVertices != null)
            {
                this._editingVertices.Delete();
            }

            this._drawingMode = DrawingMode.Select;

            if (RegionList.Count <= 0)
            {
                return;
            }

            RegionBase region = RegionList[0];

            if (!_IsRegionCorrectTypeForSelection(region))
            {
                return;
            }

            region.IsSelected = true;
            this._isDraggingRegion = true;

            this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Selected, region);
        }

        /// <summary>
        /// Deselects everything without raising events, selects the first region and builds vertex
        /// handles for it. The handles are appended to RegionList, so RegionList[0] stays the
        /// edited region.
        /// </summary>
        public void SetEditingMode()
        {
            if (_editingVertices != null)
            {
                this._editingVertices.Delete();
            }

            this._drawingMode = DrawingMode.Editing;
            if (this.RegionList.Count > 0)
            {
                foreach (RegionBase region in this.RegionList)
                {
                    region.IsSelected = false;
                }

                RegionBase selectedRegion = this.RegionList[0];
                selectedRegion.IsSelected = true;
                this._editingVertices = new EditingVertices(this, selectedRegion);
            }
        }

        /// <summary>
        /// Removes any vertex handles first, then sets the pending type; drawing starts on the next
        /// Create-mode mouse-down.
        /// </summary>
        public void StartRegionAction(RegionAction action)
        {
            if (_editingVertices != null)
            {
                this._editingVertices.Delete();
            }

            // Kept so the type-change event fires only on a real change. For example, switching
            // from bright to dark auto-find keeps the type AutoFind, so no event is raised.
            BelleRo.Globals.RegionType lastRegionType = _newRegionType;

            switch (action)
            {
                case RegionAction.CreateAutoRegion:
                    _newRegionType = BelleRo.Globals.RegionType.AutoFind;
                    _drawingMode = DrawingMode.Create;
                    this._isAutoFindForDarkObjects = false;
                    break;

                case RegionAction.CreateAutoRegionForDarkObject:
                    _newRegionType = BelleRo.Globals.RegionType.AutoFind;
                    _drawingMode = DrawingMode.Create;
                    this._isAutoFindForDarkObjects = true;
                    break;

                case RegionAction.CreateEllipseRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Ellipse;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateFreehandRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Freehand;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateLineRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Line;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateMultilineRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Multiline;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreatePolygonRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Polygon;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateRectangleRegion:
                    _newRegionType = BelleRo.Globals.RegionType.Rectangle;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateJoinRegion:
                    _newRegionType = BelleRo.Globals.RegionType.JoinRegion;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateCutRegion:
                    _newRegionType = BelleRo.Globals.RegionType.CutRegion;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateEraseRegion:
                    _newRegionType = BelleRo.Globals.RegionType.EraseRegion;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateJoinType2Region:
                    _newRegionType = BelleRo.Globals.RegionType.JoinType2Region;
                    _drawingMode = DrawingMode.Create;
                    break;

                case RegionAction.CreateObjectAndBorderRegion:
                // Find is handled the same way as an object-and-border pixel region.
                case RegionAction.Find:
                    _newRegionType = BelleRo.Globals.RegionType.ObjectAndBorderRegion;
                    _drawingMode = DrawingMode.Create;
                    break;

                default:
                    throw new NotImplementedException("Region action type is unknown to StartRegionAction");
            }

            if (_newRegionType != lastRegionType)
            {
                this._RaiseStartCreateNewRegionTypeEvent();
            }
        }

        /// <summary>
        /// Raised when the region type to be created changes
        /// </summary>
        public event EventHandler<EventArgs> NewRegionTypeCreationStarted;

        /// <summary>
        /// Copies the handler to a local before invoking it, as the other raise helpers do.
        /// </summary>
        private void _RaiseStartCreateNewRegionTypeEvent()
        {
            var temp = this.NewRegionTypeCreationStarted;
            if (temp != null)
            {
                temp(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises no Deselected events; callers that need them raise them on their own.
        /// </summary>
        private void _DeActiveAllRegions()
        {
            // deactivate all the regions
            foreach (var region in RegionList.Where(region => region.IsSelected))
            {
                region.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns false when editing is switched off. Otherwise Editing mode allows only
        /// VertexDisplay handles, and every other mode allows only non-vertex regions.
        /// </summary>
        private bool _IsRegionCorrectTypeForSelection(RegionBase region)
        {
            if (!(this.AreRegionsEditable))
            {
                return false; // don't allow selection
            }

            var isVertex = region is VertexDisplay;
            if (_drawingMode == DrawingMode.Editing && (!isVertex))
            {
                return false;
            }
            return (_drawingMode == DrawingMode.Editing || (!isVertex));
        }

        /// <summary>
        /// Ctrl-click: flips the selection of one region without touching the others. Out-of-range
        /// indices, such as -1 for a miss, are ignored. Only a newly selected region starts a drag.
        /// </summary>
        private void _HandleToggleClickOnRegion(int regionIndex, Point position)
        {
            if (regionIndex >= 0 && regionIndex < RegionList.Count)
            {
                var region = RegionList[regionIndex];

                if (!_IsRegionCorrectTypeForSelection(region))
                {
                    return;
                }

                RegionList[regionIndex].IsSelected = !RegionList[regionIndex].IsSelected;

                if (RegionList[regionIndex].IsSelected)
                {
                    _startMovePosition = position;
                    _isDraggingRegion = true;
                    _RaiseRegionsUpdatedEvent(RegionUpdatedType.Selected, RegionList[regionIndex]);
                }
                else
                {
                    _RaiseRegionsUpdatedEvent(RegionUpdatedType.Deselected, RegionList[regionIndex]);
                }
            }
        }

        /// <summary>
        /// Returns true when the click is dealt with here. That is either a no-op because editing
        /// is off, or, in Editing mode, a switch to dragging the clicked shape: its handles are
        /// removed and the mode drops to Select. It returns false for vertex handles and outside
        /// Editing mode.
        /// </summary>
        private bool _TryHandleNotVertexSelectClickWhileEditing(RegionBase region, Point position)
        {
            if (region is VertexDisplay) return false;
            if (!(this.AreRegionsEditable))
            {
                return true;
            }
            if (this._drawingMode != DrawingMode.Editing)
            {
                return false;
            }

            region.IsSelected = true;
            _startMovePosition = position;
            _isDraggingRegion = true;
            if (_editingVertices != null)
            {
                this._editingVertices.Delete();
            }
            _drawingMode = DrawingMode.Select;
            return true;
        }

        /// <summary>
        /// Plain click. Returns false when nothing selectable was hit. A click on an already
        /// selected region only re-arms the drag, so a multi-selection can be moved together.
        /// </summary>
        private bool _HandleSelectClickOnRegion(int regionIndex, Point position)
        {
            RegionBase regionAtIndex = null;

            if (regionIndex >= 0 && regionIndex < RegionList.Count)
            {
                regionAtIndex = RegionList[regionIndex];
            }

            if (regionAtIndex == null) return false;

            if (_TryHandleNotVertexSelectClickWhileEditing(regionAtIndex, position)) return true;

            if (!_IsRegionCorrectTypeForSelection(regionAtIndex))
            {
                return false;
            }

            if (regionAtIndex.IsSelected)
            {
                _startMovePosition = position;
                _isDraggingRegion = true;
                return true;
            }
            // only one selection type at a time - ie deselect regions if we are changing between vertex and not vertex
            List<RegionBase> previouslySelected = new List<RegionBase>();
            // Only regions of the same kind, vertex or shape, are cleared, so selecting a vertex
            // handle keeps its shape selected.
            bool selectedVertex = RegionList[regionIndex].IsVertex;

            for (int index = 0; index < RegionList.Count; index++)
            {
                if (index == regionIndex)
                {
                    RegionList[index].IsSelected = true;
                    _startMovePosition = position;
                    _isDraggingRegion = true;
                }
                else
                {
                    RegionBase region = RegionList[index];
                    if (region.IsSelected && region.IsVertex == selectedVertex)
                    {
                        region.IsSelected = false;
                        previouslySelected.Add(region);
                    }
                }
            }

            if (previouslySelected.Count > 0)
            {
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Deselected, previouslySelected.ToArray());
            }

            // Selecting a vertex handle raises no Selected event; only shape selections are
            // reported.
            if (regionIndex >= 0 && regionIndex < RegionList.Count && !selectedVertex)
            {
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Selected, RegionList[regionIndex]);
            }

            return true;
        }

        #region IGridItemMouseHandler Members

        /// <summary>
        /// When false, the Alt shortcut in HandleMouseDown cannot switch Select or None into
        /// Create.
        /// </summary>
        private bool _isRedrawEnabled;

        public void SetIsRedrawEnabled(bool isEnabled)
        {
            _isRedrawEnabled = isEnabled;
        }


        /// <summary>
        /// Returns true when the click was used, so the caller can stop passing it to other layers.
        /// Input from other display layers and from other buttons is refused straight away.
        /// </summary>
        public bool HandleMouseDown(BelleRo.Globals.ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs)
        {
            if (topDisplayLayer != BelleRo.Globals.ImageDisplayLayer.Region)
            {
                return false;
            }

            if (eventArgs.ChangedButton != MouseButton.Left)
            {
                return false;
            }

            // All hit tests and region points use this converted point. Only _FinalizeMove works
            // from the raw mouse-up position.
            Point pixelCenterPosition = PixelPoint.PointToCenterPoint(position);

            bool allEvents = false;

            // Alt-click starts a new region of the last chosen type from Select or None without
            // calling StartRegionAction.
            if (_drawingMode != DrawingMode.Create)
            {
                if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
                {
                    if (_isRedrawEnabled)
                    {
                        if (_drawingMode == DrawingMode.Select || _drawingMode == DrawingMode.None)
                        {
                            _drawingMode = DrawingMode.Create;
                        }
                    }
                }
            }

            if (eventArgs.ChangedButton == MouseButton.Left)
            {
                // Each left press in pixel mode begins a new undo item, which records the pixel
                // image and region list for the action that follows.
                if (_usePixelDrawing && _pixelSetImageDrawing != null)
                {
                    _pixelUndoAndRedoItem = new PixelUndoAndRedoItem(_pixelSetImageDrawing, RegionList);
                    _pixelSetImageDrawing.SetUndoAndRedoItem(_pixelUndoAndRedoItem);
                }

                switch (_drawingMode)
                {
                    case DrawingMode.Create:
                        // Auto-find builds no region here; the handler is expected to call back,
                        // for example through CreateAutoRegion, to add the result.
                        if (_newRegionType == BelleRo.Globals.RegionType.AutoFind)
                        {
                            if (_handleAutoFindRegion != null)
                            {
                                _handleAutoFindRegion(pixelCenterPosition, _isAutoFindForDarkObjects);
                            }

                            _drawingMode = IsInContinuousCreationMode ? DrawingMode.Create : DrawingMode.Select;
                        }
                        else
                        {
                            // Pixel-set types go through _CreatePixelSetRegion, which returns null
                            // without a pixel image. That null is caught below and drops the mode
                            // back to Select.
                            switch (_newRegionType)
                            {
                                case BelleRo.Globals.RegionType.Line:
                                    _activeRegion = new LineRegion(_strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.Polygon:
                                    _activeRegion = new PolygonRegion(RegionFill.Enabled, _strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.Ellipse:
                                    _activeRegion = new EllipseRegion(RegionFill.Enabled, _strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.Rectangle:
                                    _activeRegion = new RectangleRegion(RegionFill.Enabled, _strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.Freehand:
                                    _activeRegion = new FreehandLineRegion(_strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.Multiline:
                                    _activeRegion = new MultilineRegion(_strokeThickness);
                                    break;
                                case BelleRo.Globals.RegionType.CutRegion:
                                    _activeRegion = this._CreatePixelSetRegion(PenType.Removal);
                                    break;
                                case BelleRo.Globals.RegionType.JoinRegion:
                                    _activeRegion = this._CreatePixelSetRegion(PenType.Drawing);
                                    break;
                                case BelleRo.Globals.RegionType.JoinType2Region:
                                    _activeRegion = this._CreatePixelSetRegion(PenType.Drawing2);
                                    break;
                                case BelleRo.Globals.RegionType.EraseRegion:
                                    _activeRegion = this._CreatePixelSetRegion(PenType.Erase);
                                    break;
                                case BelleRo.Globals.RegionType.ObjectAndBorderRegion:
                                    _activeRegion = this._CreatePixelSetRegion(PenType.ObjectAndBorder);
                                    break;
                                default:
                                    _activeRegion = new LineRegion(_strokeThickness);
                                    break;
                            }

                            if (_activeRegion == null)
                            {
                                _drawingMode = DrawingMode.Select;
                            }
                            else
                            {
                                _activeRegion.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                                _activeRegion.StartDrawing(pixelCenterPosition);
                                // The drawing is added to the group now so the region shows while
                                // it is being drawn, but it is added to RegionList only when it
                                // completes.
                                _sourceDrawingGroup.Children.Add(_activeRegion.RegionGeometryDrawing);
                                _drawingMode = DrawingMode.Creating;
                            }
                        }

                        // Runs for both auto-find and drawn regions, so a new region never starts
                        // next to an old selection.
                        _DeActiveAllRegions();

                        allEvents = true;
                        break;

                    case DrawingMode.Creating:
                        // A false result means the region needs more input, so it stays in
                        // Creating. A true result completes it here: it is listed and reported,
                        // and the mode returns to Select even in continuous mode.
                        if (!_activeRegion.DrawingMouseDown(pixelCenterPosition, eventArgs.ClickCount))
                        {
                            break;
                        }
                        
                        this._UpdateRegionList(_activeRegion);
                        _drawingMode = DrawingMode.Select;
                        allEvents = true;
                        _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, _activeRegion);
                        break;

                    case DrawingMode.Editing:
                        {
                            var toggleSelection = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

                            var regionUnderPoint = _GetRegionUnderPoint(pixelCenterPosition);

                            // A click on empty space removes the handles first. The click is then
                            // still handled as a selection below, now in Select mode.
                            if (regionUnderPoint < 0 && _editingVertices != null)
                            {
                                _editingVertices.Delete();
                                _drawingMode = DrawingMode.Select;
                            }

                            if (toggleSelection)
                            {
                                _HandleToggleClickOnRegion(regionUnderPoint, pixelCenterPosition);
                            }

                            else if (!this._HandleSelectClickOnRegion(regionUnderPoint, pixelCenterPosition))
                            {
                                if (_editingVertices != null)
                                {
                                    _editingVertices.Delete();
                                    _drawingMode = DrawingMode.Select;
                                }
                            }
                            allEvents = true;
                        }
                        break;

                    // With no regions, the click is left unhandled and false is returned.
                    case DrawingMode.Select:
                        if (RegionList.Count > 0)
                        {
                            bool toggleSelection = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

                            var regionUnderPoint = _GetRegionUnderPoint(pixelCenterPosition);

                            if (toggleSelection)
                            {
                                _HandleToggleClickOnRegion(regionUnderPoint, pixelCenterPosition);
                            }
                            else
                            {
                                var regionClicked = this._HandleSelectClickOnRegion(regionUnderPoint, pixelCenterPosition);
                                // Double-click: keep only the hit region selected and, when it and
                                // the manager are editable, switch to Editing with handles on it.
                                // It returns true whether or not a region was hit.
                                if (eventArgs.ClickCount == 2)
                                {
                                    if (regionUnderPoint >= 0 && regionUnderPoint < RegionList.Count)
                                    {
                                        bool remove(RegionBase region)
                                        {
                                            return RegionList[regionUnderPoint] != region;
                                        }

                                        foreach (RegionBase currentRegion in RegionList.Where
                                            (
                                             remove))
                                        {
                                            currentRegion.IsSelected = false;
                                        }

                                        if (AreRegionsEditable && RegionList[regionUnderPoint].IsEditable)
                                        {
                                            _drawingMode = DrawingMode.Editing;
                                            _editingVertices = new EditingVertices(this, RegionList[regionUnderPoint]);
                                        }
                                    }
                                }
                                else
                                {
                                    // A single click reports whether a region was hit, so a miss
                                    // reaches the layers below.
                                    return regionClicked;
                                }
                            }
                            allEvents = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return allEvents;
        }


        /// <summary>
        /// Returns null without a pixel image. The pen radius comes from the current PenSize, for
        /// example Medium gives 0.6.
        /// </summary>
        private PixelSetRegion _CreatePixelSetRegion(PenType penType)
        {
            return _pixelSetImageDrawing == null
                ? null
                : new PixelSetRegion(_pixelSetImageDrawing, penType, this._PenSizeToPixels(this.PenSize), _shouldExtendBorder);
        }

        /// <summary>
        /// Unknown values fall back to 0.5, the same as OnePixel.
        /// </summary>
        private double _PenSizeToPixels(PenSize penSize)
        {
            switch (penSize)
            {
                case PenSize.Thin:
                    return 0.2;
                case PenSize.Medium:
                    return 0.6;
                case PenSize.Thick:
                    return 2.0;
                case PenSize.OnePixel:
                    // 0.5 or less draws exactly one pixel per point, see PixelSetRegion._DrawPoint.
                    return 0.5;
                default:
                    return 0.5;
            }
        }

        public event EventHandler<RegionsUpdatedEventArgs> RegionsUpdated;

        /// <summary>
        /// Empty arrays are dropped, so callers can pass filtered results without checking them.
        /// </summary>
        private void _RaiseRegionsUpdatedEvent(RegionUpdatedType type, params RegionBase[] regions)
        {
            if (regions.Length > 0)
            {
                EventHandler<RegionsUpdatedEventArgs> temp = this.RegionsUpdated;
                if (temp != null)
                {
                    temp(this, new RegionsUpdatedEventArgs(type, regions));
                }
            }
        }

        public event EventHandler<EventArgs> RegionPixelDataChanged;

        private void _RaiseRegionPixelDataChangedEvent()
        {
            EventHandler<EventArgs> temp = this.RegionPixelDataChanged;
            if (temp != null)
            {
                temp(this, new EventArgs());
            }
        }

        /// <summary>
        /// Lets other types in the assembly raise RegionPixelDataChanged, which is otherwise
        /// private.
        /// </summary>
        internal void NotifyPixelDataChange()
        {
            _RaiseRegionPixelDataChangedEvent();
        }


        /// <summary>
        /// Deleting a shape also removes every entry whose SourceRegion is that shape, so its
        /// vertex handles go with it. When notification is on, the event lists only the shape
        /// itself.
        /// </summary>
        private void _DeleteRegionByIndex(int regionIndex, bool raiseNotification)
        {
            if (regionIndex >= 0 && regionIndex < RegionList.Count)
            {
                var regionToRemove = RegionList[regionIndex];

                var removedRegions = new List<RegionBase>() {regionToRemove};

                if (regionToRemove.IsVertex == false)
                {
                    bool where(RegionBase region)
                    {
                        return (region != null && region.SourceRegion == regionToRemove);
                    }
                    removedRegions.AddRange
                        (
                        RegionList.Where
                            (where));
                }

                // The drawing is removed as well as the list entry. Otherwise it would stay
                // visible in RegionList's image.
                foreach (RegionBase region in removedRegions)
                {
                    _sourceDrawingGroup.Children.Remove(region.RegionGeometryDrawing);
                    RegionList.Remove(region);
                }

                if (raiseNotification)
                {
                    this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Deleted, regionToRemove);
                }
            }
        }

        public void DeleteRegionByIndex(int regionIndex)
        {
            this._DeleteRegionByIndex(regionIndex, true);
        }

        /// <summary>
        /// Walks backwards so that removing one entry does not shift the indices still to be
        /// visited. All deletions are then reported together in one Deleted event.
        /// </summary>
        public void DeleteSelectedRegions()
        {
            var removedRegions = new List<RegionBase>();

            for (int index = RegionList.Count - 1; index >= 0; index--)
            {
                RegionBase region = RegionList[index];

                if (region.IsSelected)
                {
                    this._DeleteRegionByIndex(index, false);

                    removedRegions.Add(region);
                }
            }

            _RaiseRegionsUpdatedEvent(RegionUpdatedType.Deleted, removedRegions.ToArray());
        }

        /// <summary>
        /// Two passes from the top (last) entry down. An exact hit on any region beats a hit on
        /// another region's widened outline, even one drawn above it. Returns -1 on a miss.
        /// </summary>
        private int _GetRegionUnderPoint(Point position)
        {
            for (int index = RegionList.Count - 1; index >= 0; index--)
            {
                if (RegionList[index].IsPointOnRegion(position))
                {
                    return index;
                }
            }

            for (int index = RegionList.Count - 1; index >= 0; index--)
            {
                if (RegionList[index].IsPointOnWidenedPath(position))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Includes selected vertex handles; nothing is raised when no region is selected.
        /// </summary>
        private void _NotifyRegionMove()
        {
            this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Moved, this.RegionList.Where(region => region.IsSelected).ToArray());
        }

        /// <summary>
        /// Applies the move that HandleMouseDrag previewed only as a render transform. A release at
        /// the start point changes nothing.
        /// </summary>
        private void _FinalizeMove(Point position)
        {
            if (position != _startMovePosition)
            {
                // Rounding to whole units keeps region points on the same pixel grid. Example: a
                // start at 10.5 and a release at 13.2 gives 2.7, rounded to 3. Math.Round rounds
                // halves to even, so 2.5 gives 2.
                var xoffset = Math.Round((position.X - _startMovePosition.X));
                var yoffset = Math.Round((position.Y - _startMovePosition.Y));

                var offset = new Vector(xoffset, yoffset);

                // Editing moves vertex handles and Select moves shapes, so selected regions of the
                // other kind are not shifted.
                var shouldVertexBeMoved = this._drawingMode == DrawingMode.Editing;

                bool where(RegionBase region)
                {
                    return region.IsSelected && region.IsVertex == shouldVertexBeMoved;
                }

                foreach (RegionBase region in RegionList.Where(
                    where
                    ))
                {
                    // The preview transform is removed before the real offset is applied;
                    // otherwise the move would be shown twice.
                    region.RegionGeometryDrawing.Geometry.Transform = null;
                    region.ApplyOffset(offset);
                }

                this._NotifyRegionMove();
            }
        }

        /// <summary>
        /// Completes region drawing and drags. Returns false when nothing here used the release.
        /// </summary>
        public bool HandleMouseUp(BelleRo.Globals.ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs)
        {

            if (topDisplayLayer != BelleRo.Globals.ImageDisplayLayer.Region)
            {
                return false;
            }

            if (eventArgs.ChangedButton != MouseButton.Left)
            {
                return false;
            }

            Point pixelCenterPosition = PixelPoint.PointToCenterPoint(position);

            switch (_drawingMode)
            {
                // Unlike a mouse-down completion, completion on mouse-up keeps Create in
                // continuous mode and, in pixel mode, stores the undo item started on mouse-down.
                case DrawingMode.Creating:
                    if (_activeRegion.DrawingMouseUp(pixelCenterPosition))
                    {
                        this._UpdateRegionList(_activeRegion);
                        _drawingMode = IsInContinuousCreationMode ? DrawingMode.Create : DrawingMode.Select;
                        this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, _activeRegion);
                        if (_usePixelDrawing && _pixelSetImageDrawing != null)
                        {
                            UndoAndRedoItemHistory.AddItem(_pixelUndoAndRedoItem);
                        }
                    }
                    break;

                case DrawingMode.Editing:
                case DrawingMode.Select:
                    if (RegionList.Count == 0)
                    {
                        return false;
                    }
                    // Without an active drag, for example after Space, the release is left for
                    // other handlers.
                    if (_isDraggingRegion)
                    {
                        this._FinalizeMove(position);
                        _isDraggingRegion = false;
                    }
                    else
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The converted point is passed on, and HandleMouseDrag converts it once more.
        /// </summary>
        public bool HandleMouseMove(BelleRo.Globals.ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs)
        {
            if (topDisplayLayer != BelleRo.Globals.ImageDisplayLayer.Region)
            {
                return false;
            }

            Point pixelCenterPosition = PixelPoint.PointToCenterPoint(position);

            return HandleMouseDrag(topDisplayLayer, pixelCenterPosition, eventArgs);
        }

        /// <summary>
        /// Space cancels the drag so that the next mouse-up applies no move. Delete removes the
        /// selected regions, or every region when Shift is held.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs eventArgs)
        {
            bool handled = false;

            switch (eventArgs.Key)
            {
                case Key.Space:
                    _isDraggingRegion = false;
                    break;

                case Key.Delete:

                    bool deleteAll = (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));

                    if (deleteAll)
                    {
                        ClearAllRegions();
                    }
                    else
                    {
                        DeleteSelectedRegions();
                    }

                    handled = true;

                    break;

                default:
                    break;
            }

            return handled;
        }

        /// <summary>
        /// Drops a region still being drawn, together with its drawing, and removes any vertex
        /// handles. Whatever the previous mode, the result is Select.
        /// </summary>
        public void OutsideClick()
        {
            if (_drawingMode == DrawingMode.Creating)
            {
                _sourceDrawingGroup.Children.Remove(_activeRegion.RegionGeometryDrawing);
                RegionList.Remove(_activeRegion);
            }

            if (_drawingMode == DrawingMode.Editing)
            {
                if (_editingVertices != null)
                {
                    this._editingVertices.Delete();
                }
            }

            _drawingMode = DrawingMode.Select;
        }


        #region Mouse Cursor

        /// <summary>
        /// Crosshairs while a region is pending or being drawn; every other mode uses the standard
        /// cursor.
        /// </summary>
        public DVCursorType DVCursor
        {
            get
            {
                switch (_drawingMode)
                {
                    case DrawingMode.Create:
                    case DrawingMode.Creating:
                        return DVCursorType.RegionCrossHairs;

                    default:
                        return DVCursorType.Standard;
                }
            }
        }


        #endregion Mouse Cursor

        /// <summary>
        /// Returns true when a move fed the active region or previewed a drag. In Select and
        /// Editing, nothing happens without a held left button and an armed drag.
        /// </summary>
        public bool HandleMouseDrag(BelleRo.Globals.ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs)
        {
            if (topDisplayLayer != BelleRo.Globals.ImageDisplayLayer.Region)
            {
                return false;
            }

            MouseWheelEventArgs mouseWheelEventArgs = eventArgs as MouseWheelEventArgs;

            FreehandLineRegion freehandActiveRegion = _activeRegion as FreehandLineRegion;
            PolygonRegion polygonActiveRegion = _activeRegion as PolygonRegion;

            // Wheel events are refused while the last active region is a freehand line or polygon,
            // so zooming does not disturb drawing them.
            if (mouseWheelEventArgs != null && (freehandActiveRegion != null || polygonActiveRegion != null))
            {
                return false; // don't zoom if drawing polyline or freehand line
            }

            Point pixelCenterPosition = PixelPoint.PointToCenterPoint(position);

            switch (_drawingMode)
            {
                case DrawingMode.Creating:
                    _activeRegion.DrawingMouseMove(pixelCenterPosition);
                    break;

                case DrawingMode.Editing:
                case DrawingMode.Select:

                    // An empty list is skipped unless _updateCursor asks for one pass; the flag is
                    // cleared after that pass.
                    if (RegionList.Count == 0 && (!_updateCursor))
                    {
                        return false;
                    }
                    _updateCursor = false;

                    // The preview uses a TranslateTransform from the drag start, so the geometry
                    // itself is unchanged until _FinalizeMove. Example: start (10,10) and pointer
                    // (14.6,10) gives a shift of 5,0.
                    if (eventArgs.LeftButton == MouseButtonState.Pressed && _isDraggingRegion)
                    {
                        double xoffset = Math.Round((position.X - _startMovePosition.X));
                        double yoffset = Math.Round((position.Y - _startMovePosition.Y));

                        TranslateTransform transform = new TranslateTransform(xoffset, yoffset);

                        var shouldVertexBeMoved = this._drawingMode == DrawingMode.Editing;

                        bool where(RegionBase region)
                        {
                            return region.IsSelected;
                        }

                        foreach (RegionBase region in RegionList.Where
                            (
                            where))
                        {
                            if (region.IsVertex == shouldVertexBeMoved)
                            {
                                region.RegionGeometryDrawing.Geometry.Transform = transform;
                            }
                            // Every selected VertexDisplay refreshes its position, including
                            // handles that were not moved this time.
                            VertexDisplay verticies = region as VertexDisplay;
                            if (verticies != null)
                            {
                                verticies.UpdatePosition();
                            }
                        }
                        this._NotifyRegionMove();
                    }

                    else
                    {
                        return false;
                    }
                    break;

                default:
                    return false;
            }

            return true;
        }

        #endregion IGridItemMouseHandler Members

        #region Methods 

        /// <summary>
        /// Builds the line on the AppContext thread, draws it, lists it and reports it as Created.
        /// </summary>
        public void CreateLineRegion(double x1, double y1, double x2, double y2)
        {
            void createLineRegion()
            {
                var line = new LineRegion(_strokeThickness, x1, y1, x2, y2);
                line.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                _sourceDrawingGroup.Children.Add(line.RegionGeometryDrawing);

                this._UpdateRegionList(line);
                this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, line);
            }

            AppContext.Invoke(new Action(createLineRegion));
        }

        /// <summary>
        /// Returns 0 when the region limit is reached. Negative radii throw before anything is
        /// created.
        /// </summary>
        public int CreateEllipseRegion(double centerX, double centerY, double radiusX, double radiusY)
        {
            if (!_ValidateRegionLimit())
            {
                return 0;
            }

            if (radiusX < 0.0)
            {
                throw new ArgumentOutOfRangeException("radiusX");
            }

            if (radiusY < 0.0)
            {
                throw new ArgumentOutOfRangeException("radiusY");
            }

            void createEllipseRegion()
            {
                var ellipse = new EllipseRegion(RegionFill.Enabled, _strokeThickness, centerX, centerY, radiusX, radiusY);
                ellipse.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                _sourceDrawingGroup.Children.Add(ellipse.RegionGeometryDrawing);

                _UpdateRegionList(ellipse);
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, ellipse);
            }

            AppContext.Invoke(new Action(createEllipseRegion));
            // After the invoke this is the new ellipse's index, provided AppContext.Invoke ran the
            // action before returning.
            return RegionList.Count - 1;
        }

        /// <summary>
        /// Negative sizes throw; a full region list returns without creating anything or reporting.
        /// </summary>
        public void CreateRectangleRegion(double x, double y, double width, double height)
        {
            if (!_ValidateRegionLimit())
            {
                return;
            }

            if (width < 0.0)
            {
                throw new ArgumentOutOfRangeException("width");
            }

            if (height < 0.0)
            {
                throw new ArgumentOutOfRangeException("height");
            }

            void createRectangleRegion()
            {
                var rectangle = new RectangleRegion(
                    RegionFill.Enabled,
                    _strokeThickness,
                   x,
                   y,
                   width,
                   height
                );

                rectangle.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                _sourceDrawingGroup.Children.Add(rectangle.RegionGeometryDrawing);

                _UpdateRegionList(rectangle);
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, rectangle);
            }

            AppContext.Invoke(new Action(createRectangleRegion));
        }

        /// <summary>
        /// Out-of-range indices are ignored. The id is not checked for duplicates; GetIndexFromId
        /// returns the first match.
        /// </summary>
        public void SetRegionId(int regionIndex, int suppliedId)
        {
            if (regionIndex >= 0 && regionIndex < RegionList.Count)
            {
                RegionList[regionIndex].SuppliedId = suppliedId;
            }
        }

        /// <summary>
        /// Linear search; returns -1 when no region carries the id.
        /// </summary>
        public int GetIndexFromId(int id)
        {
            var index = 0;
            var foundIndex = -1;

            foreach (RegionBase region in RegionList)
            {
                if (region.SuppliedId == id)
                {
                    foundIndex = index;
                    break;
                }
                index++;
            }

            return foundIndex;
        }

        /// <summary>
        /// Sets the outline colours and the fill for one region; an index out of range does
        /// nothing.
        /// </summary>
        public void SetRegionColors(int regionIndex, Color selectedColor, Color unselectedColor, Color highlightColor, RegionFill regionFill, Color fillColor)
        {
            if (regionIndex >= 0 && regionIndex < RegionList.Count)
            {
                RegionList[regionIndex].SetColors(selectedColor, unselectedColor, highlightColor);
                RegionList[regionIndex].SetFillColor(regionFill, fillColor);
            }
        }

        /// <summary>
        /// Replaces every region with one polygon per object. The loop stops at the first object
        /// refused by the region limit, so later objects are skipped.
        /// </summary>
        public void ConvertObjectsToPolygonRegions(Dictionary<int, ObjectSegmentation> objects)
        {
            if (objects == null)
            {
                throw new ArgumentNullException("objects");
            }

            this.ClearAllRegions();

            foreach (KeyValuePair<int, ObjectSegmentation> item in objects)
            {
                if (this.ConvertObjectToRegion(item.Value) < 0)
                {
                    break;
                }
            }

            // Resets the mode directly, without removing vertex handles.
            _drawingMode = DrawingMode.Select;
        }

        /// <summary>
        /// Returns the new polygon's index, or -1 when the region limit stops creation. Null input
        /// throws.
        /// </summary>
        public int ConvertObjectToRegion(ObjectSegmentation objectSegmentation)
        {
            if (objectSegmentation == null)
            {
                throw new ArgumentNullException("objectSegmentation");
            }

            if (!_ValidateRegionLimit())
            {
                return -1;
            }

            // The contour comes from the object's run list of the Object segmentation type; the
            // polygon gets no measurements.
            Collection<Point> vertexes = MorphometryCalculations.CalculateObjectContourVertexes(objectSegmentation.GetFeatureRunList(SegmentationType.Object));
            this.CreatePolygonRegion(vertexes, null);

            return RegionList.Count - 1;
        }

        #region auto find (threshold) 

        /// <summary>
        /// Returns the pixel-set mask only when the pixel image matches the current source size;
        /// otherwise it returns a zeroed Pixels16 of the source size, so callers always receive a
        /// mask.
        /// </summary>
        internal BelleRo.Utilities.Image.Pixels GeneratePixelSetMask()
        {
            Pixels mask = null;

            if (_usePixelDrawing && _pixelSetImageDrawing != null)
            {
                if (_pixelSetImageDrawing.Width == this.SourcePixelsWidth && _pixelSetImageDrawing.Height == this.SourcePixelsHeight)
                {
                    mask = _pixelSetImageDrawing.GenerateMask();
                }
            }

            if (mask == null)
            {
                mask = new Pixels16(this.SourcePixelsWidth, this.SourcePixelsHeight);
                PixelOperations.ZeroPixels(mask);
            }

            return mask;
        }

        /// <summary>
        /// Paints an auto-found object into the shared pixel image as one undoable step that wraps
        /// the caller's threshold undo data. Without a pixel image it does nothing.
        /// </summary>
        public void CreateAutoObjectDrawing(IList<Point> polygonVertexes, Point position, RegionMeasurementData measurementData, IUndoAndRedoItem thresholdUndoRedoData)
        {
            if (_pixelSetImageDrawing == null)
            {
                return;
            }

            _pixelUndoAndRedoItem = new PixelUndoAndRedoItem(_pixelSetImageDrawing, thresholdUndoRedoData, RegionList);

            _pixelSetImageDrawing.SetUndoAndRedoItem(_pixelUndoAndRedoItem);

            // Always uses the Medium pen, whatever PenSize is set to.
            var pixelSetRegion = new PixelSetRegion(_pixelSetImageDrawing, PenType.ObjectAndBorder, this._PenSizeToPixels(BelleRo.NX.DataVisualizationControls.PenSize.Medium), _shouldExtendBorder);

            if (measurementData != null)
            {
                pixelSetRegion.CreateMeasurements(measurementData.RegionLength, measurementData.RegionBreadth, measurementData.IntensityAboveBackground);
            }

            pixelSetRegion.DrawAutoFindObject(polygonVertexes, position);

            // No drawing is added to the group, because the region paints into the pixel image
            // that is already shown.
            _UpdateRegionList(pixelSetRegion);
            UndoAndRedoItemHistory.AddItem(_pixelUndoAndRedoItem);

            _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, pixelSetRegion);
        }

        /// <summary>
        /// Handles an auto-find result. In continuous mode the previous region is deselected first,
        /// so only the newest result is shown as selected.
        /// </summary>
        public void CreateAutoRegion(IList<Point> polygonVertexes, Point position, RegionMeasurementData measurements)
        {
            if (!_ValidateRegionLimit())
            {
                return;
            }

            RegionBase previousRegion;

            if (IsInContinuousCreationMode && RegionList.Count > 0)
            {
                previousRegion = RegionList[RegionList.Count - 1];
                if (previousRegion.IsSelected)
                {
                    previousRegion.IsSelected = false;
                    this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Deselected, previousRegion);
                    RegionList[RegionList.Count - 1].IsSelected = false; // just deselected above but seems to be needed as well- else will cause an error
                }
            }

            // Without a contour, a placeholder ellipse with radius 10 is placed at the clicked
            // point.
            if (polygonVertexes == null)
            {
                this.CreateEllipseRegion(position.X, position.Y, 10, 10);
            }
            else
            {
                this.CreatePolygonRegion(polygonVertexes, measurements);
            }

            // Reads the last entry, the region just created when creation ran before returning. It
            // raises Selected without setting IsSelected.
            previousRegion = RegionList[RegionList.Count - 1];
            this._RaiseRegionsUpdatedEvent(RegionUpdatedType.Selected, previousRegion);
           
        }

        #endregion (threshold) 

        /// <summary>
        /// A full region list returns silently. The optional measurement data is attached before
        /// the polygon is listed and reported.
        /// </summary>
        public void CreatePolygonRegion(IList<Point> vertexes, RegionMeasurementData measurementData)
        {
            if (!_ValidateRegionLimit())
            {
                return;
            }

            void createPolygonRegion()
            {
                var polygon = new PolygonRegion(RegionFill.Enabled, _strokeThickness, vertexes);
                if (measurementData != null)
                {
                    polygon.CreateMeasurements(measurementData.RegionLength, measurementData.RegionBreadth, measurementData.IntensityAboveBackground);
                }

                polygon.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                _sourceDrawingGroup.Children.Add(polygon.RegionGeometryDrawing);

                _UpdateRegionList(polygon);
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, polygon);
            }

            AppContext.Invoke(new Action(createPolygonRegion));
        }

        /// <summary>
        /// Every route that adds a region passes through here, so the current pixel undo item can
        /// record what was added.
        /// </summary>
        private void _UpdateRegionList(RegionBase region)
        {
            RegionList.Add(region);
            if (_pixelUndoAndRedoItem != null)
            {
                _pixelUndoAndRedoItem.SetRegion(region);
            }
        }

        /// <summary>
        /// Creation is refused only once the count exceeds the limit, so a list of exactly 10000
        /// entries still accepts one more. The warning carries the limit as culture-independent
        /// text.
        /// </summary>
        private bool _ValidateRegionLimit()
        {
            if (RegionList.Count > _RegionCountLimit)
            {
                s_notificationHelper.Warning(2200, Convert.ToString(_RegionCountLimit, CultureInfo.InvariantCulture));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an open multi-segment line from the given points, with the same limit check and
        /// notification as the other shapes.
        /// </summary>
        public void CreateMultilineRegion(IList<Point> vertexes)
        {
            if (!_ValidateRegionLimit())
            {
                return;
            }

            void createMultilineRegion()
            {
                var multiline = new MultilineRegion(_strokeThickness, vertexes);

                multiline.SetColors(_selectedColor, _unselectedColor, _highLightColor);
                _sourceDrawingGroup.Children.Add(multiline.RegionGeometryDrawing);

                _UpdateRegionList(multiline);
                _RaiseRegionsUpdatedEvent(RegionUpdatedType.Created, multiline);
            }

            AppContext.Invoke(new Action(createMultilineRegion));
        }

        /// <summary>
        /// Refills the collection with one hidden value per non-vertex region, in list order, each
        /// holding that region's LineLength.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void GenerateRegionLineLengthMeasurement(CollectionParameter<ValueParameter<double>> regionLineLengthMeasurement)
        {
            regionLineLengthMeasurement.Clear();
            var regionList = this.GetMeasurementRegionList();
            foreach (RegionBase region in regionList)
            {
                // Each value gets a new GUID string as its name, so entries never clash.
                var newMeasurementValue = ValueParameter<double>.Create(null, Guid.NewGuid().ToString(), string.Empty, string.Empty, 0.0);
                newMeasurementValue.SetIsVisible(false);
                var value = region.LineLength;
                newMeasurementValue.SetValue(value);

                regionLineLengthMeasurement.Add(newMeasurementValue);
            }
        }

        #endregion Methods 

        #region IDisposable Members

        /// <summary>
        /// The finalizer path only marks the object as disposed; it does not touch the pixel image,
        /// because that is a managed object.
        /// </summary>
        ~RegionManager()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _alreadyDisposed;

        /// <summary>
        /// Runs once. The pixel image is disposed only on an explicit Dispose in pixel mode.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (_usePixelDrawing)
            {
                if (isDisposing && _pixelSetImageDrawing != null)
                {
                    _pixelSetImageDrawing.Dispose();
                }
            }

            _alreadyDisposed = true;
        }

        #endregion IDisposable Members

        /// <summary>
        /// Creates one VertexDisplay per point, numbered from 0 in input order and linked to
        /// sourceRegion, so _DeleteRegionByIndex can remove them with their shape. Each handle is
        /// drawn and listed.
        /// </summary>
        internal IEnumerable<VertexDisplay> CreateVertexes(IEnumerable<Point> points, RegionBase sourceRegion)
        {
            var result = new List<VertexDisplay>();
            void create()
            {
                var index = 0;
                foreach (var position in points)
                {
                    var vertexDisplay = new VertexDisplay(position, sourceRegion, index);
                    _sourceDrawingGroup.Children.Add(vertexDisplay.RegionGeometryDrawing);
                    _UpdateRegionList(vertexDisplay);
                    result.Add(vertexDisplay);
                    index++;
                }
            }

            // The result list is filled inside the invoked action, so it is complete on return
            // only if AppContext.Invoke runs the action before returning.
            AppContext.Invoke(new Action(create));
            return result;
        }
    }
}
