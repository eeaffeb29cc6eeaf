/*
 * Loads one plane's pixel data and metadata asynchronously from a plane source and renders them
 * into a Pixels result for the cache. SetupDataLoadingOverride issues two independent requests.
 * Each callback stores its part and calls _Render, which proceeds only once both _pixels and
 * _metadata are set, so whichever arrives second triggers the render. Success and failures alike
 * are reported through ReportLoadCompleted. The held pixel buffer is released and both fields are
 * cleared after a render attempt.
 */
using System;
using System.Collections.Generic;
using BelleRo.CacheManager;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    internal class SingleRenderOperation : AsyncCacheableObject<Pixels>
    {
        private readonly MultiChannelRenderSettings _renderSettingsForAll;
        private readonly IChannelRenderSettings _renderSettings;
        private readonly SinglePlaneLocation _location;
        private readonly IPlaneSource _source;
        /// <summary>
        /// Null until the pixel callback succeeds. It is held from arrival until _Render finishes
        /// with it.
        /// </summary>
        private Pixels _pixels;
        /// <summary>
        /// Null until the metadata callback succeeds. Together with _pixels it gates _Render.
        /// </summary>
        private Dictionary<string, object> _metadata;

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SingleRenderOperation));

        public PlaneLocation Location
        {
            get { return _location; }
        }

        /// <summary>
        /// The base class receives the cache's request and memory-change reporting delegates.
        /// </summary>
        public SingleRenderOperation(IPlaneSource dataset, PlaneLocation location, MultiChannelRenderSettings renderSettingsForAll, IChannelRenderSettings renderSettings)
            : base(Cache.ReportCacheRequest, Cache.ReportMemoryConsumptionChange)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException("dataset");
            }
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }
            if (renderSettingsForAll == null)
            {
                throw new ArgumentNullException("renderSettingsForAll");
            }
            if (renderSettings == null)
            {
                throw new ArgumentNullException("renderSettings");
            }
            if (location.IsSingle == false)
            {
                throw new ArgumentException("The plane location has to correspond to a single plane", "location");
            }

            // The location is rebuilt as a SinglePlaneLocation from its four steps, which relies
            // on the IsSingle check above.
            _location = new SinglePlaneLocation(location.ZStep, location.TimeStep, location.ChannelStep, location.StageStep);

            _renderSettingsForAll = renderSettingsForAll;
            _renderSettings = renderSettings;

            _source = dataset;

            s_log.DebugFormat("New SingleRenderOperation created, location = {0}", location);
        }

        protected override void SetupDataLoadingOverride(object hint)
        {
            // When no plane exists at the location, completion is reported with neither a result
            // nor an error, and no data is requested. Otherwise the same hint is forwarded to both
            // requests.
            if (_source.GetPlaneByLocation(_location) != null)
            {
                // Both requests are issued back to back, and the code does not depend on which
                // callback completes first.
                _source.GetPlaneByLocation(_location).RequestPixelData(_HandlePlanePixelDataReady, hint);
                _source.GetPlaneByLocation(_location).RequestMetadata(_HandlePlaneMetadataReady, hint);
                s_log.DebugFormat("SingleRenderOperation, data requested, location = {0}", _location);
            }
            else
            {
                ReportLoadCompleted(null, null);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We catch the general exception since this code runs threaded, so we use an error reporting mechanism to report all exceptions.")]
        private void _HandlePlaneMetadataReady(IPlane plane, PlaneMetadata metadata, Exception exception)
        {
            if (exception != null)
            {
                ReportLoadCompleted(null, exception);
                s_log.Error("SingleRenderOperation: Exception received while when expecting metadata");
                return;
            }

            if (metadata == null)
            {
                ReportLoadCompleted(null, new ArgumentNullException("metadata", "Request for image render called with null metadata"));
                s_log.Error("SingleRenderOperation: Request for image render called with null metadata");
                return;
            }

            s_log.Debug("SingleRenderOperation: got metadata");

            // Only the metadata dictionary is kept. _Render does nothing yet if the pixels have
            // not arrived.
            _metadata = metadata.Data;
            _Render();
        }

        private void _HandlePlanePixelDataReady(IPlane plane, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                ReportLoadCompleted(null, exception);
                return;
            }

            if (pixels == null)
            {
                ReportLoadCompleted(null, new ArgumentNullException("pixels", "Request for image render called with null pixels"));
                return;
            }

            s_log.Debug("SingleRenderOperation: got pixels");

            _pixels = pixels;
            // Hold keeps the buffer alive until the finally block in _Render calls Release.
            _pixels.Hold();
            _Render();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We catch the general exception since this code runs threaded, so we use an error reporting mechanism to report all exceptions.")]
        private void _Render()
        {
            // This gate makes the second arrival do the work. For example, if pixels arrive first,
            // this check fails and nothing happens. When the metadata arrives later, both fields
            // are set and rendering runs.
            if (_metadata != null && _pixels != null)
            {
                try
                {
                    s_log.Debug("SingleRenderOperation: about to render pixels");

                    Pixels renderedImagePixels;
                    // Only bit depths 8, 16, 24 and 32 are rendered. A depth such as 12 falls to
                    // the default branch and is reported as a LogicFailureException.
                    switch (_pixels.BitDepth)
                    {
                        case 8:
                        case 16:
                        case 24:
                        case 32:
                            renderedImagePixels = PixelRenderer.NonLiveRender(_renderSettingsForAll, _renderSettings, _pixels, _metadata);
                            ReportLoadCompleted(renderedImagePixels, null);
                            break;
                        default:
                            LogicFailureException message1 = new LogicFailureException("SingleRenderOperation: Bit-depth of image is not supported");
                              ReportLoadCompleted(null, message1);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A render exception goes both to the global exception reporter and to the
                    // load result.
                    ExceptionReporter.Reporter.HandleException(ex);
                    ReportLoadCompleted(null, ex);
                }
                finally
                {
                    // This runs after both success and failure. Clearing both fields means a later
                    // callback would have to supply both parts again before another render.
                    _pixels.Release();
                    _pixels = null;
                    _metadata = null;
                }
            }
        }
    }
}
