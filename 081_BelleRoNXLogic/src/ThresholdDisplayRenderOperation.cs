namespace BelleRo.NX.Logic
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using BelleRo.CacheManager;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;
    using BelleRo.Utilities.Core.DisplayOperations;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Asynchronous operation that renders a threshold overlay for a plane.
    /// </summary>
    internal class ThresholdDisplayRenderOperation : AsyncCacheableObject<Pixels>
    {
        /// <summary>
        /// _location is a clone, so later changes to the caller's location do not affect this
        /// operation.
        /// </summary>
        private readonly PlaneLocation _location;
        private readonly IPlaneSource _source;
        private Pixels _pixels;
        private readonly CollectionParameter<ChannelRenderSettings> _renderSettings;
        private readonly ThresholdDisplayParameters _thresholdDisplayParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThresholdDisplayRenderOperation"/> class.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <param name="location">The location.</param>
        /// <param name="renderSettings">The render settings.</param>
        /// <param name="thresholdDisplayParameters">The threshold display parameters.</param>
        public ThresholdDisplayRenderOperation(
            IPlaneSource dataset,
            PlaneLocation location,
            CollectionParameter<ChannelRenderSettings> renderSettings,
            ThresholdDisplayParameters thresholdDisplayParameters)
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

            if (renderSettings == null)
            {
                throw new ArgumentNullException("renderSettings");
            }

            if (thresholdDisplayParameters == null)
            {
                throw new ArgumentNullException("thresholdDisplayParameters");
            }

            // Save input variables
            _location = location.Clone();
            _source = dataset;
            _renderSettings = renderSettings;
            _thresholdDisplayParameters = thresholdDisplayParameters;
        }

        /// <summary>
        /// Allows the derived class to override and handle data loading on their own.
        /// </summary>
        /// <param name="hint">Any hint that is used for multiple async operations to execute essentially in an Atomic fashion
        /// so long as each has the same hint.
        /// For instance, to make sure the operation is executed configured with the same timeout.</param>
        protected override void SetupDataLoadingOverride(object hint)
        {
            // The overlay needs a valid channel index, and that channel must be displayed.
            int channelIndex = _thresholdDisplayParameters.SourceChannelStep.GetValue();

            // Only display the threshold if the Source is displayed
            if (channelIndex >= 0 &&
                _renderSettings.Count > channelIndex &&
                _renderSettings[channelIndex].IsDisplayed.GetValue())
            {
                // A location with channel -1 accepts any channel; otherwise it must match the
                // source channel.
                if (_location.ChannelStep == -1 || _location.ChannelStep == channelIndex)
                {
                    // This used only to load the pixels at the position where the test image input is
                    var loc = new SinglePlaneLocation(
                                                        _location.ZStep,
                                                        _location.TimeStep,
                                                        channelIndex,
                                                        _location.StageStep);
                    // Pixels are always fetched from the source channel at the requested Z, time
                    // and stage.
                    _source.GetPlaneByLocation(loc).RequestPixelData(_HandlePlanePixelDataReady, hint);
                    // Completion is reported from the pixel callback, so this path must not report
                    // again.
                    return;
                }
            }

            // Like a no-op--no pixel data means no threshold overlay will be generated.
            // The caller deals with this case.
            if (channelIndex < 0)
            {
                // A negative channel throws. An index that is out of range or hidden ends with
                // empty data instead.
                throw new LogicFailureException("Invalid source for threshold overlay display");
            }

            // An empty result with no error means no overlay is drawn.
            ReportLoadCompleted(null, null);
        }

        /// <summary>
        /// Callback for when pixels are ready.
        /// </summary>
        /// <param name="plane">Plane of pixel data that's ready.</param>
        /// <param name="pixels">Pixels that are ready.</param>
        /// <param name="exception">If not null, an error occurred while loading pixel data.</param>
        private void _HandlePlanePixelDataReady(IPlane plane, Pixels pixels, Exception exception)
        {
            if (exception != null)
            {
                ReportLoadCompleted(null, exception);
                return;
            }

            if (pixels == null)
            {
                ReportLoadCompleted(null, new ArgumentNullException("pixels", "Request for threshold display render called with null pixels"));
                return;
            }

            _pixels = pixels;
            // This hold keeps the pixels valid until _Render releases them in its finally block.
            _pixels.Hold();

            _Render();
        }

        /// <summary>
        /// This function creates a threshold plane based on the threshold parameters specified.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We catch the general exception since this code runs threaded, so we use an error reporting mechanism to report all exceptions.")]
        private void _Render()
        {
            // _Render is only called after _pixels is set, so this check does not normally fail.
            if (_pixels != null)
            {
                try
                {
                    int bitDepth = _pixels.BitDepth;
                    switch (bitDepth)
                    {
                        case 8:
                        // Only 8, 16 and 24 bit images are thresholded; any other depth reports a
                        // failure.
                        case 16:
                        case 24:
                            int low = _thresholdDisplayParameters.LowThreshold.GetValue();
                            int high = _thresholdDisplayParameters.HighThreshold.GetValue();
                            bool inclusive = _thresholdDisplayParameters.Inclusive.GetValue();
                            Color color = _thresholdDisplayParameters.ThresholdColor;

                            // Pixels that fall in the specified range are converted to white
                            Pixels temp8 = Utilities.Image.Arithmetic.PixelOperations.ThresholdTo8Bits(_pixels, low, high, inclusive) as Pixels;
                            // Convert the white pixels to a color specified by the user
                            Pixels32 returnPixels32 = new Pixels32(_pixels.Width, _pixels.Height);
                            // The colour map turns the 8-bit threshold mask into ARGB pixels in
                            // the chosen colour, including its alpha.
                            Utilities.Image.Arithmetic.ImageConverter.Convert8BitImageToArgb(temp8, returnPixels32, ColorMap.CreateFromArgb(color.A, color.R, color.G, color.B).LookupTable);

                            ReportLoadCompleted(returnPixels32, null);
                            break;
                        default:
                            var e = new LogicFailureException("ThresholdDisplayRenderOperation: Bit-depth of image is not supported");

                            ReportLoadCompleted(null, e);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Handle random exception
                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.SystemError);

                    // Exceptions will be placed in the cache.
                    ReportLoadCompleted(null, exception);
                }
                finally
                {
                    // Release the hold on the pixels
                    _pixels.Release();
                    // _pixels is cleared so the hold is released only once.
                    _pixels = null;
                }
            }
        }
    }
}
