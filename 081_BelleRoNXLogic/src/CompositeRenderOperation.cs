/*
 * Builds one composite image for a plane location that spans all channels, by asking a render
 * engine for each selected channel's pixels asynchronously and merging them once every requested
 * channel has answered. SetupDataLoadingOverride counts the eligible channels and issues one
 * request per channel. Each reply arrives in _HandlePlanePixelDataReady, which holds the pixels in
 * a dictionary keyed by the channel's location. When the dictionary size reaches the requested
 * count, _Render averages the 8-bit gray planes, takes the per-component maximum over the color
 * planes, and the result goes to ReportLoadCompleted. The dictionary and counter are shared
 * between setup and the callbacks, and _CleanUp releases the held pixels after each attempt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.CacheManager;
using BelleRo.StatusOutput;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Cacheable object whose loaded value is the composite Pixels, produced asynchronously and
    /// reported through ReportLoadCompleted.
    /// </summary>
    internal class CompositeRenderOperation : AsyncCacheableObject<Pixels>
    {
        private readonly CollectionParameter<ChannelRenderSettings> _renderSettings;
        private readonly PlaneLocation _location;
        private readonly IPlaneRenderEngine _engine;
        /// <summary>
        /// Received pixels per channel location; values may be null, and each non-null value has
        /// been held and is released by _CleanUp.
        /// </summary>
        private readonly Dictionary<PlaneLocation, Pixels> _neededPixels;
        private readonly CompositeChannelSelection _channelSelection;
        /// <summary>
        /// Number of channels requested by the current load; the composite is rendered when the
        /// dictionary holds this many entries.
        /// </summary>
        private int _channelsDisplayed;
        /// <summary>
        /// Built once so every engine request passes the same delegate instance.
        /// </summary>
        private readonly Action<object, Pixels, Exception> _callbackDelegate;

        public CompositeRenderOperation(
            IPlaneRenderEngine engine,
            PlaneLocation location,
            CompositeChannelSelection channelSelection,
            CollectionParameter<ChannelRenderSettings> renderSettings
            )
            : base(
                Cache.ReportCacheRequest,
                Cache.ReportMemoryConsumptionChange
                )
        {
            if (engine == null) { throw new ArgumentNullException("engine"); }
            if (location == null) { throw new ArgumentNullException("location"); }
            if (renderSettings == null) { throw new ArgumentNullException("renderSettings"); }

            // A ChannelStep of -1 marks the all-channels location; each per-channel request then
            // sets a concrete ChannelStep.
            if (location.ChannelStep != -1)
            { throw new ArgumentException("The plane location has to correspond to all channels","location"); }

            _channelSelection = channelSelection;
            _engine = engine;
            // Copies the values, so later changes to the caller's location object do not affect
            // this operation.
            _location = new PlaneLocation(location.ZStep, location.TimeStep, location.ChannelStep, location.StageStep);
            _renderSettings = renderSettings;
            _neededPixels = new Dictionary<PlaneLocation, Pixels>();

            _callbackDelegate = _HandlePlanePixelDataReady;
            s_log.DebugFormat("New CompositeRenderOperation created, location = {0}", location);
        }

        /// <summary>
        /// The IsDisplayed check comes first, then the selection mode. For example, a displayed
        /// channel with IsResult true is included under AllChannels and ResultChannels but excluded
        /// under SourceChannels.
        /// </summary>
        private bool _IsChannelPartOfComposit(int channelNumber)
        {
            // IsVisible will be true if the color channel is off, IsDisplayed will be false if the channel is off.
            // Hence the below additional check.
            if (!_renderSettings[channelNumber].IsDisplayed.GetValue()) { return false; }

            switch (_channelSelection)
            {
                case CompositeChannelSelection.AllChannels:
                    return true;

                case CompositeChannelSelection.ResultChannels:
                    return _renderSettings[channelNumber].IsResult.GetValue();

                case CompositeChannelSelection.SourceChannels:
                    return !_renderSettings[channelNumber].IsResult.GetValue();
            }

            // Any other selection value includes the channel.
            return true;
        }

        protected override void SetupDataLoadingOverride(object hint)
        {
            // we create a new plane location for every thread, since nothing should touch _location
            var location = new PlaneLocation(0, 0, 0, 0);

            // Releases leftovers from an earlier load before the counter is reset, so stale
            // entries cannot count toward completion.
            _CleanUp();
            _channelsDisplayed = 0;

            // The index i serves both as the render settings index and as the requested
            // ChannelStep.
            for (int i = 0; i < _renderSettings.Count; i++)
            {
                if (_IsChannelPartOfComposit(i))
                {
                    _channelsDisplayed++; 
                    // The local location takes _location's Z, time and stage values plus this
                    // channel index, leaving _location itself at the all-channels step.
                    location.CopyValuesFrom(_location); location.ChannelStep = i;
                    _engine.RequestRenderedPixels(location, _callbackDelegate, hint);
                }
            }

            // With zero channels no callback would ever arrive, so completion is reported at once
            // with no pixels and no error.
            if (_channelsDisplayed == 0)
            {
                // There are no channels given to be rendered. so forget about it.
                this.ReportLoadCompleted(null, null);
            }
            
            // The logged location is the one from the last request made.
            s_log.DebugFormat("CompositeRenderOperation, requested {0} intermediates, location = {1}", _channelsDisplayed, location);
        }

        /// <summary>
        /// Releases only the non-null entries, then clears the dictionary so the next count starts
        /// at zero.
        /// </summary>
        private void _CleanUp()
        {
            foreach (var pair in _neededPixels.Where(pair => pair.Value != null))
            {
                pair.Value.Release();
            }
            _neededPixels.Clear();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification="We catch the general exception since this code runs threaded, so we use an error reporting mechanism to report all exceptions.")]
        private void _HandlePlanePixelDataReady(
            object singleRenderOperation, 
            Pixels pixels,
            Exception exception
            )
        {
            // this code runs threaded, so exceptions are reported here since they don't show up otherwise
            try
            {
                // in case some exception was thrown, we have to cancel this operation (notice that these exceptions are 
                // also related to some error in the renderer)
                if (State != CacheItemState.DataPending) { return; }
                // An error from any channel aborts the whole composite: the collected planes are
                // released and the failure is reported. Callbacks that arrive when State is no
                // longer DataPending return at the check above.
                if (exception != null)
                {
                    _CleanUp();
                    ReportLoadCompleted(null, exception);
                    return;
                }

                s_log.DebugFormat("CompositeRenderOperation, pixel data ready, {0}/{1} pixels, location = {2}", _neededPixels.Count, _channelsDisplayed, _location);
                // The first argument is cast to SingleRenderOperation, and its Location, which
                // differs per channel, is the dictionary key.
                var location = ((SingleRenderOperation) singleRenderOperation).Location;

                // A second reply for the same location is ignored, so it cannot count twice toward
                // completion.
                if (!_neededPixels.ContainsKey(location))
                {
                    // A null result is still stored so the channel counts as arrived; _Render
                    // skips null entries.
                    if (pixels != null) { pixels.Hold(); }
                    _neededPixels[location] = pixels;

                    // For example, with three displayed channels the third distinct arrival makes
                    // the count 3 and triggers the render.
                    if (_neededPixels.Count == _channelsDisplayed)
                    {
                        // ok, we're done, let's call Render and report the result
                        Pixels buffer = null;
                        try
                        {
                            buffer = _Render();
                        }
                        catch (Exception e)
                        {
                            ExceptionReporter.Reporter.HandleException(e);
                            this.ReportLoadCompleted(null, e);
                            return;
                        }
                        finally
                        {
                            // Runs whether _Render succeeds or throws, releasing the channel
                            // inputs; the returned buffer is a separate object.
                            _CleanUp();
                        }
                        this.ReportLoadCompleted(buffer, null);
                    }
                }
            }
            catch (NullReferenceException e)
            {
                // Only NullReferenceException is caught here; it is reported and ends the load
                // with that error.
                ExceptionReporter.Reporter.HandleException(e);
                this.ReportLoadCompleted(null, e);
            }             
        }

        /// <summary>
        /// Render the collected planes into one combined image. This function might alter the order of the 
        /// pixels. The caller has to make sure he doesn't rely on the set in the dictionary match the channel number
        /// after that call.
        /// </summary>
        private unsafe Pixels _Render()
        {
            // find size
            int width = 0, height = 0;
            // Width and height come from the first non-null plane, and every other plane is
            // indexed with these dimensions.
            foreach (var pixels in _neededPixels.Values.Where(pixels => pixels != null))
            {
                width = pixels.Width;
                height = pixels.Height;
                break;
            }

            // if this is entered we have no image and return null
            if (width == 0) { return null; }

            // prepare pixels and color lists
            var grayPlanes = _neededPixels.Values.Where(
                pixels8 => pixels8 != null && pixels8.BitDepth == 8 && !(pixels8 is PixelsIndexedColor)).Select(
                    pixels8 => (Pixels8) pixels8);

            // Indexed-color planes and 32-bit planes go here; 8-bit indexed planes are excluded
            // from the gray set, and planes of other depths land in neither group.
            var colorPlanes = _neededPixels.Values.Where(
                colorPixels => colorPixels != null && (colorPixels is PixelsIndexedColor || colorPixels.BitDepth == 32));

            var gray = (Pixels8)null;

            // grayPlanes is a deferred query, so each Count() and foreach enumerates the
            // dictionary again.
            if (grayPlanes.Count() > 0)
            {
                gray = new Pixels8(width, height);
                gray.Hold();

                // mean's intensity of all monochrome planes - we make it fast by looping linearly over all pixels
                int c = grayPlanes.Count();
                // Holds one row pointer per gray plane, refilled for each row so the inner loop
                // walks memory linearly.
                var colors = new byte*[c];
                for (int y = 0; y < height; y++)
                {
                    var g = gray[y];
                    int n = 0;
                    foreach (var pixels in grayPlanes)
                    { 
                        colors[n++] = pixels[y];
                    }
                    for (int x = 0; x < width; x++)
                    {
                        // ... over all planes
                        int sum = 0;
                        for (int k = 0; k < c; k++)
                        {
                            sum += colors[k][x];
                        }
                        // Integer division truncates the mean: values 10, 11 and 12 sum to 33 and
                        // give 11, while 10 and 11 sum to 21 and give 10.
                        g[x] = (byte) (sum / c);
                    }
                }
            }

            // now output
            Pixels32 composite = null;
            foreach (var channel in colorPlanes)
            {
                var pixels = channel as PixelsIndexedColor;
                // The first color plane initializes the buffer and later planes are merged into
                // it.
                if (composite == null)
                {
                    // create buffer
                    composite = new Pixels32(width, height);
                    composite.Hold();

                    if (channel.BitDepth == 32)
                    {
                        // full color input
                        composite.CopyFrom(channel);
                    }
                    else if (pixels != null)
                    {
                        // index color input
                        var colorMap = new ColorMap(pixels.Palette.Colors);

                        // The palette is turned into a lookup table that maps each 8-bit index to
                        // an ARGB value.
                        ImageConverter.Convert8BitImageToArgb(pixels, composite, colorMap.LookupTable);
                    }
                    // Skips the merge step so the first plane is not combined with itself.
                    continue;
                }


                // combine it to the output

                if (pixels != null)
                {
                    // index color input
                    var palette = pixels.Palette.Colors;

                    for (int y = 0; y < height; y++)
                    {
                        // The indexed plane is read as bytes, each byte indexing into the palette.
                        var g = ((Pixels8) pixels)[y];
                        var c = composite.ArgbRow(y);
                        for (int x = 0; x < width; x++)
                        {
                            var color = palette[*g];
                            // Each component keeps the maximum and alpha is left unchanged:
                            // composite (200,10,0) merged with palette color (50,120,0) gives
                            // (200,120,0).
                            if (color.R > c->R)
                            {
                                c->R = color.R;
                            }
                            if (color.G > c->G)
                            {
                                c->G = color.G;
                            }
                            if (color.B > c->B)
                            {
                                c->B = color.B;
                            }

                            c++;
                            g++;
                        }                        
                    }
                }
                else if(channel.BitDepth == 32) 
                {
                    // full color input
                    var p = (Pixels32) channel;
                    for (int y = 0; y < height; y++)
                    {
                        var from = p.ArgbRow(y);
                        var to = composite.ArgbRow(y);
                        for (int x = 0; x < width; x++)
                        {
                            // Same per-component maximum as for indexed planes, read directly from
                            // the 32-bit source row.
                            if (from->R > to->R)
                            {
                                to->R = from->R;
                            }
                            if (from->G > to->G)
                            {
                                to->G = from->G;
                            }
                            if (from->B > to->B)
                            {
                                to->B = from->B;
                            }
                            to++;
                            from++;
                        }
                    }
                }
            }

            s_log.DebugFormat("CompositeRenderOperation, render, location = {0}", _location);

            // Either argument may be null here: composite when there are no color planes, gray
            // when there are no gray planes.
            var result = PixelOperations.CombineComposites(composite, gray) as Pixels;
            // Drops the local holds taken when these buffers were created, after the combination
            // has been made.
            if (composite != null) { composite.Release(); }
            if (gray != null) { gray.Release(); }

            return result;
        }
        #region static data

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(CompositeRenderOperation));
        #endregion
    }
}
