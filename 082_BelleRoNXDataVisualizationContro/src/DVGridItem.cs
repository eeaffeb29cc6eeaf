using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using System.Windows;
using System.Windows.Threading;

using BelleRo.ErrorHandling;
using BelleRo.StatusOutput;
using BelleRo.Globals;
using BelleRo.Measurement;
using BelleRo.CacheManager;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// This class represents one image tile in the visualization.  It is 
    /// designed to be rendered into a cell on the visualization grid.
    /// </summary>
    public class DVGridItem : GridDisplayItem, IDisposable
    {
        #region Statics

        /// <summary>
        /// Static lock object for multithreading static access.
        /// </summary>
        private static readonly object s_wpfDisplayMemoryLock = new object();

        #endregion Statics

        #region Constants

        /// <summary>
        /// Facility name used for notifications.
        /// </summary>
        private const string _ResourceFacilityName = "Global Configuration";

        /// <summary>
        /// Static reference to a notification helper.
        /// </summary>
        private static readonly NotificationHelper s_notification = new NotificationHelper(_ResourceFacilityName);

        /// <summary>
        /// Static logger
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DVGridItem));

        #endregion Constants

        #region Fields

        /// <summary>
        /// A call to begin the asychronous loding of the pixels if its set by the parameterless constructor
        /// </summary>
        private readonly Action<PlaneLocation, Action<object, Pixels, Exception>, object> _requestRenderedPixelsCallback;

        /// <summary>
        /// A call to load the Threshold Pixels
        /// </summary>
        private readonly Action<PlaneLocation, Action<object, Pixels, Exception>, object> _requestThresholdPixelsCallback;

        /// <summary>
        /// A call to begin the asychronous loding of the segmentation pixels if its set by the 
        /// parameterless constructor.
        /// </summary>
        private readonly Action<PlaneLocation, Action<object, PlaneSegmentation, Exception>, object> _requestRenderedSegmentationCallback;

        /// <summary>
        /// A callback to load the results rendering.
        /// </summary>
        private readonly Action<PlaneLocation, Action<object, Pixels, Exception>, object> _requestResultPixelsCallback;

        /// <summary>
        /// A callback to request a data table from the view.
        /// </summary>
        private readonly Func<System.Data.DataTable> _requestMeasurementCallback;

        /// <summary>
        /// Reference to resgion manager to notify of pixel data change
        /// </summary>
        private readonly RegionManager _regionManager;

        /// <summary>
        /// Local immutable rendering reference to the loaded display image
        /// </summary>
        private Pixels _imagePixels;

        /// <summary>
        /// Local immutable rendering reference to the display image where each pixe
        /// is assigned a value of -1, 0 or 1 depending how it compares to the set 
        /// thresholds.
        /// </summary>
        private Pixels _thresholdPixels;

        /// <summary>
        /// Local immutable rendering reference to the loaded segmentation image
        /// </summary>
        private Pixels _segmentationPixels;

        /// <summary>
        /// Local immutable rendering reference to the loaded result image (if given)
        /// </summary>
        private Pixels _resultPixels;

        /// <summary>
        /// Local pixel memory cached on the object
        /// </summary>
        private long _localPixelBytes;

        /// <summary>
        /// The current state of the display image.  A hit for this property should
        /// always cause a UI update because it is a dependency property.
        /// </summary>
        private DVGridItemPixelsState _pixelsState;

        /// <summary>
        /// The current state of the segmentation image.  A hit for this property should
        /// always cause a UI update because it is a dependency property.
        /// </summary>
        private DVGridItemSegmentationState _segmentationState;

        /// <summary>
        /// The current state of the result image.  A hit for this property should
        /// always cause a UI update because it is a dependency property.
        /// </summary>
        private DVGridItemPixelsState _resultState;

        /// <summary>
        /// Local immutable rendering reference to the PlaneSegmentation.
        /// </summary>
        private PlaneSegmentation _planeSegmentation;

        /// <summary>
        /// Is this object currently visible in the display pane..
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// For future use, if this is true, that means the most recent click on a segmentation
        /// generated by attempting to raise the segmentation objects.
        /// </summary>
        bool _isMostRecentClickOnSegmentation = false;

        /// <summary>
        /// The current state of the threshold image.  A hit for this property should
        /// always cause a UI update because it is a dependency property.
        /// </summary>
        private DVGridItemThresholdPixelsState _thresholdPixelState;

        /// <summary>
        /// This is a hint to the backend data fetching apparatus as to what data needs
        /// to be pulled for the item
        /// </summary>
        private object _pixelHint;

        /// <summary>
        /// This is a hint to the backend data fetching apparatus as to what segmentation to load for the item.
        /// </summary>
        private object _segmentationHint;

        /// <summary>
        /// A hint to the backend data apparatus on how to obtain the threshold pixels.
        /// </summary>
        private object _thresholdHint;

        /// <summary>
        /// The hint for obtaining the result pixels.
        /// </summary>
        private object _resultHint;

        /// <summary>
        /// Record a callback that needs to be issued by any asynchronus loading activities.
        /// </summary>
        private LoadingCompleted _loadingCompleted;

        /// <summary>
        /// The display memory used by WPF that needs to be removed from the internal used memory count.
        /// </summary>
        private static long s_wpfDisplayMemoryBytesToFree;

        /// <summary>
        /// Max. Display memory
        /// </summary>
        static long s_displayMaximumMemoryUsageBytes = 0;

        /// <summary>
        /// Memory reserved for WPF display usage (freeze of pixels), to protect against out of display memory exception.
        /// </summary>
        static long s_reservedMemoryForWpfBytes;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// This indicates the the most recent click on the grid item generated a request to raise the
        /// selected segmentation object.
        /// </summary>
        public bool IsMostRecentClickOnSegmentation
        {
            get { return _isMostRecentClickOnSegmentation; }
            set
            {
                _isMostRecentClickOnSegmentation = value;
                RaisePropertyChangedEvent("IsMostRecentClickOnSegmentation");
            }
        }

        /// <summary>
        /// This indicates that a click notification of the segmentation item should be triggered but no
        /// actual generation of the selection set should be created.
        /// </summary>
        public Boolean IsClickNotifyingWithoutSelection { get; set; }

        /// <summary>
        /// The rendered display image, this is a 16 bit luminence image
        /// </summary>
        public override Pixels ImagePixels
        {
            get { return _imagePixels; }
            protected set
            {
                if (_imagePixels != value)
                {
                    if (_imagePixels != null)
                    {
                        // The old image is taken off the memory counter and released before the
                        // new one is stored. The new one is held and counted only if it is not
                        // null, so every assignment keeps the counter equal to the images
                        // currently held.
                        _RemovePixelsFromMemoryCounter(_imagePixels.MemoryConsumptionInBytes);
                        _imagePixels.Release();
                    }

                    _imagePixels = value;

                    if (_imagePixels != null)
                    {
                        _imagePixels.Hold();
                        _AddPixelsToMemoryCounter(_imagePixels.MemoryConsumptionInBytes);
                    }
                    else
                    {
                        // Clearing the display image also drops the threshold image, because the
                        // threshold image is derived from it.
                        ThresholdPixels = null;
                    }

                    RaisePropertyChangedEvent(@"ImagePixels");
                }
            }
        }

        public override Int32 PixelWasClicked(Point pixelPosition)
        {
            // This is reset on every click, so it stays true only when a segmentation object was
            // hit and the selection step was reached.
            IsMostRecentClickOnSegmentation = false;

            Int32 value = 0;

            if (null == this.PlaneSegmentation)
            {
                return value;
            }

            System.Data.DataTable dataTable = null != _requestMeasurementCallback ? _requestMeasurementCallback() : null;

            if (null == dataTable)
            {
                return value;
            }

            bool clearAllSelections = false;

            HashSet<Int32> deSelectedList = new HashSet<Int32>();
            HashSet<Int32> newSelectedList = new HashSet<Int32>();

            // The value returned is the object ID under the pixel. Zero or less means no object,
            // and then the click ends without changing any selection.
            value = this.PlaneSegmentation.GetIdOfObjectFromPixel((Int32)pixelPosition.X, (Int32)pixelPosition.Y);

            // In notify-only mode the ID is returned but no table rows or overlay are changed.
            // IsMostRecentClickOnSegmentation stays false.
            if (IsClickNotifyingWithoutSelection)
            {
                return value;
            }

            bool isCtrPressed = System.Windows.Input.ModifierKeys.Control ==
                                System.Windows.Input.Keyboard.Modifiers;
            if (value <= 0)
            {
                return value;
            }

            this.IsMostRecentClickOnSegmentation = true;

            // A plain click first clears IsSelected on every row in the table, not just rows on
            // this plane. It then selects the clicked object and publishes a clear-all event.
            if (false == isCtrPressed)
            {
                var isSelectedIndex = dataTable.Columns.IndexOf(DataTableColumnName.IsSelected);
                var selectRows = dataTable.AsEnumerable().Where(row => Convert.ToBoolean(row[isSelectedIndex], System.Globalization.CultureInfo.InvariantCulture));
                foreach (var row in selectRows)
                {
                    row[DataTableColumnName.IsSelected] = false;
                }
                clearAllSelections = true;
            }
            _SelectObject(dataTable, value, isCtrPressed, deSelectedList, newSelectedList, clearAllSelections);

            return value;
        }

        private void _SelectObject(System.Data.DataTable dataTable, Int32 clickedObjectId, Boolean isCtrPressed,
            ISet<Int32> deSelectedList, ISet<Int32> newSelectedList, bool clearAllSelections)
        {
            var selectedRowIndex = this._GetDataTableRowIndexFromSegmentationObjectID(dataTable, clickedObjectId);
            int isSelectedColumnIndex = dataTable.Columns.IndexOf(DataTableColumnName.IsSelected);
            if (selectedRowIndex >= 0)
            {
                // With Ctrl held, clicking an already selected object deselects it. Clicking an
                // unselected object selects it with or without Ctrl. A plain click on an object
                // that is already selected leaves the row unchanged; the earlier clear has already
                // set it false, so it is selected again.
                if (isCtrPressed && (bool)(dataTable.Rows[selectedRowIndex][isSelectedColumnIndex]))
                {
                    dataTable.Rows[selectedRowIndex][isSelectedColumnIndex] = false;
                    deSelectedList.Add(selectedRowIndex);
                }
                else if(!(bool)(dataTable.Rows[selectedRowIndex][isSelectedColumnIndex]))
                {
                    dataTable.Rows[selectedRowIndex][isSelectedColumnIndex] = true;
                    newSelectedList.Add(selectedRowIndex);
                }
            }

            // No event is published and the overlay is not redrawn when nothing changed. This
            // happens on a Ctrl-click whose object has no table row.
            if (clearAllSelections || deSelectedList.Count != 0 || newSelectedList.Count != 0)
            {
                var eventArgs = clearAllSelections ? DataTableSelectionChangedParameters.CreateClearAllSelectionsParameters(this, dataTable, newSelectedList) :
                    DataTableSelectionChangedParameters.CreateTableSelectionParameters(this, dataTable, deSelectedList, newSelectedList);
                GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(eventArgs);
              
                // Passing !isCtrPressed lets a plain click clear the other selected objects in the
                // segmentation as well. A Ctrl-click toggles only the clicked object.
                this.PlaneSegmentation.InvertObjectSelectionState(clickedObjectId, !isCtrPressed);
                // Setting null first makes the next assignment pass the inequality check and raise
                // the change event. This holds even if GetSegmentationDisplayPixels returns the
                // same instance, and the overlay then redraws with the new selection.
                this.SegmentationPixels = null; // Reset the segmentation pixel to allow update change
                this.SegmentationPixels = this.PlaneSegmentation.GetSegmentationDisplayPixels();
            }
        }

        /// <summary>
        /// Finds the data table row of a segmentation object on this item's plane.
        /// </summary>
        /// <param name="dataTable">The measurement data table.</param>
        /// <param name="id">The segmentation object ID to look up.</param>
        /// <returns>The row index, or -1 if no row matches.</returns>
        private Int32 _GetDataTableRowIndexFromSegmentationObjectID(System.Data.DataTable dataTable, Int32 id)
        {
            if (dataTable == null || dataTable.Rows.Count <= 0 ||
                !dataTable.Columns.Contains(BelleRo.Measurement.DbConstants.SegmentationObjectId.Name))
            {
                return -1;
            }
                
            // Only the first row decides which ID column is used. If its SegmentationObjectId is
            // null, the ObjectId column is matched for every row.
            var columnName = dataTable.Rows[0][BelleRo.Measurement.DbConstants.SegmentationObjectId.Name] == DBNull.Value ? 
                BelleRo.Measurement.DbConstants.ObjectId.Name : BelleRo.Measurement.DbConstants.SegmentationObjectId.Name;

            // The filter limits the match to this tile's time, z and stage step, because the same
            // object ID can appear on other planes. Only the first matching row is used.
            String selectClause = String.Format(CultureInfo.InvariantCulture,
                "{0} = {1} AND {2}={3} AND {4}={5} AND {6}={7} ",
                columnName, id,
                BelleRo.Measurement.DbConstants.TimeStep.Name, Location.TimeStep,
                BelleRo.Measurement.DbConstants.ZStep.Name, Location.ZStep,
                BelleRo.Measurement.DbConstants.StagePositionStep.Name, Location.StageStep);
            var selectedRows = dataTable.Select(selectClause);
            if (selectedRows.Length > 0)
            {
                return dataTable.Rows.IndexOf(selectedRows[0]);
            }
            return -1;
        }

        /// <summary>
        /// Gets or sets whether the object is currently visible in the display pane.
        /// </summary>
        public override Boolean IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;

                    // Hiding a tile frees its images and memory at once. Showing it again loads
                    // nothing here; the region manager is only notified.
                    if (!_isVisible)
                    {
                        _SetPixelsNotNeeded();
                    }

                    if (_regionManager != null)
                    {
                        _regionManager.NotifyPixelDataChange();
                    }

                    RaisePropertyChangedEvent(@"IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets the state of the ImagePixels embedded object.  This is a dependency 
        /// property and will trigger a UI refresh whenever a hit occurs.
        /// </summary>
        public sealed override DVGridItemPixelsState PixelsState
        {
            get { return _pixelsState; }
            protected set
            {
                if (value != _pixelsState)
                {
                    switch (value)
                    {
                        case DVGridItemPixelsState.NotLoaded:
                            GridItemToolTip = UserStrings.GridItemLoadingDescription;
                            break;
                        case DVGridItemPixelsState.InsufficientMemory:
                            GridItemToolTip = UserStrings.GridItemMemoryErrorDescription;
                            break;
                        case DVGridItemPixelsState.LoadingError:
                            GridItemToolTip = UserStrings.GridItemLoadingErrorDescription;
                            break;
                        default:
                            GridItemToolTip = null;
                            break;
                    }
                    _pixelsState = value;
                    RaisePropertyChangedEvent(@"PixelsState");
                }
            }
        }

        /// <summary>
        /// The rendered result image (optional)
        /// </summary>
        public override Pixels ResultPixels
        {
            get { return _resultPixels; }
            protected set
            {
                if (_resultPixels != value)
                {
                    if (_resultPixels != null)
                    {
                        _resultPixels.Release();
                        _RemovePixelsFromMemoryCounter(_resultPixels.MemoryConsumptionInBytes);
                    }

                    _resultPixels = value;

                    if (_resultPixels != null)
                    {
                        _resultPixels.Hold();

                        lock (s_wpfDisplayMemoryLock)
                        {
                            _AddPixelsToMemoryCounter(_resultPixels.MemoryConsumptionInBytes);
                        }
                    }

                    RaisePropertyChangedEvent(@"ResultPixels");
                }
            }
        }

        /// <summary>
        /// Gets the state of the ResultPixels embedded object.  This is a dependency 
        /// property and will trigger a UI refresh whenever a hit occurs.
        /// </summary>
        public sealed override DVGridItemPixelsState ResultState
        {
            get { return _resultState; }
            protected set
            {
                if (value != _resultState)
                {
                    switch (value)
                    {
                        case DVGridItemPixelsState.NotLoaded:
                            GridItemToolTip = UserStrings.GridItemLoadingDescription;
                            break;
                        case DVGridItemPixelsState.InsufficientMemory:
                            GridItemToolTip = UserStrings.GridItemMemoryErrorDescription;
                            break;
                        case DVGridItemPixelsState.LoadingError:
                            GridItemToolTip = UserStrings.GridItemLoadingErrorDescription;
                            break;
                        default:
                            GridItemToolTip = null;
                            break;
                    }
                    _resultState = value;
                    RaisePropertyChangedEvent(@"ResultState");
                }
            }
        }

        /// <summary>
        /// The rendered segmentation image - optional, may be null.
        /// </summary>
        public override Pixels SegmentationPixels
        {
            get { return _segmentationPixels; }
            protected set
            {
                if (_segmentationPixels != value)
                {
                    if (_segmentationPixels != null)
                    {
                        _segmentationPixels.Release();
                        _RemovePixelsFromMemoryCounter(_segmentationPixels.MemoryConsumptionInBytes);
                    }

                    _segmentationPixels = value;
                    if (_segmentationPixels != null)
                    {
                        _segmentationPixels.Hold();

                        lock (s_wpfDisplayMemoryLock)
                        {
                            _AddPixelsToMemoryCounter(_segmentationPixels.MemoryConsumptionInBytes);
                        }
                    }

                    RaisePropertyChangedEvent(@"SegmentationPixels");
                }
            }
        }

        /// <summary>
        /// Gets the current state of the SegmentationPixels embedded 
        /// object.  This is a dependency property and will trigger a UI refresh.
        /// </summary>
        public sealed override DVGridItemSegmentationState SegmentationState
        {
            get { return _segmentationState; }
            protected set
            {
                // Unlike the other state setters, this one raises the change event even when the
                // value is the same.
                _segmentationState = value;
                RaisePropertyChangedEvent(@"SegmentationState");
            }
        }


        public override Pixels ThresholdPixels
        {
            get { return _thresholdPixels; }
            protected set
            {
                if (_thresholdPixels != value)
                {
                    if (_thresholdPixels != null)
                    {
                        _thresholdPixels.Release();
                        _RemovePixelsFromMemoryCounter(_thresholdPixels.MemoryConsumptionInBytes);
                    }

                    _thresholdPixels = value;

                    if (_thresholdPixels != null)
                    {
                        _thresholdPixels.Hold();
                        _AddPixelsToMemoryCounter(_thresholdPixels.MemoryConsumptionInBytes);
                    }

                    RaisePropertyChangedEvent(@"ThresholdPixels");
                }
            }
        }

        public sealed override DVGridItemThresholdPixelsState ThresholdPixelState
        {
            get { return _thresholdPixelState; }
            protected set
            {
                _thresholdPixelState = value;
                RaisePropertyChangedEvent(@"ThresholdPixelState");
            }
        }

        #endregion Public Properties

        #region Creators


        /// <summary>
        /// Constructor.  This constructor will not use a backend rendering engine.  This
        /// constructor is to be used by test code.
        /// </summary>
        public DVGridItem()
            : base(null)
        {
            // Without callbacks the test item stays Uninitiated, so no load request can start.
            PixelsState = DVGridItemPixelsState.Uninitiated;
            ThresholdPixelState = DVGridItemThresholdPixelsState.Uninitiated;
            SegmentationState = DVGridItemSegmentationState.NotAvailable;
            ResultState = DVGridItemPixelsState.Uninitiated;
        }

        /// <summary>
        /// Constructor.  This constructor will use a call back to trigger the image rendering.
        /// </summary>
        /// <param name="location">The physical (not discretized) location of the tile</param>
        /// <param name="requestRenderedPixelsCallback">A callback to set the image</param>
        /// <param name="requestRenderedSegmentationCallback">A callback to set the segmentation</param>
        /// <param name="requestResultPixelsCallback">A callback to load result pixels.</param>
        /// <param name="gridItemMouseRouter">A mouse router instance</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public DVGridItem(PlaneLocation location,
            Action<PlaneLocation, Action<object, Pixels, Exception>, object> requestRenderedPixelsCallback,
            Action<PlaneLocation, Action<object, Pixels, Exception>, object> requestThresholdPixelsCallback,
            Action<PlaneLocation, Action<object, PlaneSegmentation, Exception>, object> requestRenderedSegmentationCallback,
            Action<PlaneLocation, Action<object, Pixels, Exception>, object> requestResultPixelsCallback,
            RegionManager regionManager,
            IMouseRouter gridItemMouseRouter,
            Func<System.Data.DataTable> requestMeasurementCallback)
            : base(location)
        {
            if (null == location)
            {
                throw new ArgumentNullException("location");
            }

            // Only the display image callback is required. The others may be null, and then their
            // images are never requested.
            if (null == requestRenderedPixelsCallback)
            {
                throw new ArgumentNullException("requestRenderedPixelsCallback");
            }

            this.SetMouseRouterAndHandler(gridItemMouseRouter, regionManager);

            _regionManager = regionManager;
            _requestRenderedPixelsCallback = requestRenderedPixelsCallback;
            _requestResultPixelsCallback = requestResultPixelsCallback;
            _requestThresholdPixelsCallback = requestThresholdPixelsCallback;
            _requestRenderedSegmentationCallback = requestRenderedSegmentationCallback;
            _requestMeasurementCallback = requestMeasurementCallback;

            PixelsState = DVGridItemPixelsState.NoData;
            ThresholdPixelState = DVGridItemThresholdPixelsState.NoData;
            SegmentationState = DVGridItemSegmentationState.NoData;
            ResultState = DVGridItemPixelsState.NoData;
        }

        ~DVGridItem()
        {
            this.Dispose(false);
        }

        #endregion Creators

        #region Methods

        public void UpdateGridItemSelectionDisplay(System.Data.DataTable dataTable, ICollection<int> deselectedList, ICollection<int> selectedList, bool clearAllSelections)
        {
            if (null == dataTable)
            {
                throw new ArgumentNullException("dataTable", "Value cannot be null");
            }

            if (null == PlaneSegmentation || null == dataTable.Rows)
            {
                return;
            }

            if (dataTable.Rows.Count <= 0 || !dataTable.Columns.Contains(DbConstants.SegmentationObjectId.Name))
            {
                return;
            }

            var isSelectedColumnIndex = dataTable.Columns.IndexOf(DataTableColumnName.IsSelected);
            if (isSelectedColumnIndex == -1)
            {
                return;
            }
            // we don't know whether dataTable is Segmentation or Measurement and
            // we do not know whether segmentationObjectId column is null or not
            var additionalFilter = dataTable.Rows[0][DbConstants.SegmentationObjectId.Name] == DBNull.Value ? DbConstants.ObjectId.Name : DbConstants.SegmentationObjectId.Name;
            var idIndex = dataTable.Columns.IndexOf(additionalFilter); 
            var allRows = dataTable.AsEnumerable();

            var timeStepIndex = dataTable.Columns.IndexOf(DbConstants.TimeStep.Name);
            var zStepIndex = dataTable.Columns.IndexOf(DbConstants.ZStep.Name);
            var stagePositionStepIndex = dataTable.Columns.IndexOf(DbConstants.StagePositionStep.Name);

            // The casts here are direct (Int32) unboxing, so the step columns must hold Int32
            // values. The load handler instead uses Convert.ToInt32.
            var filteredRows = allRows.Where(r =>
                                 (Int32)r[timeStepIndex] == this.Location.TimeStep &&
                                 (Int32)r[zStepIndex] == this.Location.ZStep &&
                                 (Int32)r[stagePositionStepIndex] == this.Location.StageStep).ToList();
            if (null != dataTable.Rows)
            {
                ICollection<Int32> deselectedObjectIds;
                if (clearAllSelections)
                {
                    var previousSelectedIds = PlaneSegmentation.ListOfSelectedObjectIds;
                    // On clear-all, deselection is limited to IDs that the segmentation already
                    // had selected and that are still marked selected on this plane's rows.
                    deselectedObjectIds = new HashSet<Int32>(
                                            filteredRows.Where(r =>
                                                (Boolean)r[isSelectedColumnIndex]).Select(r => Convert.ToInt32(r[idIndex], CultureInfo.InvariantCulture)).Intersect(previousSelectedIds));
                }
                else
                {
                    // deselectedList and selectedList hold table row indexes, not object IDs. They
                    // are mapped back to IDs through this plane's rows, so indexes of rows on
                    // other planes are ignored.
                    deselectedObjectIds = new HashSet<Int32>(filteredRows.Where(r =>
                                            deselectedList.Contains(dataTable.Rows.IndexOf(r))).Select(r => Convert.ToInt32(r[idIndex], CultureInfo.InvariantCulture)).AsEnumerable());
                }

                var selectedObjectIdsList = filteredRows
                   .Where(r =>
                       selectedList.Contains(dataTable.Rows.IndexOf(r)))
                   .Select(r => Convert.ToInt32(r[idIndex], CultureInfo.InvariantCulture)).ToList();
                var selectedObjectIds = new HashSet<Int32>(selectedObjectIdsList.AsEnumerable());

                // The segmentation is updated only when this plane is affected or a clear-all was
                // requested.
                if (selectedObjectIds.Count > 0 || deselectedObjectIds.Count > 0 || clearAllSelections)
                {
                    PlaneSegmentation.UpdateSelectionList(selectedObjectIds, deselectedObjectIds, clearAllSelections);
                    // Setting null first forces a change notification so the overlay redraws even
                    // when the same pixels object comes back.
                    this.SegmentationPixels = null; // Reset the segmentation pixel to allow update change
                    this.SegmentationPixels = PlaneSegmentation.GetSegmentationDisplayPixels();
                }
            }
        }

        /// <summary>
        /// Sets the display image to a pending refresh state, unless the item is
        /// uninitiated or its pixels failed to load.
        /// </summary>
        /// <param name="hint">Information on how to load the pixels.</param>
        public void SetPixelsPendingRefresh(Object hint)
        {
            if (hint != null)
            {
                _pixelHint = hint;

                // Hints are stored even when the state is Uninitiated or LoadingError, but those
                // states are not moved to NotLoaded, so such items are not reloaded by
                // LoadPixelsAndSegmentation.
                if (PixelsState == DVGridItemPixelsState.Uninitiated ||
                    PixelsState == DVGridItemPixelsState.LoadingError)
                {
                    return;
                }

                PixelsState = DVGridItemPixelsState.NotLoaded;
            }
        }

        /// <summary>
        /// Marks the segmentation item for a refresh.
        /// </summary>
        /// <param name="forceReload">
        /// If True, the segmentation image will be reloaded regardless of its current state.
        /// </param>
        /// <param name="hint">Information on how to load the segmentation.</param>
        public void SetSegmentationPendingRefresh(Object hint, Boolean forceReload)
        {
            if (hint != null)
            {
                _segmentationHint = hint;

                // The segmentation waits on the display image state, because segmentation loading
                // only starts after the display image has loaded.
                if (PixelsState == DVGridItemPixelsState.Uninitiated || PixelsState == DVGridItemPixelsState.LoadingError)
                {
                    return;
                }

                // Segmentation marked NotAvailable is left alone unless a reload is forced, so a
                // plane known to have none is not requested again.
                if (SegmentationState != DVGridItemSegmentationState.NotAvailable || forceReload)
                {
                    this.SegmentationState = DVGridItemSegmentationState.NotLoaded;
                }
            }
        }

        /// <summary>
        /// Mark that the threshold image needs to be refreshed.
        /// </summary>
        /// <param name="forceReload">
        /// True if the image needs to be refreshed; false if the current condition should be considered for reloading.
        /// </param>
        /// <param name="hint">Information on how to load the threshold image.</param>
        public void SetThresholdPendingRefresh(Object hint, Boolean forceReload)
        {
            if (hint != null)
            {
                _thresholdHint = hint;

                if (ThresholdPixelState == DVGridItemThresholdPixelsState.LoadingError)
                {
                    return;
                }

                // Threshold images that were never started stay Uninitiated unless forceReload is
                // set.
                if (ThresholdPixelState != DVGridItemThresholdPixelsState.Uninitiated || forceReload)
                {
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.NotLoaded;
                }
            }
        }

        /// <summary>
        /// Mark that the result image needs to be refreshed.
        /// </summary>
        /// <param name="forceReload">
        /// True if the image needs to be refreshed;false if the current condition should be considered for reloading.
        /// </param>
        /// <param name="hint">
        /// The information about how to load the result pixels. 
        /// </param>
        public void SetResultPendingRefresh(Object hint, Boolean forceReload)
        {
            if (hint != null)
            {
                _resultHint = hint;

                if (ResultState == DVGridItemPixelsState.LoadingError)
                {
                    return;
                }

                // Same rule as for threshold: results that were never started stay Uninitiated
                // unless forceReload is set.
                if (ResultState != DVGridItemPixelsState.Uninitiated || forceReload)
                {
                    this.ResultState = DVGridItemPixelsState.NotLoaded;
                }
            }
        }

        /// <summary>
        /// Marks the pixels for an explicit refresh.
        /// NOTE: It is only explicit if the callback is invoked.
        /// </summary>
        /// <param name="hint">The hint about how to fetch the pixels.</param>
        /// <param name="callback">The callback when the pixels are pulled in.</param>
        public void ForcePixelLoading(Object hint, LoadingCompleted callback)
        {
            if (hint != null)
            {
                _pixelHint = hint;

                if (PixelsState != DVGridItemPixelsState.Uninitiated &&
                    PixelsState != DVGridItemPixelsState.LoadingError)
                {
                    PixelsState = DVGridItemPixelsState.NotLoaded;
                    LoadPixelsAndSegmentation(callback);
                }
            }
        }

        /// <summary>
        /// Request this item to load its pixels.
        /// </summary>
        public void LoadPixelsAndSegmentation(LoadingCompleted callback)
        {
            // Only a NotLoaded display image with a hint starts a pixel request. In every other
            // case the dependent images are tried directly.
            if (PixelsState == DVGridItemPixelsState.NotLoaded && _pixelHint != null &&
                _requestRenderedPixelsCallback != null)
            {
                // Before requesting new pixels at capacity, the item drops everything it holds and
                // reports all four images as InsufficientMemory. The callback still runs later on
                // the dispatcher.
                if (this._IsPixelsDisplayAtCapacity())
                {
                    this.PixelsState = DVGridItemPixelsState.InsufficientMemory;
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.InsufficientMemory;
                    this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;
                    this.ResultState = DVGridItemPixelsState.InsufficientMemory;

                    this.ImagePixels = null;
                    this.ThresholdPixels = null;
                    this.ResultPixels = null;

                    this._ClearSegmentation();

                    if (callback != null)
                    {
                        AppContext.BeginInvoke(callback, this);
                    }
                }
                else
                {
                    // The callback is kept on the item because completion comes from the
                    // asynchronous handler. Only one pending callback is stored, so a later
                    // request replaces an earlier one.
                    _loadingCompleted = callback;
                    _requestRenderedPixelsCallback(Location, _HandlePixelsReadyCallback, _pixelHint);
                }
            }
            else
            {
                // Each of these may issue the callback, so a single call can invoke it more than
                // once.
                _LoadThresholdPixels(callback);
                _LoadSegmentation(callback);
                _LoadResult(callback);
            }
        }

        /// <summary>
        /// Start the loading process for the threshold pixels.
        /// </summary>
        /// <param name="callback"></param>
        private void _LoadThresholdPixels(LoadingCompleted callback)
        {
            if (this.ThresholdPixelState == DVGridItemThresholdPixelsState.NotLoaded && this._thresholdHint != null &&
                this._requestThresholdPixelsCallback != null)
            {
                if (_IsPixelsDisplayAtCapacity())
                {
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.InsufficientMemory;
                    this.ThresholdPixels = null;

                    if (callback != null)
                    {
                        AppContext.BeginInvoke(callback, this);
                    }
                }
                else
                {
                    this._loadingCompleted = callback;
                    this._requestThresholdPixelsCallback(this.Location, this._HandleThresholdDisplayReadyCallback, this._thresholdHint);
                }
            }
        }

        /// <summary>
        /// When the threshold pixels are processed, this method handles responding to call back.
        /// </summary>
        private void _HandleThresholdDisplayReadyCallback(object sourceObject, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                if (exception is InsufficientDisplayMemoryException)
                {
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.InsufficientMemory;
                }
                else
                {
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.LoadingError;
                }

                this.ThresholdPixels = null;

                s_notification.RepeatingError(1502, exception.ToString());
            }
            else
            {
                // Capacity is checked again on arrival because other items may have filled the
                // memory while this load ran. In that case the delivered pixels are dropped and
                // marked LoadingError, not InsufficientMemory.
                if (this._IsPixelsDisplayAtCapacity())
                {
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.LoadingError;
                    this.ThresholdPixels = null;
                }

                // The pixels are only taken if the state is still NotLoaded. A tile that was
                // hidden or reset in the meantime ignores late results.
                if (this.ThresholdPixelState == DVGridItemThresholdPixelsState.NotLoaded)
                {
                    this.ThresholdPixels = pixels;
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.Loaded;
                }
            }
        }

        /// <summary>
        /// Start the loading process for the result pixels
        /// </summary>
        /// <param name="callback"></param>
        private void _LoadResult(LoadingCompleted callback)
        {
            if (this.ResultState == DVGridItemPixelsState.NotLoaded && this._resultHint != null &&
                this._requestResultPixelsCallback != null)
            {
                if (_IsPixelsDisplayAtCapacity())
                {
                    this.ResultState = DVGridItemPixelsState.InsufficientMemory;
                    this.ResultPixels = null;

                    if (callback != null)
                    {
                        AppContext.BeginInvoke(callback, this);
                    }
                }
                else
                {
                    this._loadingCompleted = callback;
                    this._requestResultPixelsCallback(this.Location, this._HandleResultPixelsReadyCallback, this._resultHint);
                }
            }
        }

        /// <summary>
        /// When the result pixels are processed, this method handles responding to call back.
        /// </summary>
        private void _HandleResultPixelsReadyCallback(object sourceObject, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                if (exception is InsufficientDisplayMemoryException)
                {
                    this.ResultState = DVGridItemPixelsState.InsufficientMemory;
                }
                else
                {
                    this.ResultState = DVGridItemPixelsState.LoadingError;
                }

                this.ResultPixels = null;

                s_notification.RepeatingError(1502, exception.ToString());
            }
            else
            {
                // Capacity is checked again on arrival. Pixels arriving over the limit are
                // discarded and recorded as LoadingError.
                if (this._IsPixelsDisplayAtCapacity())
                {
                    this.ResultState = DVGridItemPixelsState.LoadingError;
                    this.ResultPixels = null;
                }

                // Late results are ignored unless the state is still NotLoaded.
                if (this.ResultState == DVGridItemPixelsState.NotLoaded)
                {
                    this.ResultPixels = pixels;
                    this.ResultState = DVGridItemPixelsState.Loaded;
                }
            }
        }

        /// <summary>
        /// Load the segmentation if it hasn't been loaded already.
        /// </summary>
        /// <param name="callback">The call back when the items is loaded.</param>
        private void _LoadSegmentation(LoadingCompleted callback)
        {
            if (this.SegmentationState == DVGridItemSegmentationState.NotLoaded &&
                this._segmentationHint != null && this._requestRenderedSegmentationCallback != null)
            {
                if (_IsPixelsDisplayAtCapacity())
                {
                    this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;
                    this._ClearSegmentation();

                    if (callback != null)
                    {
                        AppContext.BeginInvoke(callback, this);
                    }
                }
                else
                {
                    this._loadingCompleted = callback;
                    this._requestRenderedSegmentationCallback(this.Location, this._HandleSegmentationReadyCallback, this._segmentationHint);
                }
            }
            else if(callback != null)
            {
                AppContext.BeginInvoke(callback, this);
            }
        }
        
        /// <summary>
        /// Memory usage limit for the display memory
        /// </summary>
        public static Int32 DisplayMaximumMemoryUsageMB
        {
            get
            {
                // The getter truncates to whole megabytes.
                return (int)(s_displayMaximumMemoryUsageBytes / (1024 * 1024));
            }
            set
            {
                // The value is widened to Int64 before multiplying, so limits over 2047 MB do not
                // overflow Int32. For example, 4096 becomes 4294967296 bytes.
                s_displayMaximumMemoryUsageBytes = (Int64)value * 1024 * 1024;
            }
        }

        /// <summary>
        /// Total memory used by all DVGridItem
        /// </summary>
        public static Int64 DisplayMemoryUsageBytes
        {
            get;
            private set;
        }

        /// <summary>
        /// Acquires memory usage for display from the central counter.
        /// </summary>
        public static Boolean RequestToUseWpfMemory(Int64 bytes)
        {
            Boolean retValue;

            // The limit check reads DisplayMemoryUsageBytes outside the lock, and only the
            // addition is locked.
            if (DisplayMemoryUsageBytes + bytes > s_displayMaximumMemoryUsageBytes)
            {
                retValue = false;
            }
            else
            {
                retValue = true;

                lock (s_wpfDisplayMemoryLock)
                {
                    DisplayMemoryUsageBytes += bytes;
                    s_log.DebugFormat("Display memory usage: {0}", DisplayMemoryUsageBytes);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Removes memory usage for display from the central counter.
        /// </summary>
        public static void RemoveWpfMemoryPressure(Int64 bytes)
        {
            lock (s_wpfDisplayMemoryLock)
            {
                s_wpfDisplayMemoryBytesToFree += bytes;
                s_log.DebugFormat("Display memory release backlog: {0}", s_wpfDisplayMemoryBytesToFree);
            }

            // The counter is not lowered here. The bytes go into a backlog and come off
            // DisplayMemoryUsageBytes only when the dispatcher of the calling thread is idle.
            var handler = new Action(_FinalizeWpfDisplayMemoryUsage);
            Dispatcher.CurrentDispatcher.BeginInvoke(handler, DispatcherPriority.ApplicationIdle);
        }

 		
        /// <summary>
        /// frees all WPF memory that has been removed since the last Finalize run.
        /// 
        /// This is the case as we free WPF memory only when the Render Thread is not accessing the image data which
        /// is the case at the end of rendering cycles.
        /// </summary>
        private static void _FinalizeWpfDisplayMemoryUsage()
        {
            Int64 bytesFreed;
            lock (s_wpfDisplayMemoryLock)
            {
                // The backlog is read and zeroed under the same lock that guards additions, so
                // bytes queued while this runs are kept for the next pass rather than lost.
                bytesFreed = s_wpfDisplayMemoryBytesToFree;
                s_wpfDisplayMemoryBytesToFree = 0;
                DisplayMemoryUsageBytes -= bytesFreed;
            }

            if (bytesFreed > 0)
                s_log.DebugFormat("Display memory finalize, freeing: {0}", bytesFreed);
            }

        /// <summary>
        /// Determines if the display memory space is overwhelmed to sinkhole threading
        /// that is still running.
        /// </summary>
        private Boolean _IsPixelsDisplayAtCapacity()
        {
            // Capacity counts both the shared usage and the WPF reserve, so each held image weighs
            // twice: _AddPixelsToMemoryCounter raises both by the same bytes. With a 100 MB limit
            // and 40 MB of held pixels the check sees 80 MB, and one more 20 MB image pushes it
            // over.
            return ((DVGridItem.DisplayMemoryUsageBytes + s_reservedMemoryForWpfBytes) >
                        DVGridItem.s_displayMaximumMemoryUsageBytes);
        }

        /// <summary>
        /// Adds the assigned pixels to the associated resources counter
        /// </summary>
        private void _AddPixelsToMemoryCounter(Int64 bytes)
        {
            lock (s_wpfDisplayMemoryLock)
            {
                // The per-item, shared and reserved counters move together under one lock, so
                // Dispose can later take back exactly _localPixelBytes from all three.
                _localPixelBytes += bytes;
                DisplayMemoryUsageBytes += bytes;
                s_reservedMemoryForWpfBytes += bytes;
            }
        }

        /// <summary>
        /// Removes the assigned pixels (if any) from the associated resources counter
        /// </summary>
        private void _RemovePixelsFromMemoryCounter(Int64 bytes)
        {
            lock (s_wpfDisplayMemoryLock)
            {
                // This must mirror _AddPixelsToMemoryCounter with the same byte count, or the
                // shared totals drift and every item sees the grid as fuller or emptier than it
                // is.
                _localPixelBytes -= bytes;
                DisplayMemoryUsageBytes -= bytes;
                s_reservedMemoryForWpfBytes -= bytes;
            }
        }

        /// <summary>
        /// Drops any pixel data on the item.
        /// </summary>
        private void _SetPixelsNotNeeded()
        {
            if (PixelsState == DVGridItemPixelsState.Uninitiated)
            {
                return;
            }

            // Only states that may hold data or a pending request are reset to NoData.
            // LoadingError states are kept, so a failed tile still shows its error after it is
            // hidden.
            if (PixelsState == DVGridItemPixelsState.NotLoaded
                || PixelsState == DVGridItemPixelsState.Loaded
				|| PixelsState == DVGridItemPixelsState.InsufficientMemory)
            {
                ImagePixels = null;
                PixelsState = DVGridItemPixelsState.NoData;
            }

            if (ThresholdPixelState == DVGridItemThresholdPixelsState.Loaded ||
                ThresholdPixelState == DVGridItemThresholdPixelsState.NotLoaded ||
                ThresholdPixelState == DVGridItemThresholdPixelsState.InsufficientMemory)
            {
                ThresholdPixels = null;
                ThresholdPixelState = DVGridItemThresholdPixelsState.NoData;
            }

            if (SegmentationState == DVGridItemSegmentationState.NotLoaded ||
                SegmentationState == DVGridItemSegmentationState.Set ||
                SegmentationState == DVGridItemSegmentationState.NotAvailable ||
                SegmentationState == DVGridItemSegmentationState.InsufficientMemory)
            {
                SegmentationState = DVGridItemSegmentationState.NoData;
                _ClearSegmentation();
            }

            if (ResultState == DVGridItemPixelsState.NotLoaded ||
                ResultState == DVGridItemPixelsState.Loaded ||
                ResultState == DVGridItemPixelsState.InsufficientMemory)
            {
                ResultPixels = null;
                ResultState = DVGridItemPixelsState.NoData;
            }
        }

        /// <summary>
        /// Handles the call back when pixels are ready.
        /// </summary>
        /// <param name="sourceObject">The source object triggering the callback for pixels.</param>
        /// <param name="pixels">The pixels loaded.</param>
        /// <param name="exception">Any error encountered.</param>
        private void _HandlePixelsReadyCallback(Object sourceObject, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                if (exception is InsufficientDisplayMemoryException)
                {
                    this.PixelsState = DVGridItemPixelsState.InsufficientMemory;
                    this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.InsufficientMemory;
                    this.ResultState = DVGridItemPixelsState.InsufficientMemory;
                }
                else
                {
                    // A canceled load resets all states to NoData with no error notification. The
                    // images already held are left as they are.
                    if (exception is CacheableItemLoadCanceledException)
                    { // We mark every thing removed when cancelation has been invoked due to visiblility changes.
                        this.PixelsState = DVGridItemPixelsState.NoData;
                        this.SegmentationState = DVGridItemSegmentationState.NoData;
                        this.ThresholdPixelState = DVGridItemThresholdPixelsState.NoData;
                        this.ResultState = DVGridItemPixelsState.NoData;

                        if (_loadingCompleted != null)
                        {
                            AppContext.BeginInvoke(_loadingCompleted, this);
                            this._loadingCompleted = null;
                        }

                        return;
                    }

                    this.PixelsState = DVGridItemPixelsState.LoadingError;
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.LoadingError;
                    this.SegmentationState = DVGridItemSegmentationState.LoadingError;
                    this.ResultState = DVGridItemPixelsState.LoadingError;
                }

                // Everything is dropped on any other load failure so no stale or partial image
                // stays counted.
                ImagePixels = null;
                ResultPixels = null;
                ThresholdPixels = null;
                _ClearSegmentation();

                String errorMessage = exception.Message.ToString() + (exception.InnerException != null ? exception.InnerException.Message.ToString() : string.Empty);
                s_notification.RepeatingError(1500,errorMessage);

                if (_loadingCompleted != null)
                {
                    AppContext.BeginInvoke(_loadingCompleted, this);
                    this._loadingCompleted = null;
                }
            }
            // Object not deleted, nothing set in the meantine
            else if (this.PixelsState == DVGridItemPixelsState.NotLoaded)
            {
                if (this._IsPixelsDisplayAtCapacity())
                {
                    this.PixelsState = DVGridItemPixelsState.InsufficientMemory;
                    this.ThresholdPixelState = DVGridItemThresholdPixelsState.InsufficientMemory;
                    this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;
                    this.ResultState = DVGridItemPixelsState.InsufficientMemory;

                    this.ImagePixels = null;
                    this.ThresholdPixels = null;
                    this.ResultPixels = null;
                    this._ClearSegmentation();

                    if (_loadingCompleted != null)
                    {
                        AppContext.BeginInvoke(_loadingCompleted, this);
                        this._loadingCompleted = null;
                    }
                }
                else
                {
                    this.ImagePixels = pixels;
                    this.PixelsState = DVGridItemPixelsState.Loaded;

                    // Dependent images are requested only after the display image is in place.
                    // Their own capacity checks therefore see its bytes.
                    this._LoadThresholdPixels(_loadingCompleted);
                    this._LoadSegmentation(_loadingCompleted);
                    this._LoadResult(_loadingCompleted);
                }
            }
            else if (_loadingCompleted != null)
            {
                AppContext.BeginInvoke(_loadingCompleted, this);
                this._loadingCompleted = null;
            }
        }

        /// <summary>
        /// Handles the loading of the segmentation.
        /// </summary>
        /// <param name="sourceObject">The source object for the call back.</param>
        /// <param name="planeSegmentation">The loaded segmentation.</param>
        /// <param name="exception">Any exceptions encountered.</param>
        private void _HandleSegmentationReadyCallback(Object sourceObject, PlaneSegmentation planeSegmentation, Exception exception)
        {
            if (exception != null)
            {
                if (exception is InsufficientDisplayMemoryException)
                {
                    this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;
                }
                else
                {
                    this.SegmentationState = DVGridItemSegmentationState.LoadingError;
                }

                _ClearSegmentation();

                s_notification.RepeatingError(1501, exception.ToString());
            }
            else if (this._IsPixelsDisplayAtCapacity())
            {
                this.SegmentationState = DVGridItemSegmentationState.InsufficientMemory;

                this._ClearSegmentation();
            }
            else if (SegmentationState == DVGridItemSegmentationState.NotLoaded)
            {
                // A null segmentation with no error means the plane has none. It is recorded as
                // NotAvailable, so later refreshes skip it unless forced.
                if (planeSegmentation == null)
                {
                    SegmentationState = DVGridItemSegmentationState.NotAvailable;

                    SegmentationPixels = null;
                    PlaneSegmentation = null;
                }
                else
                {
                    this.PlaneSegmentation = planeSegmentation;
                    if(null != this._requestMeasurementCallback)
                    {
                        var dataTable = _requestMeasurementCallback();
                        if (dataTable != null && null != dataTable.Rows && dataTable.Columns.Contains(DataTableColumnName.IsSelected) && 
                            dataTable.Columns.Contains(DbConstants.ObjectId.Name) && 
                            dataTable.Columns.Contains(DbConstants.SegmentationObjectId.Name))
                        {
                            Int32[] passFilterObjectIds = null;
                            Int32[] selectedObjectIds = null;
                            if (dataTable.Rows.Count > 0)
                            {
                                var timeStepIndex = dataTable.Columns.IndexOf(DbConstants.TimeStep.Name);
                                var stagePositionIndex = dataTable.Columns.IndexOf(DbConstants.StagePositionStep.Name);
                                var zStepIndex = dataTable.Columns.IndexOf(DbConstants.ZStep.Name);

                                var isSelectedIndex = dataTable.Columns.IndexOf(DataTableColumnName.IsSelected);
                                var objectIDIndex = dataTable.Columns.IndexOf(DbConstants.SegmentationObjectId.Name);

                                // Only the first row decides whether SegmentationObjectId or
                                // ObjectId identifies objects.
                                if(dataTable.Rows[0][objectIDIndex] == DBNull.Value)
                                {
                                    objectIDIndex = dataTable.Columns.IndexOf(DbConstants.ObjectId.Name);
                                }

                                
                                // Only rows on this tile's time, z and stage step take part.
                                // Filtered-out objects and the selection are set from those rows
                                // alone.
                                var filteredds =            
                                    dataTable.AsEnumerable().Where(row =>
                                        Convert.ToInt32(row[timeStepIndex], CultureInfo.InvariantCulture) == Location.TimeStep &&
                                        Convert.ToInt32(row[zStepIndex], CultureInfo.InvariantCulture) == Location.ZStep &&
                                        Convert.ToInt32(row[stagePositionIndex], CultureInfo.InvariantCulture) == Location.StageStep);
                                passFilterObjectIds = filteredds.Select(row => Convert.ToInt32(row[objectIDIndex], CultureInfo.InvariantCulture)).ToArray();
                                selectedObjectIds = filteredds.Where(row => Convert.ToBoolean(row[isSelectedIndex], CultureInfo.InvariantCulture)).
                                                            Select(row => Convert.ToInt32(row[objectIDIndex], CultureInfo.InvariantCulture)).ToArray();
                            }
                            // With an empty table both arrays stay null and are passed as null.
                            this.PlaneSegmentation.SetPassingFilterObjectIds(passFilterObjectIds);
                            this.PlaneSegmentation.SetSelection(selectedObjectIds);
                        }
                        else
                        {
                            // So far when datatable is null, we still cache the PlaneSegmentation object.
                            var segObjectIds = this.PlaneSegmentation.GetSegmentationObjects().Keys;
                            this.PlaneSegmentation.SetPassingFilterObjectIds(segObjectIds);
                        }
                    }                  
                    SegmentationPixels = planeSegmentation.GetSegmentationDisplayPixels();
                    SegmentationState = DVGridItemSegmentationState.Set;
                }
            }

            // The stored callback runs once after any segmentation outcome and is then cleared, so
            // a repeat arrival does not notify again.
            if (_loadingCompleted != null)
            {
                AppContext.BeginInvoke(_loadingCompleted, this);
                this._loadingCompleted = null;
            }
        }

        /// <summary>
        /// The segmentation object loaded.
        /// </summary>
        public PlaneSegmentation PlaneSegmentation
        {
            get { return _planeSegmentation; }
            set
            {
                if (_planeSegmentation != value)
                {
                    if (_planeSegmentation != null)
                    {
                        // The previous segmentation is released before the new one is held.
                        // Assigning the same instance does nothing, so the hold count is
                        // unchanged.
                        _planeSegmentation.Release();
                    }

                    _planeSegmentation = value;

                    if (_planeSegmentation != null)
                    {
                        _planeSegmentation.Hold();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the segmentation.
        /// </summary>
        private void _ClearSegmentation()
        {
            SegmentationPixels = null;
            PlaneSegmentation = null;
        }

        #endregion Methods

        #region IDisposable Members

        //------------------
        /// <summary>
        /// Disposal of unmanaged resources
        /// </summary>
        //------------------
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        //------------------
        /// <summary>
        /// Drops the pixel data and releases the memory counted for this item.
        /// </summary>
        /// <param name="disposing">true, when the call was made explicitly by the code, false - the call was made by the destructor</param>
        //------------------
        protected virtual void Dispose(Boolean disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The property setters run only on an explicit dispose, not from the finalizer thread.
            if (disposing)
            {
                this._SetPixelsNotNeeded();
            }

            // On the finalizer path the pixel properties are not cleared, so the bytes still
            // counted for this item are taken off the shared totals here. After an explicit
            // dispose the setters have usually brought this to zero already.
            if (this._localPixelBytes > 0)
            {
                this._RemovePixelsFromMemoryCounter(this._localPixelBytes);
                this._localPixelBytes = 0;
            }

            _disposed = true;
        }

        private Boolean _disposed;

        #endregion
    }
}
