/*
 * Keeps the focus stabilizer's parameters in step with whatever device is connected to the
 * autofocus Z motor. The constructor builds the value parameters and four state-access parameters,
 * and chains modifiability so that FocusStabilizerStateAccess gates the one-shot and continuous
 * state accesses, which in turn gate their own parameters. It then runs _Configure with no device
 * and subscribes to the motor's connection-changed event. Each connection change reruns
 * _Configure, which probes the device's parameter and function collections and enables only what
 * the device supports. FromXml loads saved values and then takes the hardware-enable value from
 * the device; Shutdown unsubscribes and returns everything to the unconfigured state.
 */
namespace BelleRo.Acquisition
{
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Represents the Focus Stabilizer Settings used by the application.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed. Suppression is OK here.")]
    public class FocusStabilizerSetting : ParameterSuite
    {
        #region Private Constants

        /// <summary>
        /// These are the suite's own parameter IDs, separate from the device parameter and function
        /// IDs such as AutofocusHardwareEnable that _Configure probes.
        /// </summary>
        private const string IsHardwareEnabledID = "IsHardwareEnabled";
        private const string AutofocusRangeID = "Range";
        private const string OneShotOffsetID = "OneShotOffset";
        private const string ContinuousOffsetID = "ContinuousOffset";
        private const string MemorizedPositionID = "MemorizedPosition";
        private const string ContinuousFrequencyInSecondsID = "ContinuousFrequencyInSeconds";
        private const string FocusStabilizerStateAccessID = "FocusStabilizerStateAccess";
        private const string OneShotStateAccessID = "OneShotStateAccess";
        private const string ContinuousStateAccessID = "ContinuousStateAccess";
        private const string FindContinuousOffsetStateAccessID = "FindContinuousStateAccess";

        #endregion Private Constants

        #region Private Fields

