using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// Base for laser pulse runners: derived classes supply the device range, parameter push,
    /// single point positioning and the pulse itself, while this class does validation,
    /// calibration, illumination switching and status.
    /// </summary>
    public abstract class FrapPulseRunnerBase
    {
        private const string ResourceFacilityName = "FrapPulseRunner";

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

        [AgentSmithIgnore]
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        protected static readonly IStatusLog FrapLogging = StatusOutputManager.GetLoggerByType(typeof(FrapPulseRunnerBase));

        /// <summary>
        /// Set by SendParameterToDevice; SynchronousPulseSinglePoint refuses to fire until it is
        /// true. It is set before the settings and hardware checks, so a failed check still leaves
        /// it true.
        /// </summary>
        private bool _areParametersInitialized;

        /// <summary>
        /// Set by _SetSinglePointPosition before its hardware check; SynchronousPulseSinglePoint
        /// refuses to fire until it is true.
        /// </summary>
        private bool _isPositionInitialized;

        #region Non-static

        #region Abstract Members

        protected abstract void InternalSynchronousPulseSinglePoint(FrapPulseSettings settings);

        protected abstract void InternalApplyParameters(FrapPulseSettings settings);

        protected abstract void InternalSetSinglePointPosition(double xDeviceUnits, double yDeviceUnits);

        /// <summary>
        /// Laser coordinate bounds. Calibration points are placed inside it and converted shape
        /// points are clamped to it.
        /// </summary>
        protected abstract Rect DeviceRange { get; }

        #endregion Abstract Members
        /// <summary>
        /// Set the Callback that will need to be used to
        /// calibrate all the Shape Data from image coordinates to Laser Coordianates
        /// </summary>
        /// <param name="frapCalibrationCallback"></param>
        public static void SetActiveCalibrationCallback(ActiveFrapCalibrationCallback frapCalibrationCallback)
        {
            // Static, so one callback is shared by every runner instance; a later call replaces
            // the earlier one.
            s_ActiveCalibrationCallback = frapCalibrationCallback;
        }

        /// <summary>
        /// Callback to use when applying calibration to shape data
        /// </summary>
        [SuppressMessage("Microsoft.Design","CA1024:UsePropertiesWhereAppropriate")]
        protected static FrapLaserCalibration GetActiveCalibration()
        {
            // Fails on an unset callback and also on a callback that returns null, so callers
            // always get a usable calibration or an exception.
            if (s_ActiveCalibrationCallback == null)
            {
                throw new AcquisitionFailureException("Pulse runner was not supplied with calibration callback");
            }
            var activeCalibrationCallback = 
                s_ActiveCalibrationCallback();
            if (activeCalibrationCallback == null)
            {
                throw new AcquisitionFailureException("Pulse runner calibration is null");
            }
            return activeCalibrationCallback;
        }

        #region Constructors

        protected FrapPulseRunnerBase()
        {
            // The job runner is static and created only once, by the first instance; later
            // instances share it and so share its busy state.
            if (s_pulseRunnerJob == null)
            {
                s_pulseRunnerJob = ThreadManager.CreateJobRunner("RunPulse");
            }
            _statusLock = new object();
            // Status is static, so building any new runner resets the shared status to Idle.
            Status = FrapPulseStatus.Idle;
        }

        #endregion Constructors

        #region Properties

        public static FrapPulseStatus Status { get; private set; }

        #endregion Properties

        #region Methods

        #region Public Methods

        public void AsynchronousPulse()
        {
            var acquisitionStatusMonitor = AcquisitionManager.Manager.AcquisitionStatusMonitor;
            // Refuse to start while another acquisition holds the system.
            if (!acquisitionStatusMonitor.IsSnapAvailable)
            {
                throw new AcquisitionFailureException("Cannot run pulse while another acquisition is active.");
            }

            // A call made while a pulse job is still running is silently ignored, with no
            // exception and no status change.
            if (!s_pulseRunnerJob.IsBusy)
            {
                // note: we have to retrieve the frap controller parameter. The reason for this is that currently there is no way to 
                // have heirarchies of DeviceSettings. There should only be one Frap Controller at any given time (well, except for milestones)
                // and therefore, we should be able to find it just by looking, rather than trying to find a heirarchical route to it.
                var illuminationSetting = AcquisitionManager.Manager.IlluminationSettingCollection.SelectedParameter;

                lock (_statusLock)
                {
                    Status = FrapPulseStatus.Running;
                }

                // Raised after Status is set so listeners see Running.
                _RaiseFrapPulseRunnerStatusChanged(new EventArgs());

                s_pulseRunnerJob.BeginJob(_HandlePulseRunnerJob, _HandlePulseRunnerJobCompleted, illuminationSetting);
            }
        }

        public static event EventHandler<EventArgs> FrapPulseRunnerStatusChanged;

        private void _RaiseFrapPulseRunnerStatusChanged(EventArgs e)
        {
            var handler = FrapPulseRunnerStatusChanged;
            if (handler != null)
            {
                // The event is static, so the sender is null rather than a runner instance.
                handler(null, e);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void _HandlePulseRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reset before reporting, so an error in the job still leaves the runner Idle and able
            // to pulse again.
            lock(_statusLock)
            {
                Status = FrapPulseStatus.Idle;
            }

            // e.Cancelled == true is not a valid case for the pulse runner.

            if (e.Error != null)
            {
                // Job exceptions end up here rather than at the caller of AsynchronousPulse.
                s_notificationHelper.Error(3501, e.Error.ToString());
            }

            _RaiseFrapPulseRunnerStatusChanged(new EventArgs());
        }

        private void _HandlePulseRunnerJob(object sender, DoWorkEventArgs e)
        {
            var acquisitionManager = AcquisitionManager.Manager;

            // In this step we draw the waveform and load the triggering parameter into the device

            // Don't draw if they're no points to pulse
            IList<Collection<Point>> polygonPoints;
            IList<Collection<Point>> polylinePoints;
            FrapCameraInfo cameraInfo;

            var frapDevice = acquisitionManager.Frap;
            // Regions are still in image coordinates; SetupShapes converts them to laser
            // coordinates.
            frapDevice.GetPulseRegions(out cameraInfo, out polygonPoints, out polylinePoints);

            var validPoints = false;
            try
            {
                // A validation failure is reported but not rethrown; validPoints stays false and
                // nothing is fired.
                validPoints = AcquisitionProtocolBase.ValidatePulseRegions(cameraInfo, polygonPoints, polylinePoints);
            }
            catch (AcquisitionFailureException afe)
            {
                ExceptionReporter.Reporter.HandleException(afe, ExceptionStatus.Continue);
                s_notificationHelper.Error(3501, afe.Message);
            }

            if (validPoints)
            {
                // We send the parameters to the device here because we need those before drawing the 
                // polygons
                var settings = acquisitionManager.ProtocolManager.FrapProtocol.FrapPulseSettings;
                // Parameters must be on the device before the shapes are loaded.
                SendParameterToDevice(settings);
                SetupShapes(polygonPoints, polylinePoints);

                // Null if the job argument was not an IlluminationSetting.
                var currentIllumination = e.Argument as IlluminationSetting;

                // here the fun begins. to increase determinism, the workloop is halted completely while the shutter
                // is open and the laser is firing. This is completed in two steps here by calling SynchronousPulseShape.
                // the laser device brokers this action.
                SynchronousPulseShape(currentIllumination);
            }
        }

        private void _CheckFrapSettingsAndHardware(IXmlSerializable settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (!AcquisitionManager.Manager.Frap.LaserHardwareStateAccess.UiIsAvailable)
            {
                throw new AcquisitionFailureException(@"No laser device available to pulse");
            }
        }

        /// <summary>
        /// Non-threadsafe, Synchonronous call to pulse a single location. Intended use is to TestPulse a system.
        /// </summary>
        /// <param name="settings"></param>
        public void SynchronousPulseSinglePoint(FrapPulseSettings settings)
        {
            _CheckFrapSettingsAndHardware(settings);

            if (!_areParametersInitialized)
            {
                throw new AcquisitionFailureException(@"Attempting to pulse the laser before the values were initialized");
            }

            if (!_isPositionInitialized)
            {
                throw new AcquisitionFailureException(@"Attempting to pulse the laser before the pulse position is initialized");
            }

            var acquisitionManager = AcquisitionManager.Manager;
            // note: we have to retrieve the frap controller parameter. The reason for this is that currently there is no way to 
            // have heirarchies of DeviceSettings. There should only be one Frap Controller at any given time (well, except for milestones)
            // and therefore, we should be able to find it just by looking, rather than trying to find a heirarchical route to it.
            var illuminationSetting = acquisitionManager.IlluminationSettingCollection.SelectedParameter;
            _SynchronousPulseOperation(illuminationSetting, () => InternalSynchronousPulseSinglePoint(settings));
        }

        public void SendParameterToDevice(FrapPulseSettings settings)
        {
            // Set before the checks below, so a throwing check still marks parameters as
            // initialized.
            _areParametersInitialized = true;
            _CheckFrapSettingsAndHardware(settings);
            var deviceName = AcquisitionManager.Manager.Frap.DeviceName;
            var deviceParameters = AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);
            // choose the exposure, etc. The initializations here will override the defaults.
            TrySetDeviceParameterValue(deviceParameters, "LaserPulseExposureInMsec", settings.PulseExposure.GetValue());
            TrySetDeviceParameterValue(deviceParameters, "MicropointMosaicExternalTrigger", settings.MosaicExternalTrigger.GetValue());
            TrySetDeviceParameterValue(deviceParameters, "LaserPulseCount", settings.NumberOfPulses.GetValue());
            // Runs after the generic parameters so the derived device can override or add to them.
            InternalApplyParameters(settings);
        }

        protected void TrySetDeviceParameterValue(CollectionParameter<AcquisitionClientParameter> deviceParameters, string parameterId, object value)
        {
            if (deviceParameters.ContainsId(parameterId))
            {
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: SetValue {0} = {1}", parameterId, value));
                deviceParameters[parameterId].Value = value;
            }
        }

        /// <summary>
        /// Initialize a single point location on the laser device. This device method differs
        /// from the other methods in this section, in that it sets a single point location, and is
        /// intended mainly for use in calibration operations.
        /// </summary>
        /// <param name="xDeviceUnits"></param>
        /// <param name="yDeviceUnits"></param>
        private void _SetSinglePointPosition(double xDeviceUnits, double yDeviceUnits)
        {
            _isPositionInitialized = true;

            if (!AcquisitionManager.Manager.Frap.LaserHardwareStateAccess.UiIsAvailable)
            {
                throw new AcquisitionFailureException(@"No laser device available to pulse");
            }
            InternalSetSinglePointPosition(xDeviceUnits, yDeviceUnits);
        }

        public void TestPulse(FrapPulseSettings settings)
        {
            SendParameterToDevice(settings);
            // fire at the center of the device range
            var rect = DeviceRange;
            // Example: a range of Left 0, Width 4096 gives centerX 2048.
            var centerX = rect.Left + (rect.Width*0.5);
            var centerY = rect.Top + (rect.Height * 0.5);

            // Position must be set before SynchronousPulseSinglePoint, which refuses to fire
            // otherwise.
            _SetSinglePointPosition(centerX, centerY);
            SynchronousPulseSinglePoint(settings);
        }
        /// <summary>
        /// This method issues a pulse for the purposes of calibration
        /// </summary>
        /// <param name="pulseSettings"></param>
        /// <param name="pointId"></param>
        /// <param name="rangeFactor"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "all the cases are inevitable")]
        public Point CalibrationPulse(FrapPulseSettings pulseSettings, FrapCalibrationPointId pointId, double rangeFactor)
        {
            double relativeX = 0;
            double relativeY = 0;
            switch (pointId)
            {
                case FrapCalibrationPointId.StartPointNoPulse:
                    // Returns without positioning or firing.
                    return new Point(0, 0);
                case FrapCalibrationPointId.UpperLeft:
                    relativeX = 0;
                    relativeY = 0;
                    break;
                case FrapCalibrationPointId.UpperCenter:
                    relativeX = 0.5;
                    relativeY = 0;
                    break;
                case FrapCalibrationPointId.UpperRight:
                    relativeX = 1;
                    relativeY = 0;
                    break;
                case FrapCalibrationPointId.MidLeft:
                    relativeX = 0;
                    relativeY = 0.5;
                    break;
                case FrapCalibrationPointId.MidCenter:
                    relativeX = 0.5;
                    relativeY = 0.5;
                    break;
                case FrapCalibrationPointId.MidRight:
                    relativeX = 1;
                    relativeY = 0.5;
                    break;
                case FrapCalibrationPointId.LowerLeft:
                    relativeX = 0;
                    relativeY = 1;
                    break;
                case FrapCalibrationPointId.LowerCenter:
                    relativeX = 0.5;
                    relativeY = 1;
                    break;
                case FrapCalibrationPointId.LowerRight:
                    relativeX = 1;
                    relativeY = 1;
                    break;
            }

            //Rescale points from outer edges to middle of frame
            var x = 0.5 + (relativeX - 0.5) * rangeFactor;
            var y = 0.5 + (relativeY - 0.5) * rangeFactor;

            var rect = DeviceRange;

            // Example: Left 100, Width 1000 and x 0.1 give laserX 200.
            var laserX = rect.Left + x * rect.Width;
            var laserY = rect.Top + y * rect.Height;

            // Set Position and Pulse.
            _SetSinglePointPosition(laserX, laserY);
            SynchronousPulseSinglePoint(pulseSettings);

            // return these so clients can report.
            return new Point(laserX, laserY);
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        protected virtual void InternalSetupShapes(IEnumerable<IEnumerable<Point>> polygonPoints, IEnumerable<IEnumerable<Point>> polylinePoints)
        {
            // Devices without shape support keep this default, so a shape pulse on them throws.
            throw new NotImplementedException(@"SetupShapes is unavailable using this device.");
        }

        /// <summary>
        /// Convert the shapes from image-space to device-space
        /// </summary>
        /// <param name="shapes"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        private IEnumerable<IEnumerable<Point>> _ApplyCalibrationToShapes(IEnumerable<IEnumerable<Point>> shapes)
        {
            if (shapes == null)
            {
                // A null shape list stays null, so a device can receive polygons without polylines
                // or the reverse.
                return null;
            }
            //Access the laser Calibration
            var activeCalibrationCallback = GetActiveCalibration();
            var rect = DeviceRange;
            //Transform all the points from image to Laser Postions
            //(Bounded within the device bounds)
            List<List<Point>> devicePolygons = new List<List<Point>>();
            foreach (var polygon in shapes)
            {
                var imagePoints = new List<Point>();
                foreach (var imagePoint in polygon)
                {
                    var laserPos = activeCalibrationCallback.ConvertImagePointToDevicePosition(imagePoint);

                    // Clamp so a point outside the calibrated field is fired at the nearest edge
                    // instead of outside the device range.
                    laserPos.X = Math.Min(laserPos.X, rect.Right);
                    laserPos.X = Math.Max(laserPos.X, rect.Left);
                    laserPos.Y = Math.Min(laserPos.Y, rect.Bottom);
                    laserPos.Y = Math.Max(laserPos.Y, rect.Top);
                    imagePoints.Add(laserPos);
                }
                devicePolygons.Add(imagePoints);                
            }
            return devicePolygons;
        }

        /// <summary>
        /// Sets up the pulse shape(s).
        /// </summary>
        /// <param name="polygonPoints"></param>
        /// <param name="polylinePoints"></param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "These are enumerable lists of lists. Live with it.")]
        public void SetupShapes(IEnumerable<IEnumerable<Point>> polygonPoints, IEnumerable<IEnumerable<Point>> polylinePoints)
        {
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: SetupShapes"));
            var devicePolygons = _ApplyCalibrationToShapes(polygonPoints);
            var devicePolylines = _ApplyCalibrationToShapes(polylinePoints);
            InternalSetupShapes(devicePolygons, devicePolylines);
        }

        protected virtual void InternalSynchronousPulseShape()
        {
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: InternalSynchronousPulseShape"));
        }

        public void SynchronousPulseShape(IlluminationSetting currentIllumination)
        {
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: SynchronousPulseShape"));
            _SynchronousPulseOperation(currentIllumination, InternalSynchronousPulseShape);
        }

        private void _SynchronousPulseOperation(DeviceSetting<IlluminationSettingItem> currentIllumination, Action pulseOperation)
        {
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: _SynchronousPulseOperation"));
            var acquisitionManager = AcquisitionManager.Manager;

            var pulseIlluminationSettingNameParameter = acquisitionManager.Frap.PulseIlluminationSettingName;
            // The pulse light path is looked up by its configured name at each pulse.
            var pulseIlluminationSetting = acquisitionManager.GetIlluminationSettingByName(pulseIlluminationSettingNameParameter.GetValue());
            if (pulseIlluminationSetting == null)
            {
                throw new AcquisitionFailureException("Cannot pulse shape since pulse illumination setting is null");
            }
            try
            {
                // Switching to the pulse illumination is queued, and the wait below lets it
                // complete before the shutters open.
                pulseIlluminationSetting.AddToQueue();

                // PULSE THE SHAPE(S)
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
                //since we are only pulsing with Laser we need to find the correct illumination
                pulseIlluminationSetting.OpenAllActiveShutters();
                pulseOperation.Invoke();
            }
            finally
            {
                // Runs even when the pulse throws, so the shutters are closed and the previous
                // light path is queued again.
                pulseIlluminationSetting.CloseAllActiveShutters();
                // RESTORE LIGHT PATH BEFORE CHANGING ANYTHING ELSE
                currentIllumination.AddToQueue();
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
                // Waits up to 10000 ms for the restore to finish before returning.
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds); // DEADLOCK WARNING can cause a huge deadlock if we can't restore the light path (esp with tri-cam)
            }
        }

        #endregion Private Methods

        private readonly object _statusLock;
        private static ActiveFrapCalibrationCallback s_ActiveCalibrationCallback;
        #endregion Non-static
        #region Static
        private static BackgroundJobRunner s_pulseRunnerJob;
        #endregion
        #endregion Methods
    }
}
