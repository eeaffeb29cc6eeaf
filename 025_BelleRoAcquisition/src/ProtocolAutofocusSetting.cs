using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ProtocolAutofocusSetting : ProtocolAutofocusSettingBase
    {
        private const string ProtocolAutofocusSettingID = @"ProtocolAutofocusSetting";

        public AutofocusSetting AutofocusSetting { get; private set; }

        /// <summary>
        /// Subscribes to the autofocus motor's connection event, so Shutdown must run to
        /// unsubscribe or this object stays reachable from the motor.
        /// </summary>
        public ProtocolAutofocusSetting(AutofocusSetting autofocusSetting)
            : base(ProtocolAutofocusSettingID, UserStrings.AcquisitionAutofocusDisplayName)
        {
            AutofocusSetting = autofocusSetting;
            AddParameter(AutofocusSetting);

            // We have to track the dynamic availability of the Autofocus Z device through that device
            // making us handle connection events on the client side of the device.
            AcquisitionManager.Manager.AutofocusZMotor.ClientParameterConnectionChanged += _HandleAutofocusMotorClientParameterChanged;

            // We have to handle subsequent changes in the availability of the Autofocus Z device, as well.
            AutofocusSetting.StepSize.AddModifiableDependencyOn(EnableStateAccess);
            // Each autofocus parameter's modifiability follows EnableStateAccess; Shutdown clears
            // these same dependencies.
            AutofocusSetting.Range.AddModifiableDependencyOn(EnableStateAccess);
            AutofocusSetting.Accuracy.AddModifiableDependencyOn(EnableStateAccess);
            AutofocusSetting.Algorithm.AddModifiableDependencyOn(EnableStateAccess);
            AutofocusSetting.IsOnlyBestFocusImageDisplayed.AddModifiableDependencyOn(EnableStateAccess);

            // Sets availability at construction, because the connection event only reports later
            // changes.
            _SetIsAutofocusUsedStateFromAutofocusZMotorAvailability();
        }

        /// <summary>
        /// On connect, availability is re-read from the motor; on disconnect it is forced off
        /// without querying the device.
        /// </summary>
        private void _HandleAutofocusMotorClientParameterChanged(object obj, ClientParameterConnectionChangedEventArgs args)
        {
            if (args.IsClientParameterConnected)
            {
                _SetIsAutofocusUsedStateFromAutofocusZMotorAvailability();
            }
            else
            {
                // In this situation we don't even have a device client to report this to.
                // Just go ahead and update the corresponding parameter.
                IsAutofocusUsed.SetIsAvailable(false);
            }
        }

        private void _SetIsAutofocusUsedStateFromAutofocusZMotorAvailability()
        {
            var dev = AcquisitionManager.Manager.AutofocusZMotor;
            var isDeviceAssigned = dev.IsConnected;
            IsAutofocusUsed.SetIsAvailable(isDeviceAssigned);
        }

        /// <summary>
        /// Clears every dependency added in the constructor and unsubscribes from the motor before
        /// the base shutdown.
        /// </summary>
        public override void Shutdown()
        {
            AutofocusSetting.StepSize.ClearAllDependencies();
            AutofocusSetting.Range.ClearAllDependencies();
            AutofocusSetting.Accuracy.ClearAllDependencies();
            AutofocusSetting.Algorithm.ClearAllDependencies();
            AutofocusSetting.IsOnlyBestFocusImageDisplayed.ClearAllDependencies();
            AutofocusFrequency.ClearAllDependencies();
            EnableStateAccess.ClearAllDependencies();
            IsAutofocusUsed.ClearAllDependencies();
            AcquisitionManager.Manager.AutofocusZMotor.ClientParameterConnectionChanged -= _HandleAutofocusMotorClientParameterChanged;
            base.Shutdown();
        }

        /// <summary>
        /// Availability is recomputed after loading, so the loaded state cannot leave autofocus
        /// marked available while the motor is disconnected.
        /// </summary>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            _SetIsAutofocusUsedStateFromAutofocusZMotorAvailability();
        }
    }
}
