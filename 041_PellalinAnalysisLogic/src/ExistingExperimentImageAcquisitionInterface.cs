/*
 * Replays an experiment's stored image files as if an acquisition device produced them.
 * GetImageAcquisitionInterface hands out one shared instance aimed at the experiment's image
 * folder. StartListeningMode then reads each configured tag's file on a background thread and
 * raises ImageReadyEvent for every image it loads. A cancel event ends a run when EndListeningMode
 * is called, when an error is reported or when all tags are read. An idle event makes the next
 * start wait for the previous worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace Pellalin.Analysis.Logic
{
    [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
    internal class ExistingExperimentImageAcquisitionInterface : IImageAcquisitionInterface, IDisposable
    {
        /// <summary>
        /// The single instance is reused: a later call only swaps its tag processor and folder
        /// path, so every holder of the instance is retargeted.
        /// </summary>
        internal static IImageAcquisitionInterface GetImageAcquisitionInterface(IImageTagProcessor tagProcessor,
                                                                                ExperimentInfo experimentInfo)
        {
            lock (_syncRoot)
            {
                if (_imageAcquisitionInterface == null)
                    _imageAcquisitionInterface =
                        new ExistingExperimentImageAcquisitionInterface(tagProcessor);
                else
                    _imageAcquisitionInterface._tagProcessor = tagProcessor;

                string imageFolderPath = ExperimentInfoHelper.GetFullImageFolderPath(experimentInfo);
                _imageAcquisitionInterface._GetPath = imageFolderPath;
            }

            return _imageAcquisitionInterface;
        }

        /// <summary>
        /// The constructor is private, so instances come only from GetImageAcquisitionInterface,
        /// and error codes are registered before any error can be raised.
        /// </summary>
        private ExistingExperimentImageAcquisitionInterface(IImageTagProcessor tagProcessor)
        {
            ErrorRegistration.RegisterErrors();
            _GenerateImagesEventHandler = _ProcessImages;
            _tagProcessor = tagProcessor;
        }

        #region IImageAcquisitionInterface members

        /// <summary>
        /// Returns once any previous run has stopped and always reports true; images are read on a
        /// thread-pool thread through the delegate's BeginInvoke, and failures arrive only through
        /// DeviceErrorEvent.
        /// </summary>
        public bool StartListeningMode(IAcquisitionDeviceConfig acquisitionDeviceConfig)
        {
            lock (_lockStart)
            {
                // Stops a run still in progress and waits for its worker to finish first.
                _TriggerCancelEvent();
                _idleEvent.Wait();

                lock (_lockFiles)
                {
                    // Clearing cancel, storing the tags and resetting idle all happen under
                    // _lockFiles, the lock that also guards cancel checks and error reporting.
                    _cancelEvent.Reset();

                    _acquisitionDeviceConfig = acquisitionDeviceConfig;
                    _imageTags = acquisitionDeviceConfig.GetImageTags();

                    // Idle is reset before the worker starts, so the next start blocks in
                    // _idleEvent.Wait until _ProcessImages sets idle in its finally block.
                    _idleEvent.Reset();
                    _GenerateImagesEventHandler.BeginInvoke(this, null, null, null);
                }
            }

            return true;
        }

        private void _ProcessException(Exception exception)
        {
            var error = new ComponentError(AssemblyErrorCode.PlateImageReadError, exception);

            _SetLastError(error);
        }

        /// <summary>
        /// Each error handler is started with BeginInvoke, so the worker does not wait on handlers.
        /// Cancel is then set, so any reported error ends the current run.
        /// </summary>
        private void _SetLastError(IComponentError error)
        {
            lock (_lockFiles)
            {
                if (DeviceErrorEvent != null)
                {
                    var errorArgs = new GALRARIX.ImageAcquisitionInterface.CommunicationErrorEventArgs(error);
                    foreach (GALRARIX.ImageAcquisitionInterface.CommunicationError handler in DeviceErrorEvent.GetInvocationList())
                    {
                        handler.BeginInvoke(this, errorArgs, null, null);
                    }
                }
                _cancelEvent.Set();
            }
        }

        /// <summary>
        /// An 8-bit depth maps to Gray8, and every other depth maps to Gray16; for example, a
        /// 12-bit image is returned as Gray16.
        /// </summary>
        private PixelFormat _GetPixelFormatFromBitDepth(int depth)
        {
            switch (depth)
            {
                case 8:
                    return PixelFormats.Gray8;
                case 16:
                    return PixelFormats.Gray16;
                default:
                    return PixelFormats.Gray16;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        private ImageInfo _GetImage(ImageTag tag, int index)
        {
            try
            {
                string filename = _tagProcessor.ConvertTagToFile(tag);
                if (string.IsNullOrEmpty(filename))
                {
                    _SetLastError(
                        new ComponentError(AssemblyErrorCode.PlateImageReadNoImageError, null));
                    return null;
                }

                string filePath = Path.Combine(_GetPath, filename);
                if (!File.Exists(filePath))
                {
                    // A missing file at tag index i > 0 waits up to i times
                    // SingleWellAnalysisTimeout; index 3 waits three timeouts. Nothing ever sets
                    // the new ManualResetEventSlim, so only cancel or the timeout ends the wait,
                    // and then the missing-image error is reported.
                    if (index > 0)
                    {
                        var handles = new [] { new ManualResetEventSlim().WaitHandle, _cancelEvent.WaitHandle };


                        WaitHandle.WaitAny(handles, index * Settings.Default.SingleWellAnalysisTimeout);
                    }
                    _SetLastError(
                        new ComponentError(AssemblyErrorCode.PlateImageReadNoImageError, null));
                    
                    return null;
                }

                // The native buffer is copied into a managed array while the image is held, so the
                // returned ImageInfo keeps its pixels after the Pixels object is disposed.
                using (Pixels image = PixelsUtilities.Factory(filePath, 0, 0))
                {
                    var pixels = new byte[image.BufferSize];

                    image.Hold();
                    Marshal.Copy(image.PixelData, pixels, 0, image.BufferSize);
                    var imageInfo = new ImageInfo(pixels, image.Width, image.Height, image.Stride,
                                                  _GetPixelFormatFromBitDepth(image.BitDepth));
                    image.Release();

                    return imageInfo;
                }
            }
            catch (Exception exception)
            {
                // Any failure becomes a PlateImageReadError, which also cancels the run, and the
                // method returns null, so no ImageReadyEvent is raised for this tag.
                _ProcessException(exception);
                return null;
            }
        }

        #endregion

        private readonly object _lockFiles = new object();
        private readonly ManualResetEventSlim _cancelEvent = new ManualResetEventSlim(false);
        private readonly ManualResetEventSlim _idleEvent = new ManualResetEventSlim(true);
        private readonly object _lockStart = new object();
        private bool _IsCancelled()
        {
            lock (_lockFiles)
            {
                return _cancelEvent.IsSet;
            }
        }

        /// <summary>
        /// Cancel is checked before and after each read, because a read can wait or report an error
        /// that sets cancel; a cancelled run then raises no further events. Null tags are skipped.
        /// Finishing the loop sets cancel, and finally always sets idle.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types")]
        private void _ProcessImages(object sender, EventArgs eventArgs)
        {
            try
            {
                for (int i = 0; i < _imageTags.Count(); i++)
                {
                    if(_IsCancelled())
                        break; // canceling this acquisition, as we're probably done.

                    var imageTag = _imageTags.ElementAtOrDefault(i);
                    if (imageTag == null) continue;
                    var image = _GetImage(imageTag, i);

                    if(_IsCancelled())
                        break; // same reason as before.

                    if (ImageReadyEvent != null && image != null)
                    {
                        var readyArgs = new ImageReadyEventArgs(_acquisitionDeviceConfig.GetSettings(),
                                                                _imageTags.ElementAtOrDefault(i),
                                                                image);
                        foreach (ImageReady handler in ImageReadyEvent.GetInvocationList())
                        {
                            handler.BeginInvoke(this, readyArgs, null, null);
                        }
                    }
                }

                _TriggerCancelEvent();
            }
            catch (Exception exception)
            {
                _ProcessException(exception);
            }
            finally
            {
                _idleEvent.Set();
            }
        }

        private string _GetPath { get; set; }

        private static readonly object _syncRoot = new object();
        /// <summary>
        /// The field is volatile, so the return outside the lock in GetImageAcquisitionInterface
        /// reads the published instance.
        /// </summary>
        private static volatile ExistingExperimentImageAcquisitionInterface _imageAcquisitionInterface;

        /// <summary>
        /// This private event only supplies a delegate whose BeginInvoke runs _ProcessImages
        /// asynchronously.
        /// </summary>
        private event EventHandler _GenerateImagesEventHandler;

        void _TriggerCancelEvent()
        {
            lock (_lockFiles)
            {
                _cancelEvent.Set();
            }
        }

        private IAcquisitionDeviceConfig _acquisitionDeviceConfig;
        private IEnumerable<ImageTag> _imageTags;
        private IImageTagProcessor _tagProcessor;

        /// <summary>
        /// EndListeningMode only signals cancel and does not wait; the worker stops at its next
        /// cancel check.
        /// </summary>
        public void EndListeningMode()
        {
            _TriggerCancelEvent();
        }

        public event ImageReady ImageReadyEvent;
        public event GALRARIX.ImageAcquisitionInterface.CommunicationError DeviceErrorEvent;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both events are disposed once, and later calls return early.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                if (_cancelEvent != null)
                    _cancelEvent.Dispose();
                if (_idleEvent != null)
                    _idleEvent.Dispose();
            }

            _alreadyDisposed = true;
        }

        private bool _alreadyDisposed;
    }
}
