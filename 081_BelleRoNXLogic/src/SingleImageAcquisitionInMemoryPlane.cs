/*
 * Serves one image plane that is already in memory through the IPlane interface, with no file
 * behind it. The pixels and metadata given to the constructor are passed back through callbacks
 * queued with AppContext.BeginInvoke. The plane keeps one hold on the pixels from construction
 * until Dispose(true). Each pixel request adds a second hold that lasts only as long as its queued
 * callback, so the pixels stay alive while a callback is pending even if the plane is disposed
 * first. Only the channel step of the location varies, and the file-related members return empty
 * strings.
 */
using System;
using BelleRo.Globals;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    public class SingleImageAcquisitionInMemoryPlane : IPlane, IDisposable
    {
        #region Fields

        private readonly int _channelStep;

        private bool _alreadyDisposed;

        private readonly Pixels _pixels;
        private readonly PlaneMetadata _metadata;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SingleImageAcquisitionInMemoryPlane class.
        /// </summary>
        public SingleImageAcquisitionInMemoryPlane(Pixels pixels, PlaneMetadata metadata, int channelStep)
        {
            _channelStep = channelStep;
            _pixels = pixels;
            // This hold belongs to the plane and is matched by the Release in Dispose(true).
            _pixels.Hold();
            _metadata = metadata;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Interface Properties

        public bool UnableToLoad
        {
            // The data is already in memory, so loading is never reported as failed.
            get { return false; }
        }

        public SinglePlaneLocation Location
        {
            get
            {
                return new SinglePlaneLocation(
                    0,
                    0,
                    _channelStep,
                    0);
            }
        }

        #endregion Interface Properties

        #region Public Methods

        public void RequestPixelData(Action<IPlane, Pixels, Exception> callback, object hint)
        {
            if (_pixels != null)
            {
                // This hold covers the queued callback, and the wrapper below releases it after
                // the caller's callback returns. Without it, a Dispose that runs before the
                // callback could release the last hold on the pixels.
                _pixels.Hold();
            }

            var invokableMethod =
                new Action<Action<IPlane, Pixels, Exception>, IPlane, Pixels, Exception>(
                    (action, plane, pixels, exception) =>
                    {
                        action(plane, pixels, exception);
                        if (pixels != null)
                        {
                            pixels.Release();
                        }
                    });

            // The exception argument is always null because in-memory pixels cannot fail to load.
            AppContext.BeginInvoke(invokableMethod, new object[] { callback, this, _pixels, null });
        }

        public void RequestMetadata(Action<IPlane, PlaneMetadata, Exception> callback, object hint)
        {
            // Metadata needs no reference counting, so the caller's callback is queued directly.
            AppContext.BeginInvoke(callback, new object[] { this, _metadata, null });
        }

        public string DatasetDirectory
        {
            get { return string.Empty; }
        }

        public string GetPlaneFileName(SinglePlaneLocation location)
        {
            return string.Empty;
        }

        #endregion Interface Properties

        #region Protected Methods

        protected virtual void Dispose(bool isDisposing)
        {
            // This guard turns repeated Dispose calls into no-ops, so the plane's own hold is
            // released at most once.
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                _pixels.Release();
            }

            _alreadyDisposed = true;
        }

        #endregion Protected Methods
    }
}
