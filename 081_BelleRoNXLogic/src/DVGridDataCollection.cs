/*
 * Keeps a rectangular grid of DVGridItem rows, sized by a view-mode strategy, and exposes it for
 * binding through property and collection change events and a row-by-row enumerator. The grid is
 * rebuilt or filled in when the strategy raises property changes, and each filled cell gets its
 * own item wired to the plane and segmentation render engines. RefreshGrid and RefreshSegmentation
 * store display hints, mark visible items pending and queue them. A single pump on the application
 * context then loads one item at a time and moves on through the completion callback handed to
 * each item. Table selection events are passed on to the other items, and Close detaches the
 * subscriptions and drops the grid.
 */
#define CODE_ANALYSIS

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Microsoft.Practices.Composite.Events;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using System.Data;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// The SuppressMessage attributes stay in metadata only because CODE_ANALYSIS is defined at the
    /// top of the file.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1035:ICollectionImplementationsHaveStronglyTypedMembers")]
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    public sealed class DVGridDataCollection : INotifyCollectionChanged, INotifyPropertyChanged, IEnumerable
    {
        /// <summary>
        /// Shared by the nested enumerator, which logs through it on a bad index.
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof (DVGridDataCollection));

        /// <summary>
        /// May be null; then no grid is built in the constructor and no strategy property changes
        /// are received.
        /// </summary>
        private readonly IViewModeStrategy _viewModeStrategy;
        private readonly IPlaneRenderEngine _planePlaneRenderEngine;
        private readonly ISegmentationRenderEngine _segmentationRenderEngine;
        /// <summary>
        /// Called on each selection event to get the current table, and handed to every new grid
        /// item.
        /// </summary>
        private readonly Func<DataTable> _GetDataTableCallback;
        /// <summary>
        /// Guards the _isRefreshInProgress test-and-set so that only one pump chain runs at a time.
        /// </summary>
        private readonly object _isRefreshInProgressLock = new object();
        /// <summary>
        /// The last hints are remembered so that items becoming visible later, or a rebuilt grid,
        /// load with the same hints.
        /// </summary>
        private object _currentPixelsHint;
        private object _currentSegmentationHint;
        private object _currentThresholdDisplayHint;
        /// <summary>
        /// Kept so Close can unsubscribe the same handler.
        /// </summary>
        private readonly SubscriptionToken _dataTableSelectionChangedToken;
        private readonly RegionManager _regionManager;
        private readonly IMouseRouter _gridItemMouseRouter;
        /// <summary>
        /// FIFO of items waiting for a load; every enqueue is preceded by a Contains check, so an
        /// item sits in it at most once.
        /// </summary>
        private readonly Queue<DVGridItem> _itemRefreshQueue;
        /// <summary>
        /// Set by _VerifyProcessing when it starts a pump; cleared by _ProcessQueue when nothing
        /// visible is left, and by _CreateGridItemCollection.
        /// </summary>
        private bool _isRefreshInProgress;

        /// <summary>
        /// Only the render engines and the table callback are null-checked; the region manager and
        /// mouse router are passed unchanged to each created item.
        /// </summary>
        public DVGridDataCollection(IPlaneRenderEngine planePlaneRenderEngine, ISegmentationRenderEngine segmentationRenderEngine, RegionManager regionManager, IMouseRouter gridItemMouseRouter, Func<DataTable> getDataTableCallback, IViewModeStrategy viewModeStrategy)
        {
            if(planePlaneRenderEngine == null) throw new ArgumentNullException("planePlaneRenderEngine");
            if(segmentationRenderEngine == null) throw new ArgumentNullException("segmentationRenderEngine");
            if(getDataTableCallback == null) throw new ArgumentNullException("getDataTableCallback");

            _regionManager = regionManager;
            _itemRefreshQueue = new Queue<DVGridItem>();
            _gridItemMouseRouter = gridItemMouseRouter;
            _GetDataTableCallback = getDataTableCallback;
            _planePlaneRenderEngine = planePlaneRenderEngine;
            _segmentationRenderEngine = segmentationRenderEngine;
            _viewModeStrategy = viewModeStrategy;
            if(_viewModeStrategy != null)
            {
                _viewModeStrategy.PropertyChanged += _HandleDataChanged;
            }
            _dataTableSelectionChangedToken = GlobalEvents.Subscribe<DataTableSelectionChanged, DataTableSelectionChangedParameters>(_HandleDataTableSelectionChanged);
            if(_viewModeStrategy != null)
            {
                // Builds a fresh grid (flush true), so the initial notification is a Reset.
                _UpdateCollection(true);
            }
        }

        /// <summary>
        /// Undoes the constructor's subscriptions, then releases the grid; afterwards
        /// GridItemCollection is null.
        /// </summary>
        public void Close()
        {
            s_log.Info("DVGridDataCollection.Close called");
            GlobalEvents.Unsubscribe<DataTableSelectionChanged>(_dataTableSelectionChangedToken);
            if(_viewModeStrategy != null)
            {
                _viewModeStrategy.PropertyChanged -= _HandleDataChanged;
            }
            if(GridItemCollection != null)
            {
                _ClearGridItemCollection();
            }
        }

        /// <summary>
        /// Outer list is indexed by y (rows), inner lists by x; a cell stays null where the
        /// strategy reports no data.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IList<IList<DVGridItem>> GridItemCollection { get; private set; }

        public bool HasGridItems
        {
            get
            {
                // Only the first row is checked: no rows gives false, and so does an empty first
                // row even if later rows hold items.
                return ((GridItemCollection != null) && (GridItemCollection.Count > 0) && (GridItemCollection[0].Count > 0));
            }
        }

        /// <summary>
        /// Size changes and NewDataset rebuild the grid from scratch; DatasetPlanesChanged keeps
        /// existing items and only fills empty cells.
        /// </summary>
        private void _HandleDataChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "GridYSize":
                case "GridXSize":
                case "NewDataset":  
                    _UpdateCollection(true);
                    break;
                case "DatasetPlanesChanged": 
                    _UpdateCollection(false);
                    break;
                case "NumberOfDisplayedChannels":
                    _UpdateCollection(true);
                    
                    //- If the pixel hint is set, recreate images in the grid collection so we can see the new pixel format.
                    if (_currentPixelsHint != null)
                        RefreshGrid(_currentPixelsHint, _currentThresholdDisplayHint, _currentSegmentationHint);
                    break;
            }
        }

        /// <summary>
        /// Handlers are unhooked first so discarded items can no longer push themselves onto the
        /// refresh queue; each slot is nulled before the row is cleared, and listeners then see the
        /// property set to null.
        /// </summary>
        private void _ClearGridItemCollection()
        {
            Action action = delegate
            {
                // The SelectMany pairs each item with its row only to flatten the grid; null cells
                // are skipped.
                foreach(DVGridItem item in GridItemCollection.SelectMany(row => row, (row, item) => new { row, item }).Where(a => a.item != null).Select(a => a.item))
                {
                    item.PropertyChanged -= _HandleItemPropertyChanged;
                }

                foreach(IList<DVGridItem> row in GridItemCollection)
                {
                    for(int i = 0; i < row.Count; i++)
                    {
                        row[i] = null;
                    }
                    row.Clear();
                }
                GridItemCollection.Clear();
                GridItemCollection = null;
                _RaisePropertyChangedEvent("GridItemCollection");
            };
            AppContext.Invoke(action, new object[0]);
        }

        /// <summary>
        /// Replaces the grid with ySize rows of xSize null slots; for example xSize 3 and ySize 2
        /// gives two rows of three nulls, later filled by _UpdateCollection.
        /// </summary>
        private void _CreateGridItemCollection(int xSize, int ySize)
        {
            Action<int, int> action = delegate(int argXSize, int argYSize)
            {
                lock (_isRefreshInProgressLock)
                {
                    // Pending loads for the old items are dropped and the flag is reset so the
                    // next _VerifyProcessing starts a new pump for the new items.
                    _itemRefreshQueue.Clear();
                    _isRefreshInProgress = false;
                }
                if(GridItemCollection != null)
                {
                    _ClearGridItemCollection();
                }
                GridItemCollection = new List<IList<DVGridItem>>(argYSize);
                for(int row = 0; row < argYSize; row++)
                {
                    GridItemCollection.Add(new List<DVGridItem>(argXSize));
                    for(int column = 0; column < argXSize; column++)
                    {
                        GridItemCollection[row].Add(null);
                    }
                }
                _RaisePropertyChangedEvent("GridItemCollection");
            };
            AppContext.Invoke(action, new object[] { xSize, ySize });
        }

        /// <summary>
        /// Display-only events are ignored, and the event's table must be the same instance the
        /// callback returns now. The item that raised the event is skipped; every other item gets
        /// the deselected list, selected list and clear-all flag.
        /// </summary>
        private void _HandleDataTableSelectionChanged(DataTableSelectionChangedParameters parameters)
        {
            if(!parameters.OnlyRefreshGridDisplay)
            {
                DataTable table = _GetDataTableCallback();
                DVGridItem gridItem = parameters.Sender as DVGridItem;
                if(table != null && parameters.Data == table && GridItemCollection != null)
                {
                    foreach(Action<DataTable, ICollection<int>, ICollection<int>, bool> action in GridItemCollection.SelectMany(row => row, (row, item) => new { row, item }).Where(a => a.item != null && a.item != gridItem).Select(a => new Action<DataTable, ICollection<int>, ICollection<int>, bool>(a.item.UpdateGridItemSelectionDisplay)))
                    {
                        AppContext.Invoke(action, new object[] { table, parameters.DeselectedList, parameters.SelectedList, parameters.ClearAllSelections });
                    }
                }
            }
        }

        /// <summary>
        /// Only IsVisible changes matter. An item that turns visible is marked pending with the
        /// current hints and queued once. The pump is poked either way; hidden items are skipped
        /// when dequeued.
        /// </summary>
        private void _HandleItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsVisible")
            {
                DVGridItem gridItem = sender as DVGridItem;
                if(gridItem != null && gridItem.IsVisible)
                {
                    gridItem.SetPixelsPendingRefresh(_currentPixelsHint);
                    gridItem.SetThresholdPendingRefresh(_currentThresholdDisplayHint, true);
                    gridItem.SetResultPendingRefresh(_currentPixelsHint, false);
                    gridItem.SetSegmentationPendingRefresh(_currentSegmentationHint, true);
                    if(!_itemRefreshQueue.Contains(gridItem))
                    {
                        _itemRefreshQueue.Enqueue(gridItem);
                    }
                }
                _VerifyProcessing();
            }
        }

        /// <summary>
        /// Sizes are read from the strategy on every call. With flush the grid is rebuilt empty and
        /// then filled. Without flush existing items are kept, only missing or null cells get new
        /// items, and those are collected for an Add notification.
        /// </summary>
        private void _UpdateCollection(bool flushOldCollection)
        {
            Action action = delegate
            {
                int xSize = _viewModeStrategy.GridXSize.GetValue();
                int ySize = _viewModeStrategy.GridYSize.GetValue();
                if(flushOldCollection)
                {
                    _CreateGridItemCollection(xSize, ySize);
                }

                List<DVGridItem> itemsAdded = null;
                if (!flushOldCollection)
                {
                    itemsAdded = new List<DVGridItem>();
                }

                for (int x = 0; x < xSize; x++)
                {
                    for (int y = 0; y < ySize; y++)
                    {
                        if(_viewModeStrategy.DoesGridPositionHaveData(x, y))
                        {
                            // Each location starts from the strategy's limited z, time and stage
                            // with channel -1; a per-cell position overrides its step when it is
                            // not -1. For example, a z position of 4 for cell (1,0) gives ZStep 4,
                            // while time keeps the limited value.
                            var loc = new PlaneLocation(_viewModeStrategy.LimitedZStep, _viewModeStrategy.LimitedTimeStep, -1, _viewModeStrategy.LimitedStagePosition);
                            int zPosition = _viewModeStrategy.GetGridItemZPosition(x, y);
                            if (zPosition != -1)
                                loc.ZStep = zPosition;
                            int timePosition = _viewModeStrategy.GetGridItemTimePosition(x, y);
                            if (timePosition != -1)
                                loc.TimeStep = timePosition;
                            int channelPosition = _viewModeStrategy.GetGridItemChannelPosition(x, y);
                            if (channelPosition != -1)
                                loc.ChannelStep = channelPosition;
                            // A cell needs a new item when its row is missing, the row is too
                            // short, or the slot is null.
                            if(GridItemCollection.Count <= y || GridItemCollection[y].Count <= x || GridItemCollection[y][x] == null)
                            {
                                var gridItem = new DVGridItem(loc, _planePlaneRenderEngine.RequestRenderedPixels
                                                                 , _planePlaneRenderEngine.RequestThresholdPixels
                                                                 , _segmentationRenderEngine.RequestSegmentation
                                                                 , _planePlaneRenderEngine.RequestResultPixels
                                                                 , _regionManager, _gridItemMouseRouter, _GetDataTableCallback);
                                gridItem.PropertyChanged += _HandleItemPropertyChanged;
                                // Without a flush the strategy may now report a larger size than
                                // the grid holds, so rows and slots are grown on demand. For
                                // example, a row of length 1 with x = 3 is padded with two nulls
                                // to length 3.
                                while(GridItemCollection.Count <= y)
                                {
                                    GridItemCollection.Add(new List<DVGridItem>());
                                }
                                while(GridItemCollection[y].Count < x)
                                {
                                    GridItemCollection[y].Add(null);
                                }
                                // After padding the row length equals x exactly when the slot is
                                // missing, so Add places the item at index x; otherwise the
                                // existing null slot is overwritten.
                                if (GridItemCollection[y].Count <= x)
                                {
                                    GridItemCollection[y].Add(gridItem);
                                }
                                else
                                {
                                    GridItemCollection[y][x] = gridItem;
                                }
                                if(itemsAdded != null)
                                {
                                    itemsAdded.Add(gridItem);
                                }
                            }
                        }
                    }
                }

                // An Add event lists only the new items. A flush with no new items raises Reset.
                // No flush and no new items raises nothing.
                if(itemsAdded != null && itemsAdded.Count > 0)
                {
                    var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemsAdded);
                    _InvokeRaiseCollectionChangedEvent(args);
                }
                else if(flushOldCollection)
                {
                    _InvokeRaiseCollectionChangedEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            };
            AppContext.Invoke(action, new object[0]);
        }

        /// <summary>
        /// GridItemCollection must be non-null here. Hints are stored even for hidden items, which
        /// pick them up through _HandleItemPropertyChanged when they become visible. Only visible
        /// items are marked and queued before the pump is started.
        /// </summary>
        public void RefreshGrid(object pixelHint, object thresholdDisplayHint, object segmentationHint)
        {
            _currentPixelsHint = pixelHint;
            _currentThresholdDisplayHint = thresholdDisplayHint;
            _currentSegmentationHint = segmentationHint;
            foreach(DVGridItem item in GridItemCollection.SelectMany(row => row, (row, gridItem) => new { row, gridItem })
                                    .Where(a => a.gridItem != null && a.gridItem.IsVisible).Select(a => a.gridItem))
            {
                item.SetPixelsPendingRefresh(_currentPixelsHint);
                item.SetThresholdPendingRefresh(_currentThresholdDisplayHint, false);
                item.SetSegmentationPendingRefresh(_currentSegmentationHint, false);
                item.SetResultPendingRefresh(_currentPixelsHint, false);
                if(!_itemRefreshQueue.Contains(item))
                {
                    _itemRefreshQueue.Enqueue(item);
                }
            }
            _VerifyProcessing();
        }

        /// <summary>
        /// Only the segmentation hint changes; the stored pixel and threshold hints are left as
        /// they were.
        /// </summary>
        public void RefreshSegmentation(object segmentationHint)
        {
            _currentSegmentationHint = segmentationHint;
            foreach (DVGridItem item in GridItemCollection.SelectMany(row => row, (row, gridItem) => new { row, gridItem })
                                    .Where(a => a.gridItem != null && a.gridItem.IsVisible).Select(a => a.gridItem))
            {
                item.SetSegmentationPendingRefresh(_currentSegmentationHint, true);
                if (!_itemRefreshQueue.Contains(item))
                {
                    _itemRefreshQueue.Enqueue(item);
                }
            }
            _VerifyProcessing();
        }

        /// <summary>
        /// Posted with BeginInvoke, so callers return before any loading starts. The locked
        /// test-and-set lets exactly one pump begin; if one is already running, it will reach the
        /// newly queued items itself.
        /// </summary>
        private void _VerifyProcessing()
        {
            Action action = delegate
            {
                bool doPump = false;
                lock (_isRefreshInProgressLock)
                {
                    if (!_isRefreshInProgress)
                    {
                        _isRefreshInProgress = true;
                        doPump = true;
                    }
                }
                if (doPump)
                {
                    _ProcessQueue(null);
                }
            };
            AppContext.BeginInvoke(action, new object[0]);
        }

        /// <summary>
        /// Drops hidden items from the front of the queue and loads the first visible one, passing
        /// this method as its completion callback, so each finished load pulls the next item. For
        /// example, a queue of A (hidden), B and C drops A, loads B, and C follows from B's
        /// callback. An empty queue ends the chain by clearing the flag.
        /// </summary>
        private void _ProcessQueue(DVGridItem source)
        {
            DVGridItem item = null;
            while (_itemRefreshQueue.Count > 0 && (item == null || (item != null && !item.IsVisible)))
            {
                item = _itemRefreshQueue.Dequeue();
            }
            if(item != null && item.IsVisible)
            {
                item.LoadPixelsAndSegmentation(_ProcessQueue);
            }
            else
            {
                lock (_isRefreshInProgressLock)
                {
                    _isRefreshInProgress = false;
                }
            }
        }

        /// <summary>
        /// True when no visible item still has pixels in the Pending state; a grid whose cells are
        /// all null or hidden counts as loaded.
        /// </summary>
        public bool AreAllVisibleImagesLoaded 
        {
            get
            {
                return (GridItemCollection.SelectMany(row => row).All(item => item == null || !item.IsVisible || item.PixelsState != DVGridItemPixelsState.Pending));
            }
        }

        #region INotifyCollectionChanged implementation

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so a concurrent unsubscribe
        /// cannot null it between check and call; it is raised through AppContext.Invoke.
        /// </summary>
        private void _InvokeRaiseCollectionChangedEvent(NotifyCollectionChangedEventArgs args)
        {
            Action<NotifyCollectionChangedEventArgs> action = delegate(NotifyCollectionChangedEventArgs arg)
            {
                var collectionChanged = CollectionChanged;
                if (collectionChanged != null) collectionChanged(this, arg);  
            };
            s_log.DebugFormat("Raising collection changed event: {0}", args.Action);
            AppContext.Invoke(action, new object[] { args });
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Backing field for PropertyChanged, updated only through the compare-exchange loops
        /// below.
        /// </summary>
        private PropertyChangedEventHandler _PropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines the new handler with a snapshot and publishes it only if the field still
            // equals that snapshot; otherwise it retries with the newer value, so concurrent
            // subscriptions are not lost.
            add
            {
                PropertyChangedEventHandler handlerTemp = _PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handlerTemp;
                    var delegateBeingAdded = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    handlerTemp = Interlocked.CompareExchange(ref _PropertyChanged, delegateBeingAdded, comparand);
                }
                while(handlerTemp != comparand);
            }
            // Same retry loop as add, using Delegate.Remove.
            remove
            {
                PropertyChangedEventHandler handlerTemp = _PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handlerTemp;
                    var delegateBeingRemoved = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    handlerTemp = Interlocked.CompareExchange(ref _PropertyChanged, delegateBeingRemoved, comparand);
                }
                while(handlerTemp != comparand);
            }
        }

        /// <summary>
        /// Raised on the calling thread from a snapshot of the field; both grid callers already run
        /// inside AppContext actions.
        /// </summary>
        private void _RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = _PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates rows, not items: each Current is one IList of DVGridItem. A null grid
        /// enumerates nothing.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new GridDataEnumerator(GridItemCollection);
        }

        #endregion

        #region GridDataEnumerator
        private class GridDataEnumerator : IEnumerator
        {
            private readonly IList<IList<DVGridItem>> _theRows;
            // Enumerators are positioned before the first element    
            // until the first MoveNext() call.     
            private int _index = -1;

            public GridDataEnumerator(IList<IList<DVGridItem>> theRows)
            {
                // A null grid becomes an empty list, so the first MoveNext returns false.
                _theRows = theRows ?? new List<IList<DVGridItem>>();
            }

            public bool MoveNext()
            {
                _index++;
                return ((_theRows != null) && (_index < _theRows.Count));
            }

            public void Reset()
            {
                _index = -1;
            }

            public object Current
            {
                get { return (_MyCurrent); }
            }

            // Typesafe version of Current    
            private IList<DVGridItem> _MyCurrent
            {
                get
                {
                    // An index past the end is logged, and the indexer below then raises the
                    // list's own exception.
                    if (_theRows.Count <= _index)
                    {
                        s_log.ErrorFormat(CultureInfo.InvariantCulture, "** Bad index for the enumerator. the count={0}, _index={1}", _theRows.Count, _index);
                    }
                    return (_theRows[_index]);
                }
            }
        }
        #endregion >> GridDataEnumerator
    }
}
