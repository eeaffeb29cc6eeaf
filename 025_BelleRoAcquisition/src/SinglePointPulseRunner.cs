/*
 * Drives the active FRAP laser device through the acquisition manager's named device parameters
 * and functions, looking up the device by name on every call. RetrieveRange reads the deferred X/Y
 * min and max into a cached rectangle that DeviceRange returns. The other overrides write the
 * attenuation, position the single point and fire pulses. The pulse method brackets its device
 * calls with a peripheral wait before and a queue-idle wait after.
 */
using System.Windows;

namespace BelleRo.Acquisition
{
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities;

    public class SinglePointPulseRunner : FrapPulseRunnerBase
    {

        /// <summary>
        /// Once set, this stays true, so a later call that finds the four range ids missing keeps
        /// the last cached range instead of throwing.
        /// </summary>
        private bool _isRangeInitialized;

        private double _deviceXMin;

        private double _deviceYMin;

        private double _deviceWidth;

        private double _deviceHeight;

        protected void RetrieveRange()
        {
            var frapActiveDeviceName = AcquisitionManager.Manager.Frap.DeviceName;
            var laserDeviceParameters =
                AcquisitionManager.Manager.GetDeviceParameterCollection(frapActiveDeviceName);

            // All four ids must be present for the range to be refreshed; one missing id skips the
            // whole update.
            if (laserDeviceParameters.ContainsId("LaserGetDeferredXMin") &&
                laserDeviceParameters.ContainsId("LaserGetDeferredXMax") &&
                laserDeviceParameters.ContainsId("LaserGetDeferredYMin") &&
                laserDeviceParameters.ContainsId("LaserGetDeferredYMax"))
            {
                this._deviceXMin = (double)laserDeviceParameters["LaserGetDeferredXMin"].Value;
                // Width is max minus min, so the Rect spans exactly min to max; for example XMin
                // -5 and XMax 5 give a width of 10.
                this._deviceWidth = ((double)laserDeviceParameters["LaserGetDeferredXMax"].Value) - this._deviceXMin;
                this._deviceYMin = (double)laserDeviceParameters["LaserGetDeferredYMin"].Value;
                this._deviceHeight = ((double)laserDeviceParameters["LaserGetDeferredYMax"].Value) - this._deviceYMin;
                this._isRangeInitialized = true;
            }


            // Throws only when no call has ever read the range successfully.
            if (!this._isRangeInitialized)
            {
                throw new AcquisitionFailureException("Unable to retrieve device range for pulse runner");
            }
        }

        /// <summary>
        /// Every read re-queries the device before building the Rect, so it throws when the range
        /// was never available.
        /// </summary>
        protected override Rect DeviceRange
        {
            get
            {
                this.RetrieveRange();
                return new Rect(this._deviceXMin, this._deviceYMin, this._deviceWidth, this._deviceHeight);
            }
        }

        
        protected override void InternalSynchronousPulseSinglePoint(FrapPulseSettings settings)
        {
            // Get the Manager
            var acquisitionManager = AcquisitionManager.Manager;
            var frapActiveDeviceName = acquisitionManager.Frap.DeviceName;

            // Wait for Control and Peripheral Queue to be empty
            DeviceQueueManager.PushWaitForAllPeripheralOperations();

            // Get the action
            var laserPulseFunction = acquisitionManager.TryGetDeviceFunction(
                frapActiveDeviceName,
                "LaserPulse") ?? acquisitionManager.TryGetDeviceFunction(frapActiveDeviceName, "LaserPulseAtXY");
            
            // LaserPulse is preferred, and LaserPulseAtXY is used only when the device has no
            // LaserPulse function.
            if (laserPulseFunction != null)
            {

                // Effective Pulse Count.
                int pulseCount = 1;
                // settings may contains pulse count
                if (settings.NumberOfPulses.GetIsAvailable())
                {
                    // The count stays 1 when NumberOfPulses is unavailable; for example, an
                    // available value of 10 gives 10 executions on a device without
                    // LaserPulseCount.
                    pulseCount = settings.NumberOfPulses.GetValue();
                }

                AcquisitionClientParameter frapPulseCountParameter = acquisitionManager.TryGetDeviceParameter(frapActiveDeviceName, "LaserPulseCount");
                // A device exposing LaserPulseCount gets a single Execute whatever pulseCount is,
                // and this method does not write that parameter.
                if (frapPulseCountParameter != null)
                {
                    // fire pulse once
                    laserPulseFunction.Execute(/*no-parameter-function*/null);
                }
                else
                {
                    // repeated pulse as specified pulse count
                    for (int activePulseIndex = 0; activePulseIndex < pulseCount; ++activePulseIndex)
                    {
                        laserPulseFunction.Execute(/*no-parameter-function*/null);
                    }
                }

            }
            else
            {
                throw new AcquisitionFailureException("Do pulse is not supported by the laser device");
            }

            // Wait for Control and Peripheral Queue to be finished
            DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
        }

        protected override void InternalApplyParameters(FrapPulseSettings settings)
        {
            var frapActiveDeviceName = AcquisitionManager.Manager.Frap.DeviceName;
            var laserDeviceParameters = AcquisitionManager.Manager.GetDeviceParameterCollection(frapActiveDeviceName);

            // Attenuation is sent only when the device exposes the value; the value is written
            // before the adjust function is looked up, so a missing function throws after the
            // write.
            if (laserDeviceParameters.ContainsId("MicropointLaserAttenuationValue"))
            {
                laserDeviceParameters["MicropointLaserAttenuationValue"].Value =
                    settings.MicropointAttenuation.GetValue();

                var laserAdjustFunction = AcquisitionManager.Manager.TryGetDeviceFunction(frapActiveDeviceName, "MicropointLaserAdjustAttenuation");
                if (laserAdjustFunction != null)
                {
                    laserAdjustFunction.Execute(/*no-param-function*/null);
                }
                else
                {
                    throw new AcquisitionFailureException("Adjust attenuation is not supported by the laser device");
                }
            }
        }

        protected override void InternalSetSinglePointPosition(double xDeviceUnits, double yDeviceUnits)
        {
            var frapActiveDeviceName = AcquisitionManager.Manager.Frap.DeviceName;
            var laserDeviceParameters =
                AcquisitionManager.Manager.GetDeviceParameterCollection(frapActiveDeviceName);

            // Throws before any coordinate is written if the range has never been obtained.
            this.RetrieveRange();

            TrySetDeviceParameterValue(laserDeviceParameters, "LaserSetDeferredX", xDeviceUnits);
            TrySetDeviceParameterValue(laserDeviceParameters, "LaserSetDeferredY", yDeviceUnits);

            var laserMoveToXYFunction = AcquisitionManager.Manager.TryGetDeviceFunction(frapActiveDeviceName, "LaserMoveToXY");
            var laserPulseAtXYFunction = AcquisitionManager.Manager.TryGetDeviceFunction(frapActiveDeviceName, "LaserPulseAtXY");

            // An explicit move runs only when the device lacks LaserPulseAtXY; otherwise only the
            // deferred X/Y values are written.
            if (laserMoveToXYFunction != null && laserPulseAtXYFunction == null)
            {
                laserMoveToXYFunction.Execute(/*no-param-function*/null);
            }
        }

    }
}
