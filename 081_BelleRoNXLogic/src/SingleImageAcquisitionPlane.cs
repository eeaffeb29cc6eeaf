/*
 * Exposes a single-channel image stored in a file as an IPlane. The constructor builds a
 * file-backed pixel cache item and a file-backed metadata cache item from the data's file name and
 * registers both in the shared Cache. Dispose removes them again. Pixel and metadata requests are
 * forwarded to those items, and CallbackHelper turns their callbacks into IPlane callbacks that
 * pass this plane instead of the cache item. If an earlier pixel load failed, the pixel request
 * does not reach the cache item and instead queues a failure callback.
 */
using System;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    internal class SingleImageAcquisitionPlane : IPlane, IDisposable
    {
        #region Fields

        private readonly SingleImageSingleChannelData _data;
        private readonly int _channelStep;

        private bool _alreadyDisposed;

        private readonly FileBasedCacheablePixels _pixels;
        private readonly FileBasedCacheableMetadata _metadata;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SingleImageAcquisitionPlane class.
        /// </summary>
        public SingleImageAcquisitionPlane(
            SingleImageSingleChannelData data, 
            int channelStep)
        {
            _data = data;
            _channelStep = channelStep;
            // Both cache items use the same file name from the channel data. This plane is only
            // built when that name is not null.
            _pixels = new FileBasedCacheablePixels(_data.FileName);
            _metadata = new FileBasedCacheableMetadata(_data.FileName);
            Cache.InsertCacheItem(_pixels);
            Cache.InsertCacheItem(_metadata);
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
            // The value is read live from the pixel cache item's state, not stored in the plane.
            get { return _pixels.State == CacheItemState.FailedToLoad; }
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

        

        public void RequestPixelData(Action<IPlane, Pixels, Exception> callback, object hint)
        {
            if (UnableToLoad)
            {
                // The failure is delivered asynchronously with null pixels, so callers get it
                // through the same callback path as a normal load.
                AppContext.BeginInvoke(
                    callback,
                    new object[]
                    {
                        this,
                        null,
                        new ExperimentManagerFailureException("Loading plane pixels previously failed.")
                    });
                return;
            }
            // A new helper is made for each request, so every callback is tied to this plane and
            // its own caller's delegate.
            _pixels.RequestData(new CallbackHelper<Pixels>(this, callback).RunCallback, hint);
        }

        public void RequestMetadata(Action<IPlane, PlaneMetadata, Exception> callback, object hint)
        {
            _metadata.RequestData(new CallbackHelper<PlaneMetadata>(this, callback).RunCallback, hint);
        }

        public string DatasetDirectory
        {
            // This plane has no dataset directory, so reading the property throws.
            get { throw new NotSupportedException(); }
        }

        public string GetPlaneFileName(SinglePlaneLocation location)
        {
            return string.Empty;
        }

        #endregion Interface Properties

        #region Protected Methods

        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            // The cache items are only removed when disposing explicitly and the cache is
            // initialized; otherwise the plane is just marked disposed.
            if (isDisposing && Cache.IsInitialized)
            {
                Cache.RemoveCacheItem(_pixels);
                Cache.RemoveCacheItem(_metadata);
            }

            _alreadyDisposed = true;
        }

        private class CallbackHelper<T>
        {
            readonly Action<IPlane, T, Exception> _callback;
            private readonly IPlane _plane;

            public CallbackHelper(IPlane plane, Action<IPlane, T, Exception> callback)
            {
                _callback = callback;
                _plane = plane;
            }

            /// <summary>
            /// The cache item passed as sourceObject is dropped, and the stored plane is sent to
            /// the callback in its place.
            /// </summary>
            public void RunCallback(object sourceObject, T data, Exception exception)
            {
                _callback(_plane, data, exception);
            }
        }
        #endregion Protected Methods
    }
}
