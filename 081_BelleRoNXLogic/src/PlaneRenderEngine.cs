/*
 * Caches one render operation per plane location and kind, so repeated pixel requests for the same
 * plane reuse an operation held in the shared Cache. Four tables hold them: composite images,
 * results-only composites for split view, single-channel images grouped by channel, and threshold
 * overlays. Request methods look up or create an operation under one lock and register new ones
 * with Cache. They call RequestData after the lock is released, and results arrive through the
 * caller's callback. Settings-change and invalidation methods mark cached operations stale, while
 * Remove, Reset and Close take operations out of the tables and Cache and close them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Event data holding a transform name, set once by the internal constructor and read-only to
    /// everyone else.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class TransformRemovedEventArgs : EventArgs
    {
        public string TransformName { get; private set; }

        internal TransformRemovedEventArgs(string name)
        {
            TransformName = name;
        }
    }

    public class PlaneRenderEngine : IPlaneRenderEngine
    {
        /// <summary>
        /// Guards all four operation tables and the _initialized check in the request methods.
        /// Lookup, creation and Add happen while it is held, so two concurrent requests for one
        /// location cannot both add an entry.
        /// </summary>
        private readonly object _renderOperationsAccess = new object();

        /// <summary>
        /// Composite operations keyed by a location that is not single; InvalidateOperation looks
        /// them up with -1 in place of the channel. The channel selection is fixed when each entry
        /// is created and is not revisited when split view changes.
        /// </summary>
        private readonly Hashtable _compositeRenderOperations;
        /// <summary>
        /// Keyed by channel index; each value is a Hashtable from PlaneLocation to that channel's
        /// operation. Indices added after the constructor ran get a table on their first request.
        /// </summary>
        private readonly Hashtable _intermediateChannelRenderOperationsLists; // Dictionary<int, Dictionary<PlaneLocation, AsyncCacheableObject<Pixels>>>
        /// <summary>
        /// Threshold overlay operations keyed by the full requested location, filled only while the
        /// threshold is displayed.
        /// </summary>
        private readonly Hashtable _thresholdDisplayRenderOperations;
        /// <summary>
        /// Results-only composite operations, created only through RequestResultPixels while split
        /// view is on.
        /// </summary>
        private readonly Hashtable _resultChannelsRenderOperations;
        private readonly IPlaneSource _source;
        private readonly DVGridSettings _gridSettings;
        private readonly MultiChannelRenderSettings _renderSettingsForAll;
        private readonly CollectionParameter<ChannelRenderSettings> _renderSettings;
        private readonly ThresholdDisplayParameters _thresholdDisplayParameters;
        /// <summary>
        /// Set at the end of the constructor and cleared by Close; request and settings handlers
        /// return early while it is false, so a closed engine creates no new operations.
        /// </summary>
        private bool _initialized;

        public PlaneRenderEngine(IPlaneSource source, DVGridSettings gridSettings, ThresholdDisplayParameters thresholdDisplayParameters)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            if (gridSettings == null)
                throw new ArgumentNullException("gridSettings");

            _source = source;
            _gridSettings = gridSettings;
            _renderSettingsForAll = gridSettings.RenderSettingsForAll;
            _renderSettings = gridSettings.RenderSettings;
            _thresholdDisplayParameters = thresholdDisplayParameters;
            _compositeRenderOperations = new Hashtable();
            _intermediateChannelRenderOperationsLists = new Hashtable();
            _thresholdDisplayRenderOperations = new Hashtable();
            _resultChannelsRenderOperations = new Hashtable();

            // Channel tables are created here for the current channels; a channel added to the
            // render settings later gets its table on its first single-plane request.
            for (int i = 0; i < _renderSettings.Count; i++)
            {
                _intermediateChannelRenderOperationsLists[i] = new Hashtable();
            }

            _initialized = true;
        }

        /// <summary>
        /// Shared path of RequestRenderedPixels and RequestResultPixels: it reuses the cached
        /// operation for the location or builds and registers one, then asks it for data. It
        /// returns without ever invoking the callback when the engine is closed. Example: a
        /// location with channel 3 for which IsSingle is true goes to channel table 3, whereas a
        /// non-single location goes to the composite or result table depending on isResultsOnly.
        /// </summary>
        private void _RequestRenderedPixels(PlaneLocation location, Action<object, Pixels, Exception> callback, object hint, bool isResultsOnly)
        {
            // As the message states, -1 in T, Z or stage marks multiple steps, which one rendered
            // plane cannot stand for; only the channel may stay open.
            if (location.TimeStep == -1 || location.ZStep == -1 || location.StageStep == -1)
                throw new ArgumentException("Plane location can't represent multiple T, Z or Stage locations", "location");

            CacheableObjectBase<Pixels> operation = null;
            Hashtable channelOperations;

            lock (_renderOperationsAccess)
            {
                if (!_initialized)
                    return;

                if (!location.IsSingle)
                {
                    if (isResultsOnly)
                    {
                        if (_resultChannelsRenderOperations.ContainsKey(location))
                            operation = (CacheableObjectBase<Pixels>)_resultChannelsRenderOperations[location];
                    }
                    else
                    {
                        if (_compositeRenderOperations.ContainsKey(location))
                            operation = (CacheableObjectBase<Pixels>)_compositeRenderOperations[location];
                    }
                }
                else
                {
                    // A channel table can be missing for an index added to the render settings
                    // after construction; that case falls through to creation below.
                    if (_intermediateChannelRenderOperationsLists.Contains(location.ChannelStep))
                    {
                        channelOperations = (Hashtable)_intermediateChannelRenderOperationsLists[location.ChannelStep];
                        if (channelOperations.Contains(location))
                            operation = (CacheableObjectBase<Pixels>)channelOperations[location];
                    }
                }

                if (operation == null)
                {
                    if (!location.IsSingle)
                    {
                        // Outside split view a composite mixes all channels; in split view the
                        // normal and results-only requests each get their own channel set.
                        CompositeChannelSelection selection = CompositeChannelSelection.AllChannels;
                        if (_gridSettings.IsInSplitView.GetValue())
                            selection = isResultsOnly ? CompositeChannelSelection.ResultChannels : CompositeChannelSelection.SourceChannels;
                        // Keys are stored as clones because PlaneLocation is mutable (Remove sets
                        // ChannelStep on its copy), and a key changed after insertion could no
                        // longer be found.
                        operation = new CompositeRenderOperation(this, location, selection, _renderSettings);
                        if (isResultsOnly)
                            _resultChannelsRenderOperations.Add(location.Clone(), operation);
                        else
                            _compositeRenderOperations.Add(location.Clone(), operation);
                    }
                    else
                    {
                        // Single operations read from the plane source using the shared settings
                        // plus the requested channel's own settings.
                        operation = new SingleRenderOperation(_source, location.ToSingle(), _renderSettingsForAll, _renderSettings[location.ChannelStep]);
                        if (!_intermediateChannelRenderOperationsLists.Contains(location.ChannelStep))
                            _intermediateChannelRenderOperationsLists[location.ChannelStep] = new Hashtable();
                        ((Hashtable)_intermediateChannelRenderOperationsLists[location.ChannelStep]).Add(location.Clone(), operation);
                    }
                    // Only newly created operations are registered; a cached operation is already
                    // in Cache.
                    Cache.InsertCacheItem(operation);
                }
            }

            // Called outside the lock, so the lock covers only table bookkeeping and not the
            // operation's handling of the request.
            operation.RequestData(callback, hint);
        }

        public void RequestRenderedPixels(PlaneLocation location, Action<object, Pixels, Exception> callback, object hint)
        {
            _RequestRenderedPixels(location, callback, hint, false);
        }

        /// <summary>
        /// Results-only composites are built only in split view; otherwise the caller is still
        /// answered, with null pixels and no error.
        /// </summary>
        public void RequestResultPixels(PlaneLocation location, Action<object, Pixels, Exception> callback, object hint)
        {
            //If we don't have split view we have no results to get
            if (_gridSettings.IsInSplitView.GetValue())
            {
                _RequestRenderedPixels(location, callback, hint, true);
            }
            else
            {
                // The null reply is handed to AppContext.BeginInvoke instead of being invoked
                // directly.
                Action reportNothing = () => _ReportLoadedWithNull(callback);
                AppContext.BeginInvoke(reportNothing);
            }
        }

        private void _ReportLoadedWithNull(Action<object, Pixels, Exception> callback)
        {
            callback(null, null, null);
        }

        /// <summary>
        /// Uses the same location rule as the other requests, but keys by the full location
        /// including channel. It returns without any callback while the threshold display is off or
        /// the engine is closed.
        /// </summary>
        public void RequestThresholdPixels(PlaneLocation location, Action<object, Pixels, Exception> callback, object hint)
        {
            if (location.TimeStep == -1 || location.ZStep == -1 || location.StageStep == -1)
                throw new ArgumentException("Plane location can't represent multiple T, Z or Stage locations", "location");

            // The constructor accepts null threshold parameters; only this request rejects them.
            if (_thresholdDisplayParameters == null)
                throw new LogicFailureException("Threshold display parameters cannot be null");

            if (!_thresholdDisplayParameters.IsThresholdDisplayed.GetValue())
                return;

            CacheableObjectBase<Pixels> operation;

            lock (_renderOperationsAccess)
            {
                if (!_initialized)
                    return;

                if (_thresholdDisplayRenderOperations.ContainsKey(location))
                {
                    operation = (CacheableObjectBase<Pixels>)_thresholdDisplayRenderOperations[location];
                }
                else
                {
                    operation = new ThresholdDisplayRenderOperation(_source, location, _renderSettings, _thresholdDisplayParameters);
                    _thresholdDisplayRenderOperations.Add(location.Clone(), operation);
                    Cache.InsertCacheItem(operation);
                }
            }

            operation.RequestData(callback, hint);
        }

        /// <summary>
        /// Marks every cached operation in all four tables stale without removing any, so later
        /// requests reuse the same objects and produce their data again.
        /// </summary>
        public void InvalidateOperations()
        {
            foreach (Hashtable channelOperations in _intermediateChannelRenderOperationsLists.Values)
            {
                foreach (AsyncCacheableObject<Pixels> operation in channelOperations.Values)
                {
                    operation.InvalidateData();
                }
            }

            foreach (AsyncCacheableObject<Pixels> operation in _compositeRenderOperations.Values)
            {
                operation.InvalidateData();
            }

            foreach (AsyncCacheableObject<Pixels> operation in _resultChannelsRenderOperations.Values)
            {
                operation.InvalidateData();
            }

            foreach (AsyncCacheableObject<Pixels> operation in _thresholdDisplayRenderOperations.Values)
            {
                operation.InvalidateData();
            }
        }

        /// <summary>
        /// Only threshold overlay operations are invalidated, and only while the threshold is
        /// shown.
        /// </summary>
        public void HandleMeasureThresholdTransformParameterChanged()
        {
            if (_thresholdDisplayParameters.IsThresholdDisplayed.GetValue())
            {
                lock (_renderOperationsAccess)
                {
                    foreach (AsyncCacheableObject<Pixels> operation in _thresholdDisplayRenderOperations.Values)
                    {
                        operation.InvalidateData();
                    }
                }
            }
        }

        /// <summary>
        /// Drops every operation tied to this plane: each one found is removed from its table and
        /// from Cache, then closed.
        /// </summary>
        public void Remove(PlaneLocation location)
        {
            lock (_renderOperationsAccess)
            {
                if (_compositeRenderOperations.Contains(location))
                {
                    var operation = _compositeRenderOperations[location] as AsyncCacheableObject<Pixels>;
                    _compositeRenderOperations.Remove(location);
                    if (operation != null)
                    {
                        Cache.RemoveCacheItem(operation);
                        operation.Close();
                    }
                }

                if (_resultChannelsRenderOperations.Contains(location))
                {
                    var operation = _resultChannelsRenderOperations[location] as AsyncCacheableObject<Pixels>;
                    _resultChannelsRenderOperations.Remove(location);
                    if (operation != null)
                    {
                        Cache.RemoveCacheItem(operation);
                        operation.Close();
                    }
                }

                // Single-channel entries carry a concrete channel, so a copy of the location gets
                // its channel set to each displayed channel index in turn; entries of hidden
                // channels are left in place. Example: with channels 0 and 2 displayed, keys with
                // ChannelStep 0 and 2 are checked in every channel table.
                var singleLocation = location.Clone();
                foreach (Hashtable channelOperations in _intermediateChannelRenderOperationsLists.Values)
                {
                    for (int i = 0; i < _renderSettings.Count; i++)
                    {
                        if (_renderSettings[i].IsDisplayed.GetValue())
                        {
                            singleLocation.ChannelStep = i;

                            if (channelOperations.Contains(singleLocation))
                            {
                                var operation = channelOperations[singleLocation] as AsyncCacheableObject<Pixels>;
                                channelOperations.Remove(singleLocation);
                                if (operation != null)
                                {
                                    Cache.RemoveCacheItem(operation);
                                    operation.Close();
                                }
                            }
                        }
                    }
                }

                if (_thresholdDisplayRenderOperations.Contains(location))
                {
                    var operation = _thresholdDisplayRenderOperations[location] as AsyncCacheableObject<Pixels>;
                    _thresholdDisplayRenderOperations.Remove(location);
                    if (operation != null)
                    {
                        Cache.RemoveCacheItem(operation);
                        operation.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Empties the tables in two phases: operations are gathered and their tables cleared under
        /// the lock, then removed from Cache and closed after it is released. Per-channel tables
        /// are emptied but kept, so their channel indices stay registered.
        /// </summary>
        public void Reset()
        {
            object[] operations;
            int index;

            lock (_renderOperationsAccess)
            {
                // The array is sized from the three tables' counts taken under the same lock, so
                // it holds exactly what the loops below copy.
                int operationsCount = _compositeRenderOperations.Count;
                operationsCount += _resultChannelsRenderOperations.Count;
                operationsCount += _intermediateChannelRenderOperationsLists.Values
                                                                             .Cast<Hashtable>()
                                                                             .Sum(channelOperationList => channelOperationList.Count);
                operations = new object[operationsCount];
                index = 0;

                foreach (Hashtable channelOperations in _intermediateChannelRenderOperationsLists.Values)
                {
                    foreach (CacheableObjectBase<Pixels> operation in channelOperations.Values)
                    {
                        operations[index] = operation;
                        index++;
                    }
                    channelOperations.Clear();
                }

                foreach (CacheableObjectBase<Pixels> operation in _compositeRenderOperations.Values)
                {
                    operations[index] = operation;
                    index++;
                }
                _compositeRenderOperations.Clear();

                foreach (CacheableObjectBase<Pixels> operation in _resultChannelsRenderOperations.Values)
                {
                    operations[index] = operation;
                    index++;
                }
                _resultChannelsRenderOperations.Clear();
            }

            // Entries that are not AsyncCacheableObject<Pixels> stay in Cache and are not closed.
            foreach (AsyncCacheableObject<Pixels> operation in operations.OfType<AsyncCacheableObject<Pixels>>())
            {
                Cache.RemoveCacheItem(operation);
                operation.Close();
            }

            // Threshold operations are handled here, after the lock is released, and their table
            // is cleared last.
            foreach (AsyncCacheableObject<Pixels> operation in _thresholdDisplayRenderOperations.Values.OfType<AsyncCacheableObject<Pixels>>())
            {
                Cache.RemoveCacheItem(operation);
                operation.Close();
            }
            _thresholdDisplayRenderOperations.Clear();
        }

        /// <summary>
        /// Clearing _initialized first makes the request methods return before creating new
        /// operations; after Reset the channel tables themselves are discarded too.
        /// </summary>
        public void Close()
        {
            _initialized = false;
            Reset();
            _intermediateChannelRenderOperationsLists.Clear();
        }

        /// <summary>
        /// Reacts to a change in one channel's settings, and a ChannelName change invalidates
        /// nothing. IsDisplayed and DisplayedChannelCount leave that channel's single images valid
        /// and instead invalidate threshold operations when the channel is the threshold source.
        /// Any other property invalidates that channel's single images. Composite and result images
        /// are invalidated whenever the first check is passed. Example: IsDisplayed on channel 2
        /// with threshold source 2 invalidates threshold, composite and result operations but not
        /// channel 2's single ones.
        /// </summary>
        public void HandleGridSettingsChanged(ChannelRenderSettings settings, string propertyName)
        {
            lock (_renderOperationsAccess)
            {
                if (!_initialized || propertyName == "ChannelName")
                    return;

                // Stays -1 when the settings object is not found by ==, so no channel table or
                // threshold source can match it.
                int channelIndex = -1;
                for (int i = 0; i < _renderSettings.Count; i++)
                {
                    if (_renderSettings[i] == settings)
                    {
                        channelIndex = i;
                        break;
                    }
                }

                if (propertyName != "IsDisplayed" && propertyName != "DisplayedChannelCount")
                {
                    if (channelIndex != -1 && _intermediateChannelRenderOperationsLists.Contains(channelIndex))
                    {
                        var channelOperations = (Hashtable)_intermediateChannelRenderOperationsLists[channelIndex];
                        foreach (CacheableObjectBase<Pixels> operation in channelOperations.Values)
                        {
                            operation.InvalidateData();
                        }
                    }
                }
                else
                {
                    if (_thresholdDisplayParameters != null)
                    {
                        var thresholdChannel = _thresholdDisplayParameters.SourceChannelStep.GetValue();
                        // A negative source step matches no channel, so nothing is invalidated
                        // here.
                        if (thresholdChannel >= 0 && channelIndex == thresholdChannel)
                        {
                            foreach (CacheableObjectBase<Pixels> operation in _thresholdDisplayRenderOperations.Values)
                            {
                                operation.InvalidateData();
                            }
                        }
                    }
                }

                foreach (CacheableObjectBase<Pixels> operation in _compositeRenderOperations.Values)
                {
                    operation.InvalidateData();
                }

                foreach (CacheableObjectBase<Pixels> operation in _resultChannelsRenderOperations.Values)
                {
                    operation.InvalidateData();
                }
            }
        }

        /// <summary>
        /// Invalidates the cached operation for one location. For a single location, the composite
        /// and result entries of the same plane are looked up with -1 in place of the channel and
        /// invalidated too, but only when the single operation itself is cached. For a non-single
        /// location, only its own composite and result entries are invalidated.
        /// </summary>
        public void InvalidateOperation(PlaneLocation location)
        {
            if (location.IsSingle)
            {
                if (_intermediateChannelRenderOperationsLists.Contains(location.ChannelStep))
                {
                    var channelOperations = (Hashtable)_intermediateChannelRenderOperationsLists[location.ChannelStep];
                    if (channelOperations.Contains(location))
                    {
                        var operation = (CacheableObjectBase<Pixels>)channelOperations[location];
                        operation.InvalidateData();

                        var plane = new PlaneLocation(location.ZStep, location.TimeStep, -1, location.StageStep);

                        if (_compositeRenderOperations.Contains(plane))
                        {
                            var compositeOperation = (CompositeRenderOperation)_compositeRenderOperations[plane];
                            compositeOperation.InvalidateData();
                        }

                        plane = new PlaneLocation(location.ZStep, location.TimeStep, -1, location.StageStep);

                        if (_resultChannelsRenderOperations.Contains(plane))
                        {
                            var resultOperation = (CompositeRenderOperation)_resultChannelsRenderOperations[plane];
                            resultOperation.InvalidateData();
                        }
                    }
                }
            }
            else
            {
                if (_resultChannelsRenderOperations.ContainsKey(location))
                {
                    var operation = (CacheableObjectBase<Pixels>)_resultChannelsRenderOperations[location];
                    operation.InvalidateData();
                }

                if (_compositeRenderOperations.ContainsKey(location))
                {
                    var operation = (CacheableObjectBase<Pixels>)_compositeRenderOperations[location];
                    operation.InvalidateData();
                    return;
                }
            }
        }
    }
}
