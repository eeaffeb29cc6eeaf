using System;
using System.Xml.Linq;

namespace BelleRo.Acquisition
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Core;

    /// <summary>
    /// Class that controls the full acquisition protocol used for FRAP (Fluorescence recovery after bleaching)
    /// acquisition.  
    /// </summary>
    /// <portability>non-portable (WPF Acquisition Parameters)</portability>
    /// <platform>win32</platform>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming", 
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FrapProtocol : AcquisitionProtocolBase
    {
        /// <summary>
        /// Protocol identifier passed to the base class.
        /// </summary>
        internal const string AcquisitionProtocolId = "FrapAcquisitionProtocol";

        private IList<Collection<Point>> _polygonPoints;

        private IList<Collection<Point>> _polylinePoints;

        private FrapCameraInfo _frapCameraInfo;

        private FrapPulseRunnerBase _pulseRunner;

        [System.CLSCompliant(false)]
        public FrapProtocol(
            BackgroundJobRunner runProtocolJob,
            SaveImagesManager saveImagesManager,
            AcquisitionCompleteCallback acquisitionCompleteCallback,
            AcquisitionStatusMonitor monitor,
            IAutofocusRunner autofocusRunner,
            IFocusStabilizerRunnerAcquisition focusStabilizerRunner)
            : base(
            FrapProtocol.AcquisitionProtocolId, 
            runProtocolJob, 
            saveImagesManager, 
            acquisitionCompleteCallback, 
            monitor, 
            autofocusRunner, 
            focusStabilizerRunner)
        {
            // Time series is forced on because the pulse is tied to a time step; FromXml
            // re-applies this.
            this.TimeSeries.IsSeriesPermitted = true;
            this.TimeSeries.IsSeriesUsed.Value = true;
            this.ZSeries.IsSeriesPermitted = false;

            // FRAP acquisition, stage position is fixed, z-axis is fixed
            this.StageSeries.IsSeriesPermitted = false;
            this.ProtocolActionsSetting.IsActionsPermitted = false;
            this.ChannelSeries.VariableNumberOfChannels.SetValue(false);
            this.ConfigureParameters(true);
        }


        /// <summary>
        /// Replaces any earlier runner; a null value makes PerformPulse skip the pulse.
        /// </summary>
        internal void SetPulseRunner(FrapPulseRunnerBase runner)
        {
            this._pulseRunner = runner;
        }

        private void _PrepareForPulse()
        {
            // try to get runner
            this.SetPulseRunner(AcquisitionManager.Manager.Frap.TryGetFrapRunner());
            // The runner is kept even when null, so PerformPulse also skips pulsing after this
            // throws.
            if (this._pulseRunner == null)
            {
                throw new AcquisitionFailureException("Not able to run pulse because pulse runner is null");
            }

            AcquisitionManager.Manager.Frap.GetPulseRegions(
                out this._frapCameraInfo,
                out this._polygonPoints,
                out this._polylinePoints);

            // validate the shape before pulse
            if (ValidatePulseRegions(this._frapCameraInfo, this._polygonPoints, this._polylinePoints))
            {
                // Send Pulse Parameters
                this._pulseRunner.SendParameterToDevice(this.FrapPulseSettings);
                // Setup scan shapes
                this._pulseRunner.SetupShapes(this._polygonPoints, this._polylinePoints);
            }
        }
        
        /// <summary>
        /// Pulses only at the exact configured time step, using the illumination of the current
        /// channel; all other steps pass through.
        /// </summary>
        protected override void PerformPulse(PlaneLocation locationReadyForSnap)
        {
            // check if pulse runner exist, TimeStep greater than pulse time point may happen
            // if TimeStep is the same as pulse time point, apply pulse
            // if there is no snap, maybe on guide mode or in some debug setting.
            if (this._pulseRunner != null && locationReadyForSnap.TimeStep == FrapPulseTimePoint.GetValue())
            {
                // Wait for Control and Peripheral Queue to be empty
                DeviceQueueManager.PushWaitForAllPeripheralOperations();

                // idle resource
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
                int channelStep = locationReadyForSnap.ChannelStep;
                IlluminationSetting illumination =
                            this.ChannelSeries.ChannelSettingsCollection[channelStep].IlluminationSetting;
                // The pulse runs inside a queue drain and a wait for idle so it does not overlap
                // other device operations.
                this._pulseRunner.SynchronousPulseShape(illumination);

                // fire pulse
                // Wait for Control and Peripheral Queue to be finished
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            }
        }

        /// <summary>
        /// Reads the regions and sends the pulse settings before acquisition, so a missing runner
        /// fails the run early.
        /// </summary>
        public override void PrepareForAcquire()
        {
            // obtain point scan parameter from UI and send them to device
            this._PrepareForPulse();
        }

        public override string ProtocolFileExtension
        {
            get { return "*.tia.xml"; }
        }

        protected override string ProtocolFileFilterName
        {
            get { return UserStrings.FrapProtocolFileFilter; }
        }

        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            // Applied after base.FromXml so a loaded protocol cannot switch the time series off.
            this.TimeSeries.IsSeriesPermitted = true;
            this.TimeSeries.IsSeriesUsed.Value = true;
        }
    }
}
