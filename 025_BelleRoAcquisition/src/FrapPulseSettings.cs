using System.Xml.Linq;

namespace BelleRo.Acquisition
{
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// FRAP Pulse settings (laser intensity and pulse duration)
    /// </summary>
    /// <portability>Portable</portability>
    /// <platform>win32</platform>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming", 
            "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FrapPulseSettings : ParameterSuite
    {
        private const string NumberOfPulsesID = "NumberOfPulses";

        /// <summary>
        /// Micro point attenuation parameter identifier
        /// </summary>
        private const string MicroPointAttenuationID = "Attenuation";

        /// <summary>
        /// High speed mosaic exposure parameter identifier
        /// </summary>
        private const string MosaicExposureID = "MosaicExposure";

        /// <summary>
        /// High speed mosaic with external trigger parameter identifier
        /// </summary>
        private const string MosaicExternalTriggerID = "MosaicExternalTrigger";

        /// <summary>
        /// Gets the number of pulses.
        /// </summary>
        /// <value>The number of pulses.</value>
        public ValueParameter<int> NumberOfPulses { get; private set; }

        /// <summary>
        /// Gets the micropoint attenuation.
        /// </summary>
        /// <value>The micropoint attenuation.</value>
        public ValueParameter<double> MicropointAttenuation { get; private set; }

        /// <summary>
        /// Gets the high speed mosaic exposure.
        /// </summary>
        /// <value>The high speed mosaic exposure.</value>
        public ValueParameter<double> PulseExposure { get; private set; }
        
        /// <summary>
        /// Gets the high speed mosaic external trigger.
        /// </summary>
        /// <value>The high speed mosaic external trigger.</value>
        public ValueParameter<int> MosaicExternalTrigger { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrapPulseSettings"/> class.
        /// </summary>
        public FrapPulseSettings() : base("FrapPulseSetting")
        {
            // Defaults to 10 pulses with a minimum of 1, so the single-point loop always fires at
            // least once.
            this.NumberOfPulses = ValueParameter<int>.Create(
                this,
                NumberOfPulsesID,
                UserStrings.FrapSettingNumberOfPulseDisplayName,
                UserStrings.FrapSettingNumberOfPulseDescription,
                Facets.All,
                10,
                new FixedLimitInt(1, int.MaxValue));

            this.MicropointAttenuation = ValueParameter<double>.Create(
                this,
                MicroPointAttenuationID,
                UserStrings.FrapSettingAttenuationDisplayName,
                UserStrings.FrapSettingAttenuationDescription,
                Facets.All,
                10.0,
                new FixedLimitDouble(0.0, double.MaxValue));

            // Has no limit, unlike the other numeric settings.
            this.PulseExposure = ValueParameter<double>.Create(
                this,
                MosaicExposureID,
                UserStrings.FrapSettingMosaicExposureDisplayName,
                UserStrings.FrapSettingMosaicExposureDescription,
                Facets.All,
                10.0);

            // Empty display name and description; shown only when the device has
            // "MicropointMosaicExternalTrigger".
            this.MosaicExternalTrigger = ValueParameter<int>.Create(
                this,
                MosaicExternalTriggerID,
                string.Empty,
                string.Empty,
                Facets.All,
                0);


            // Registers for laser device changes so availability follows the active device; the
            // subscription is never removed.
            AcquisitionManager.Manager.Frap.RequestLaserDeviceChangeNotification(this._HandleLaserDeviceChange);
            this._ConfigureParameterAvailability();
        }

        /// <summary>
        /// Handles the laser device change.
        /// </summary>
        private void _HandleLaserDeviceChange()
        {
            this._ConfigureParameterAvailability();
        }

        /// <summary>
        /// Set expected parameter's availablity if it exist in device parameter list.
        /// </summary>
        /// <param name="parameter">parameter to set visibility and availability</param>
        /// <param name="deviceParameters">device parameter list</param>
        /// <param name="deviceParameterId">expected device parameter</param>
        private void _SetParameterAvailability(
            ParameterBase parameter, 
            ICollectionParameter deviceParameters, 
            string deviceParameterId)
        {
            // A null device list hides and disables the setting.
            if (deviceParameters != null && deviceParameters.ContainsId(deviceParameterId))
            {
                parameter.SetIsVisible(true);
                parameter.SetIsAvailable(true);
            }
            else
            {
                parameter.SetIsVisible(false);
                parameter.SetIsAvailable(false);
            }
        }

        /// <summary>
        /// Determines what parameters should be made available.
        /// </summary>
        private void _ConfigureParameterAvailability()
        {
            var laserDeviceParameters = AcquisitionManager.Manager.Frap.LaserParameters;

            this._SetParameterAvailability(this.MicropointAttenuation, laserDeviceParameters, "MicropointLaserAttenuationValue");
            this._SetParameterAvailability(this.PulseExposure, laserDeviceParameters, "LaserPulseExposureInMsec");
            this._SetParameterAvailability(this.MosaicExternalTrigger, laserDeviceParameters, "MicropointMosaicExternalTrigger");

            // if the pulse count parameter is unavailable in fill pulse mode (clear and enqueue, clear and play.)
            // we set the the pulse count parameter availability by active frap device type
            // for example, single point may not have the pulse count parameter, but it supports multi pulse.
            this._SetParameterAvailability(this.NumberOfPulses, laserDeviceParameters, "LaserPulseCount");
            // Without LaserPulseCount, the pulse count still shows for single-point devices, which
            // repeat pulses in software. The check is skipped when no device parameters exist.
            if (!this.NumberOfPulses.GetIsAvailable() && laserDeviceParameters != null)
            {
                bool isSinglePoint = AcquisitionManager.Manager.Frap.DeviceType == FrapDeviceType.SinglePoint;
                this.NumberOfPulses.SetIsAvailable(isSinglePoint);
                this.NumberOfPulses.SetIsVisible(isSinglePoint);
            }
        }

        /// <summary>
        /// Creates itself from the XML data, and makes sure that the parameter
        /// availability is accurate for the currently active FRAP setup.
        /// </summary>
        /// <param name="xmlElement">XML data used to populate this <see cref="ParameterSuite"/></param>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);

            // Loaded XML can change availability flags, so they are recomputed for the current
            // device.
            this._ConfigureParameterAvailability();
        }
    }
}