        /// <summary>
        /// Set only when _Configure finds a parameter collection for a connected device, and null
        /// otherwise. While it is null or empty, changes to IsHardwareEnabled are not sent to any
        /// device.
        /// </summary>
        private string _lastSetDeviceName;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the FocusStabilizerSetting class.
        /// </summary>
        public FocusStabilizerSetting()
            : base("FocusStabilizerSetting")
        {
            // The last argument is the set action, so every change of this value is forwarded
            // through _SetIsHardwareEnabledAction to the device's AutofocusHardwareEnable
            // parameter.
            this.IsHardwareEnabled = ValueParameter<bool>.Create(
                this,
                IsHardwareEnabledID,
                UserStrings.FocusStabilizerIsHardwareEnabledDisplayName,
                UserStrings.FocusStabilizerIsHardwareEnabledDescription,
                Facets.Modifiable | Facets.Available,
                false,
                null,
                this._SetIsHardwareEnabledAction);

            // Defaults to 100, and FixedLimitDouble bounds it between 0 and double.MaxValue; the
            // offsets and the frequency are created with no limit object.
            this.OneShotRange = ValueParameter<double>.Create(
               this,
               AutofocusRangeID,
               UserStrings.FocusStabilizerOneShotRangeDisplayName,
               UserStrings.FocusStabilizerOneShotRangeDescription,
               Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
               100,
               new FixedLimitDouble(0, double.MaxValue),
               null);

            this.OneShotOffset = ValueParameter<double>.Create(
               this,
               OneShotOffsetID,
               UserStrings.FocusStabilizerOneShotOffsetDisplayName,
               UserStrings.FocusStabilizerOneShotOffsetDescription,
               Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
               0,
               null,
               null);

            this.ContinuousOffset = ValueParameter<double>.Create(
               this,
               ContinuousOffsetID,
               UserStrings.FocusStabilizerContinuousOffsetDisplayName,
               UserStrings.FocusStabilizerContinuousOffsetDescription,
               Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
               0,
               null,
               null);

            // Starts as an empty string, and _Configure keeps it hidden even when the device
            // supports memorized data.
            this.MemorizedPosition = ValueParameter<string>.Create(
               this,
               MemorizedPositionID,
               UserStrings.FocusStabilizerMemorizedPositionDisplayName,
               UserStrings.FocusStabilizerMemorizedPositionDescription,
               Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
               string.Empty,
               null,
               null);

            this.ContinuousFrequencyInSeconds = ValueParameter<double>.Create(
              this,
              ContinuousFrequencyInSecondsID,
              UserStrings.FocusStabilizerContinuousFrequencyInSecondsDisplayName,
              UserStrings.FocusStabilizerContinuousFrequencyInSecondsDescription,
              Facets.Modifiable | Facets.GreaterThanZero | Facets.Available,
              1.0,
              null,
              null);

            // These four are used only as gates in the modifiable dependencies set up below and in
            // _AddDependenciesOnHardwareEnabled.
            this.FocusStabilizerStateAccess = StateAccessParameter.Create(null, FocusStabilizerStateAccessID);
            this.OneShotStateAccess = StateAccessParameter.Create(null, OneShotStateAccessID);
            this.ContinuousStateAccess = StateAccessParameter.Create(null, ContinuousStateAccessID);
            this.FindContinuousOffsetStateAccess = StateAccessParameter.Create(null, FindContinuousOffsetStateAccessID);

            // The one-shot branch: OneShotStateAccess depends on the top-level access, and the
            // one-shot offset and range depend on OneShotStateAccess.
            this.OneShotStateAccess.AddModifiableDependencyOn(this.FocusStabilizerStateAccess);
            this.OneShotOffset.AddModifiableDependencyOn(this.OneShotStateAccess);
            this.OneShotRange.AddModifiableDependencyOn(this.OneShotStateAccess);

            // The continuous branch follows the same pattern, and FindContinuousOffsetStateAccess
            // sits one level below ContinuousStateAccess.
            this.ContinuousStateAccess.AddModifiableDependencyOn(this.FocusStabilizerStateAccess);
            this.ContinuousOffset.AddModifiableDependencyOn(this.ContinuousStateAccess);
            this.MemorizedPosition.AddModifiableDependencyOn(this.ContinuousStateAccess);
            this.ContinuousFrequencyInSeconds.AddModifiableDependencyOn(this.ContinuousStateAccess);
            this.FindContinuousOffsetStateAccess.AddModifiableDependencyOn(this.ContinuousStateAccess);

            // With no device, every availability flag stays false, so all parameters start hidden,
            // unmodifiable and unavailable until a connection event arrives.
            this._Configure(false, null);
            // This subscription is paired with the removal in Shutdown. Until then, the manager's
            // motor keeps a reference to this suite through the handler.
            AcquisitionManager.Manager.AutofocusZMotor.ClientParameterConnectionChanged += this._HandleAutofocusZMotorConnectionChanged;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets the IsHardwareEnabled parameter.
        /// </summary>
        public ValueParameter<bool> IsHardwareEnabled { get; private set; }

        /// <summary>
        /// Gets the OneShotRange parameter.
        /// </summary>
        public ValueParameter<double> OneShotRange { get; private set; }

        /// <summary>
        /// Gets the OneShotOffset parameter.
        /// </summary>
        public ValueParameter<double> OneShotOffset { get; private set; }

        /// <summary>
        /// Gets the ContinuousOffset parameter.
        /// </summary>
        public ValueParameter<double> ContinuousOffset { get; private set; }

        /// <summary>
        /// Gets the MemorizedPosition parameter.
        /// </summary>
        public ValueParameter<string> MemorizedPosition { get; private set; }

        /// <summary>
        /// Gets the ContinuousFrequencyInSeconds parameter.
        /// </summary>
        public ValueParameter<double> ContinuousFrequencyInSeconds { get; private set; }

        /// <summary>
        /// Gets the FocusStabilizerStateAccess parameter.
        /// </summary>
        public StateAccessParameter FocusStabilizerStateAccess { get; private set; }

        /// <summary>
        /// Gets the OneShotStateAccess parameter.
        /// </summary>
        public StateAccessParameter OneShotStateAccess { get; private set; }

        /// <summary>
        /// Gets the ContinuousStateAccess parameter.
        /// </summary>
        public StateAccessParameter ContinuousStateAccess { get; private set; }

        /// <summary>
        /// Gets the FindContinuousOffsetStateAccess parameter.
        /// </summary>
        public StateAccessParameter FindContinuousOffsetStateAccess { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Releases all of the resources held by this suite.
        /// </summary>
        public void Shutdown()
        {
            // Unsubscribe first so that a connection event cannot reconfigure the suite after it
            // has been reset.
            AcquisitionManager.Manager.AutofocusZMotor.ClientParameterConnectionChanged -= this._HandleAutofocusZMotorConnectionChanged;

            // Passing false and null clears _lastSetDeviceName and marks every parameter
            // unavailable.
            this._Configure(false, null);
        }

        /// <summary>
        /// Populates the fields in this object with the contents of the specified XML element.
        /// </summary>
        /// <param name="xmlElement">The XML element from which to read.</param>
        public override void FromXml(XElement xmlElement)
        {
            // The prologue and body restore the saved values, which can include IsHardwareEnabled.
            this.FromXmlPrologue(xmlElement, "suite");

            this.FromXmlBody(xmlElement);

            // This runs last so that, when a device is configured, the device's current
            // hardware-enable value overrides the value loaded from XML.
            this._InitializeHardwareEnableState();
        }

        #endregion Public Methods

        #region Private Methods

        private void _SetIsHardwareEnabledAction(
            ValueParameter<bool> isHardwareEnabledParameter)
        {
            // A null parameter or no configured device means the change stays local and nothing is
            // written to hardware.
            if (isHardwareEnabledParameter == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this._lastSetDeviceName))
            {
                return;
            }

            // If the device has no AutofocusHardwareEnable parameter, the lookup gives null and
            // the value is not forwarded.
            AcquisitionClientParameter clientParameter =
                AcquisitionManager.Manager.TryGetDeviceParameter(
                this._lastSetDeviceName,
                "AutofocusHardwareEnable");
            if (clientParameter != null)
            {
                clientParameter.Value = isHardwareEnabledParameter.GetValue();
            }
        }

        /// <summary>
        /// The hardware-enable link is removed before the flags are recomputed. It is added back at
        /// the end only if both parameters are still available.
        /// </summary>
        private void _Configure(bool isConnected, string deviceName)
        {
            bool hasHardwareEnable = false;
            bool hasOneShot = false;
            bool hasRange = false;
            bool hasOffset = false;
            bool hasContinuousOn = false;
            bool hasContinuousFocusOffset = false;
            bool hasMemorizedPositionData = false;
            bool hasContinuousFrequency = false;
            bool hasContinuousOffset = false;

            this._RemoveDependenciesOnHardwareEnabled();

            this._lastSetDeviceName = null;

            // Both a live connection and a non-empty name are needed; otherwise every flag stays
            // false.
            if (isConnected && !string.IsNullOrEmpty(deviceName))
            {
                CollectionParameter<AcquisitionClientParameter> collectionParameter =
                    AcquisitionManager.Manager.GetDeviceParameterCollection(deviceName);

                if (collectionParameter != null)
                {
                    this._lastSetDeviceName = deviceName;

                    hasHardwareEnable = collectionParameter.ContainsId("AutofocusHardwareEnable");

                    // hasRange is still false at this point, so the result equals the ContainsId
                    // check.
                    hasRange = hasRange || collectionParameter.ContainsId("AutofocusOneShotRange");
                    // The one-shot offset needs no device parameter, so its availability below
                    // depends only on hasOneShot.
                    hasOffset = true;

                    hasContinuousOffset = collectionParameter.ContainsId("AutofocusContinuousOffset");
                    hasContinuousFrequency = collectionParameter.ContainsId("AutofocusContinuousFrequencyInSeconds");
                    // When the function collection below exists, its AutofocusContinuousFindOffset
                    // check replaces this result. For example, a device that lists the parameter
                    // but not the function ends up with false.
                    hasContinuousFocusOffset = collectionParameter.ContainsId("AutofocusContinuousFindOffset");

                    // Memorized data needs all three parameters here plus the
                    // AutofocusOneShotToMemorizedData function below. If any of the four is
                    // missing, the flag is false.
                    hasMemorizedPositionData = collectionParameter.ContainsId("AutofocusOneShotMemorizedData");
                    hasMemorizedPositionData = hasMemorizedPositionData && collectionParameter.ContainsId("AutofocusOneShotMemorizedDataId");
                    hasMemorizedPositionData = hasMemorizedPositionData && collectionParameter.ContainsId("AutofocusOneShotIsMemorizedDataValid");
                }

                CollectionParameter<AcquisitionClientAction> actionParameter =
                    AcquisitionManager.Manager.GetDeviceFunctionCollection(deviceName);

                if (actionParameter != null)
                {
                    hasOneShot = actionParameter.ContainsId("AutofocusOneShot");
                    hasContinuousOn = actionParameter.ContainsId("AutofocusContinuousOn");
                    hasContinuousFocusOffset = actionParameter.ContainsId("AutofocusContinuousFindOffset");
                    hasMemorizedPositionData = hasMemorizedPositionData && actionParameter.ContainsId("AutofocusOneShotToMemorizedData");
                }
            }

            // Example: a device with the AutofocusOneShot and AutofocusContinuousOn functions but
            // no AutofocusContinuousOffset parameter gets OneShotOffset, ContinuousStateAccess and
            // the top-level access enabled, while ContinuousOffset stays unavailable.
            this._SetParameterProperties(this.IsHardwareEnabled, hasHardwareEnable);
            this._SetParameterProperties(this.OneShotOffset, hasOneShot && hasOffset);
            this._SetParameterProperties(this.OneShotRange, hasOneShot && hasRange);
            this._SetParameterProperties(this.ContinuousOffset, hasContinuousOn && hasContinuousOffset);
            this._SetParameterProperties(this.ContinuousFrequencyInSeconds, hasContinuousOn && hasContinuousFrequency);
            this._SetParameterProperties(this.MemorizedPosition, hasContinuousOn && hasMemorizedPositionData);
            // Set after the shared helper so the parameter stays hidden even when it is available
            // and modifiable.
            this.MemorizedPosition.SetIsVisible(false);

            // The top-level access is available if either mode exists.
            this._SetParameterProperties(this.FocusStabilizerStateAccess, hasOneShot || hasContinuousOn);
            this._SetParameterProperties(this.OneShotStateAccess, hasOneShot);
            this._SetParameterProperties(this.ContinuousStateAccess, hasContinuousOn);
            this._SetParameterProperties(this.FindContinuousOffsetStateAccess, hasContinuousFocusOffset);

            this._AddDependenciesOnHardwareEnabled();
        }

        private void _SetParameterProperties(
            ParameterBase parameter,
            bool isAvailable)
        {
            // One flag drives all three facets together, so a parameter is never visible yet
            // unavailable.
            parameter.SetIsModifiable(isAvailable);
            parameter.SetIsVisible(isAvailable);
            parameter.SetIsAvailable(isAvailable);
        }

        private void _AddDependenciesOnHardwareEnabled()
        {
            // The link is made only when both ends are available, which matches the check repeated
            // in the handler.
            if (this.FocusStabilizerStateAccess.GetIsAvailable() &&
                this.IsHardwareEnabled.GetIsAvailable())
            {
                this.FocusStabilizerStateAccess.AddDependencyOn(
                    this.IsHardwareEnabled,
                    this._HandleIsHardwareEnabledChanged);
            }
        }

        private void _HandleIsHardwareEnabledChanged(Facets facets)
        {
            // This reacts only when the reported facets are exactly Modifiable. The top-level
            // access then becomes modifiable only while hardware is enabled.
            if (facets == Facets.Modifiable &&
                this.FocusStabilizerStateAccess.GetIsAvailable() &&
                this.IsHardwareEnabled.GetIsAvailable())
            {
                this.FocusStabilizerStateAccess.SetIsModifiable(this.IsHardwareEnabled.GetValue());
            }
        }

        private void _RemoveDependenciesOnHardwareEnabled()
        {
            this.FocusStabilizerStateAccess.RemoveDependencyOn(this.IsHardwareEnabled);
        }

        private void _InitializeHardwareEnableState()
        {
            // _lastSetDeviceName is null when no device is configured; the null check below skips
            // the update whenever no parameter comes back.
            AcquisitionClientParameter hardwareEnableParameter =
               AcquisitionManager.Manager.TryGetDeviceParameter(
               this._lastSetDeviceName,
               "AutofocusHardwareEnable");

            // The value is copied only when the local parameter is both modifiable and available,
            // which _Configure grants only if the device has AutofocusHardwareEnable.
            if (hardwareEnableParameter != null &&
                this.IsHardwareEnabled.GetIsModifiable() &&
                this.IsHardwareEnabled.GetIsAvailable())
            {
                this.IsHardwareEnabled.SetValue((bool)hardwareEnableParameter.Value);
            }
        }

        private void _HandleAutofocusZMotorConnectionChanged(
            object sender,
            ClientParameterConnectionChangedEventArgs args)
        {
            // On a disconnect, IsClientParameterConnected is false, so _Configure clears the
            // device name and disables every parameter.
            this._Configure(args.IsClientParameterConnected, args.NewDeviceName);
        }

        #endregion Private Methods
    }
}
