/*
 * Supplies the object that passes captured-image notifications on to subscribers. The factory
 * holds a replaceable provider and falls back to a default ImageCapturedCallbackImp built during
 * static initialization. GenerateImageCaptureCallback asks the provider for its callback, and the
 * default returns itself, so each call yields the same instance until the provider is replaced.
 * Producers call SetData, which starts every subscribed handler without waiting for it.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class ImageCapturedCallbackFactory
    {
        private static IImageCapturedCallbackProvider _imageCapturedCallbackProvider;

        internal static IImageCapturedCallbackProvider ImageCapturedCallbackProvider
        {
            get
            {
                // Assigning null restores the default, because the getter substitutes the default
                // whenever the field is null.
                if (_imageCapturedCallbackProvider == null)
                    _imageCapturedCallbackProvider = _imageCapturedCallbackProviderDefault;

                return _imageCapturedCallbackProvider;
            }

            set { _imageCapturedCallbackProvider = value; }
        }

        /// <summary>
        /// Created once when the type is initialized, so every fallback in the getter reuses this
        /// one instance and keeps its subscribers.
        /// </summary>
        private static IImageCapturedCallbackProvider _imageCapturedCallbackProviderDefault =
            ImageCapturedCallbackImp.GetImageCaptureProvider();

        internal static IImageCapturedCallback GenerateImageCaptureCallback()
        {
            return ImageCapturedCallbackProvider.GetInterfaceObject();
        }
    }

    internal class ImageCapturedCallbackImp : IImageCapturedCallback, IImageCapturedCallbackProvider
    {
        internal static IImageCapturedCallbackProvider GetImageCaptureProvider()
        {
            return new ImageCapturedCallbackImp();
        }

        private ImageCapturedCallbackImp()
        {
        }

        #region IImageCaptured Members

        public event ImageResultsHandler ImageCaptured;

        public void SetData(CapturedImageInfo capturedImageInfo)
        {
            if (ImageCaptured != null)
            {
                // Listeners run asynchronously on the thread pool, so SetData doesn't wait for
                // them to finish. Each subscriber is started separately, because BeginInvoke on a
                // delegate with several subscribers throws ArgumentException.
                foreach (ImageResultsHandler listener in ImageCaptured.GetInvocationList())
                    listener.BeginInvoke(capturedImageInfo, null, null);
            }
        }

        #endregion


        #region IImageCapturedProvider implementation

        /// <summary>
        /// Returning this makes the provider and the callback the same object.
        /// </summary>
        public IImageCapturedCallback GetInterfaceObject()
        {
            return this;
        }

        #endregion
    }
}
