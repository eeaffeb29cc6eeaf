/*
 * Creates and caches one Fc2Camera for the process. A volatile field lets later calls return
 * without locking, and the second null check inside the lock stops two threads from both building
 * a camera. Building one loads the camera configuration, derives the trigger mode from it, and
 * wires one wrapper and one helper into both the reacquire strategy and the camera.
 */
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.CameraDevice
{
    public static class CameraFactory
    {
        private static volatile ICamera _sCamera;
        private static readonly object SInstanceLock = new object();

        /// <summary>
        /// Passes a null logger, so a camera logger is created inside if this call builds the
        /// camera.
        /// </summary>
        public static ICamera GetFc2Camera()
        {
            return GetFc2Camera(null);
        }

        public static ICamera GetFc2Camera(ISoftwareLog logger)
        {
            if (_sCamera != null)
            {
                return _sCamera;
            }

            lock (SInstanceLock)
            {
                if (_sCamera != null)
                {
                    return _sCamera;
                }

                CameraConfig config = null;
                CameraConfigSerializer.Load(ProjectConfig.GetCameraConfigPath(), out config);
                // TriggerSource 0 is treated as the external hardware trigger. The resulting flag
                // goes to both the reacquire strategy and the camera.
                var usingExternalHardwareTrigger = config.TriggerSource == 0;

                // The logger matters only on the call that builds the camera. Later calls return
                // the cached camera with its first logger.
                if (logger == null)
                {
                    logger = Logger.CreateCameraLogger();
                }

                var managedCameraWrapper = new Fc2ManagedCameraWrapper(logger);
                var cameraHelper = new Fc2CameraHelper(managedCameraWrapper, logger);
                var numberOfFc2Retries = new CameraImageCaptureRetryMetrics();
                var reacquireImageStrategy = new Fc2DefaultReacquireImageStrategy(config, managedCameraWrapper, cameraHelper, numberOfFc2Retries, usingExternalHardwareTrigger, logger);
                // A second, separate metrics object, so the camera's counts and the reacquire
                // strategy's counts never mix.
                var cameraRetryMetrics = new CameraImageCaptureRetryMetrics();
                _sCamera = new Fc2Camera(config, managedCameraWrapper, cameraHelper, reacquireImageStrategy, cameraRetryMetrics, usingExternalHardwareTrigger, logger);
            }
            return _sCamera;
        }
    }
}
