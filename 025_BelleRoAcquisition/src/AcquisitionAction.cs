/*
 * Models one configurable step of an acquisition run: an optional hardware setting to push to the
 * devices, plus the rules that decide at which experiment step and plane location it fires. All
 * settings are parameters of the ParameterSuite base, linked by dependencies. The action type and
 * hardware setting decide whether the trigger settings can be edited at all. The trigger type
 * forces the four condition flags, and each flag decides whether its step values can be edited.
 * Changes clear a cached specification, which IsTriggeredAt rebuilds on its next call. ToXml and
 * FromXml carry the hardware setting by name, and the editing rules are applied again after
 * copying or loading.
 */
#region Using Statements

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

#endregion Using Statements

namespace BelleRo.Acquisition
{
    /// <summary>
    /// This class handles various instrumentation actions.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AcquisitionAction : ParameterSuite
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AcquisitionAction class.
        /// </summary>
        public AcquisitionAction() : base(Guid.NewGuid().ToString())
        {
            // The selected hardware setting is stored only as its name, in a parameter with no
            // display text or handler. ToXml fills it just before writing, and FromXml resolves it
            // back to an object.
            _HardwareSettingName = ValueParameter<string>.Create(this, "HardwareSettingID", string.Empty, string.Empty,
                                                                 Facets.ReadWriteSerialize | Facets.DeviceRelated, string.Empty,
                                                                 null, null);
            // Each trigger value below gets _HandleActionSettingsChange as its handler, so editing
            // it drops the cached specification and announces a new TriggerConditionInfo.
            InitialTimeStep = ValueParameter<int>.Create(this, "InitialTimeStep",
                                                         UserStrings.AcquisitionActionInitialTimeStepDisplayName,
                                                         UserStrings.AcquisitionActionInitialTimeStepDescription,
                                                         Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                         -1, new FixedLimitInt(0, int.MaxValue),
                                                         _HandleActionSettingsChange);
            // The lower limit of 1 keeps a repeating time condition from using a zero interval.
            TimeInterval = ValueParameter<int>.Create(this, "TimeInterval",
                                                      UserStrings.AcquisitionActionTimeIntervalDisplayName,
                                                      UserStrings.AcquisitionActionTimeIntervalDescription,
                                                      Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                      1, new FixedLimitInt(1, int.MaxValue),
                                                      _HandleActionSettingsChange);
            ChannelStep = ValueParameter<int>.Create(this, "ChannelStep", UserStrings.AcquisitionActionChannelStepDisplayName,
                                                     UserStrings.AcquisitionActionChannelStepDescription,
                                                     Facets.ReadWriteSerialize | Facets.DeviceRelated , -1,
                                                     new FixedLimitInt(0, int.MaxValue), _HandleActionSettingsChange);
            StageStep = ValueParameter<int>.Create(this, "StageStep", UserStrings.AcquisitionActionStageStepDisplayName,
                                                   UserStrings.AcquisitionActionStageStepDescription,
                                                   Facets.ReadWriteSerialize | Facets.DeviceRelated, -1,
                                                   new FixedLimitInt(0, int.MaxValue), _HandleActionSettingsChange);
            ZStep = ValueParameter<int>.Create(this, "ZStep", UserStrings.AcquisitionActionZStepDisplayName,
                                               UserStrings.AcquisitionActionZStepDescription,
                                               Facets.ReadWriteSerialize | Facets.DeviceRelated, -1,
                                               new FixedLimitInt(0, int.MaxValue), _HandleActionSettingsChange);
            // ActionType and TriggerType are created without a handler. Trigger type changes reach
            // the cache through _HandleTriggerTypeChanged instead, which ends by calling
            // _HandleActionSettingsChange.
            ActionType = FixedEnumParameter<AcquisitionActionType>.Create(this, "AcquisitionActionType",
                                                                          UserStrings.AcquisitonActionTypeDisplayName,
                                                                          UserStrings.AcquisitonActionTypeDescription,
                                                                          Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                                          (int)AcquisitionActionType.Hardware, null);
            TriggerType = FixedEnumParameter<AcquisitionTriggerType>.Create(this, "AcquisitionTriggerType",
                                                                            UserStrings.
                                                                                AcquisitionActionTriggerTypeDisplayName,
                                                                            UserStrings.
                                                                                AcquisitionActionTriggerTypeDescription,
                                                                            Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                                            (int)AcquisitionTriggerType.Time, null);

            TimeFrequency = FixedEnumParameter<AcquisitionActionTimeFrequency>.Create(this,
                                                                                      "AcquisitionActionTimeFrequency",
                                                                                      UserStrings.AcquisitionActionTimeFrequencyDisplayName,
                                                                                      UserStrings.AcquisitionActionTimeFrequencyDescription,
                                                                                      Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                                                      (int) AcquisitionActionTimeFrequency.Once,
                                                                                      _HandleActionSettingsChange);
          
            TriggerStep =
                FixedEnumParameter<AcquisitionActionTriggerStep>.Create(this, "AcquisitionTriggerStep",
                                                                        UserStrings.AcquisitionActionTriggerStepDisplayName,
                                                                        UserStrings.AcquisitionActionTriggerStepDescription,
                                                                        Facets.ReadWriteSerialize | Facets.DeviceRelated,
                                                                        (int) AcquisitionActionTriggerStep.OnCapture,
                                                                        _HandleActionSettingsChange);
            IsTimeConditionUsed = ValueParameter<bool>.Create(this, "IsTimeConditionUsed",
                                                              UserStrings.AcquisitionActionIsTimeConditionUsedDisplayName,
                                                              UserStrings.
                                                                  AcquisitionActionIsTimeConditionUsedDescription,
                                                              Facets.ReadWriteSerialize | Facets.DeviceRelated, false, null,
                                                              _HandleActionSettingsChange);

            IsZConditionUsed = ValueParameter<bool>.Create(this, "IsZConditionUsed",
                                                           UserStrings.AcquisitionActionIsZConditionUsedDisplayName,
                                                           UserStrings.AcquisitionActionIsZConditionUsedDescription,
                                                           Facets.ReadWriteSerialize | Facets.DeviceRelated, false,null,
                                                           _HandleActionSettingsChange);

            IsChannelConditionUsed = ValueParameter<bool>.Create(this, "IsChannelConditionUsed",
                                                                 UserStrings.
                                                                     AcquisitionActionIsChannelConditionUsedDisplayName,
                                                                 UserStrings.
                                                                     AcquisitionActionIsChannelConditionUsedDescription,
                                                                 Facets.ReadWriteSerialize | Facets.DeviceRelated, false,
                                                                 null, _HandleActionSettingsChange);

            IsStageConditionUsed = ValueParameter<bool>.Create(this, "IsStageConditionUsed",
                                                               UserStrings.AcquisitionActionIsStageConditionUsedDisplayName,
                                                               UserStrings.
                                                                   AcquisitionActionIsStageConditionUsedDescription,
                                                               Facets.ReadWriteSerialize | Facets.DeviceRelated, false,
                                                               null, _HandleActionSettingsChange);
            // One shared access parameter gates whether every trigger setting can be edited. It
            // must exist before HardwareSetting is assigned below, because the setter calls
            // _SetStepsEnableStateAccess on it.
            _StepsEnableStateAccess = StateAccessParameter.Create(this, EnableStateAccessID);
            // The gate is recomputed from ActionType by _SetStepsEnableStateAccess.
            _StepsEnableStateAccess.AddDependencyOn(ActionType,_SetStepsEnableStateAccess);
            // Every trigger and step parameter is made modifiable-dependent on the same gate. A
            // hardware action with no setting therefore locks all of them at once.
            TriggerType.AddModifiableDependencyOn(_StepsEnableStateAccess);
            TriggerStep.AddModifiableDependencyOn(_StepsEnableStateAccess);
            IsTimeConditionUsed.AddModifiableDependencyOn(_StepsEnableStateAccess);
            IsChannelConditionUsed.AddModifiableDependencyOn(_StepsEnableStateAccess);
            IsStageConditionUsed.AddModifiableDependencyOn(_StepsEnableStateAccess);
            IsZConditionUsed.AddModifiableDependencyOn(_StepsEnableStateAccess);

            InitialTimeStep.AddModifiableDependencyOn(_StepsEnableStateAccess);
            TimeInterval.AddModifiableDependencyOn(_StepsEnableStateAccess);
            TimeFrequency.AddModifiableDependencyOn(_StepsEnableStateAccess);
            
            ChannelStep.AddModifiableDependencyOn(_StepsEnableStateAccess);
            StageStep.AddModifiableDependencyOn(_StepsEnableStateAccess);
            ZStep.AddModifiableDependencyOn(_StepsEnableStateAccess);

            // All four flags are tied to TriggerType through one handler, which rewrites all four
            // together.
            IsTimeConditionUsed.AddDependencyOn(TriggerType, _HandleTriggerTypeChanged);
            IsChannelConditionUsed.AddDependencyOn(TriggerType, _HandleTriggerTypeChanged);
            IsStageConditionUsed.AddDependencyOn(TriggerType, _HandleTriggerTypeChanged);
            IsZConditionUsed.AddDependencyOn(TriggerType, _HandleTriggerTypeChanged);

            // Each step value follows its own flag. TimeInterval also follows TimeFrequency,
            // because it is only editable for a Frequent time condition.
            InitialTimeStep.AddDependencyOn(IsTimeConditionUsed, _ConditionUsedChanged);
            TimeFrequency.AddDependencyOn(IsTimeConditionUsed, _ConditionUsedChanged);
            TimeInterval.AddDependencyOn(IsTimeConditionUsed, _ConditionUsedChanged);
            StageStep.AddDependencyOn(IsStageConditionUsed, _ConditionUsedChanged);
            ChannelStep.AddDependencyOn(IsChannelConditionUsed,_ConditionUsedChanged);
            ZStep.AddDependencyOn(IsZConditionUsed, _ConditionUsedChanged);
            TimeInterval.AddDependencyOn(TimeFrequency, _ConditionUsedChanged);
           
            // The default setting is the first entry of the manager's collection. If that
            // collection is empty, the action keeps a null setting.
            if (_hardwareSettingCollection.Count > 0)
            {
                // This goes through the setter, so ActionType must already exist for the
                // modifiability check, and the step gate is re-evaluated.
                HardwareSetting = _hardwareSettingCollection[0];
            }
                        
            // These calls apply the rules once to the freshly created defaults. They take effect
            // in this order. The gate opens only if a hardware setting was found. TriggerType Time
            // then sets IsTimeConditionUsed true and the other flags false. Finally, with
            // TimeFrequency Once, InitialTimeStep and TimeFrequency become editable while
            // TimeInterval, ChannelStep, StageStep and ZStep do not.
            _SetStepsEnableStateAccess(Facets.ReadWriteSerialize);
            _HandleTriggerTypeChanged(Facets.ReadWriteSerialize);
            _ConditionUsedChanged(Facets.ReadWriteSerialize);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The initial time step
        /// </summary>
        public ValueParameter<int> InitialTimeStep { get; private set; }


        /// <summary>
        /// The interval used to repeat the action at the specified time step.
        /// </summary>
        public ValueParameter<int> TimeInterval { get; private set; }


        /// <summary>
        /// Determines if TimeStep is used to trigger the action
        /// </summary>
        public ValueParameter<bool> IsTimeConditionUsed { get; private set; }


        /// <summary>
        /// The channel on which the action will be performed
        /// </summary>
        public ValueParameter<int> ChannelStep { get; private set; }


        /// <summary>
        /// Determines if ChannelStep is used to trigger the action
        /// </summary>
        public ValueParameter<bool> IsChannelConditionUsed { get; private set; }


        /// <summary>
        /// The stage from which the action will be performed
        /// </summary>
        public ValueParameter<int> StageStep { get; private set; }


        /// <summary>
        /// Determines if StageStep is used to trigger the action
        /// </summary>
        public ValueParameter<bool> IsStageConditionUsed { get; private set; }


        /// <summary>
        /// The Z Plane from which the action will be performed
        /// </summary>
        public ValueParameter<int> ZStep { get; private set; }


        /// <summary>
        /// Determines if ZStep  is used to trigger the action
        /// </summary>
        public ValueParameter<bool> IsZConditionUsed { get; private set; }


        /// <summary>
        /// AcquisitionActionType enum
        /// </summary>
        public FixedEnumParameter<AcquisitionActionType> ActionType { get; private set; }


        /// <summary>
        /// AcquisititonTriggerType enum
        /// </summary>
        public FixedEnumParameter<AcquisitionTriggerType> TriggerType { get; private set; }


        /// <summary>
        /// AcquisitionActionTriggerStep enum
        /// </summary>
        public FixedEnumParameter<AcquisitionActionTriggerStep> TriggerStep { get; private set; }


        /// <summary>
        /// AcquisitionActionTimeFrequency enum
        /// </summary>
        public FixedEnumParameter<AcquisitionActionTimeFrequency> TimeFrequency { get; private set; }


        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Action EnableStateAccess
        /// </summary>
        private StateAccessParameter _StepsEnableStateAccess { get; set; }

        /// <summary>
        /// Hardware action name.
        /// </summary>
        private ValueParameter<string> _HardwareSettingName { get; set; }

        #endregion Private Properties

        #region Constants

        /// <summary>
        /// The identifier for the _StepsEnableStateAccess, so that it can be properly assigned values when ActionType is changed
        /// </summary>
        private const string EnableStateAccessID = "EnableStateAccess";

        #endregion Constants

        #region Private Members

        /// <summary>
        /// Backing field for HardwareSetting. Null means the action produces no hardware output, so
        /// RunAction does nothing.
        /// </summary>
        private HardwareSetting _hardwareSetting;

        #endregion

        #region Private Members

        /// <summary>
        /// Captured from the global AcquisitionManager when the instance is created. It is used
        /// only to pick the default hardware setting in the constructor.
        /// </summary>
        private readonly SelectableCollectionParameter<HardwareSetting> _hardwareSettingCollection =
            AcquisitionManager.Manager.HardwareSettingCollection;

        #endregion

        #region Public Properties

        /// <summary>
        /// Determines the hardware wherein the action will be executed.
        /// When HardwareSetting is set to null, the action will have no output for the hardware.
        /// </summary>
        public HardwareSetting HardwareSetting
        {
            get
            {
                return _hardwareSetting;
            }
            set
            {
                // The check comes before the equality test. Assigning even the current value
                // throws while ActionType is not modifiable, and that includes assignments made
                // from CopyValuesFrom and FromXml.
                if (!ActionType.GetIsModifiable())
                {
                    throw new AcquisitionFailureException("HardwareSetting is not modifiable");
                }
                // Reference comparison means reassigning the same object neither re-evaluates the
                // gate nor raises a change event.
                if (ReferenceEquals(_hardwareSetting, value) == false)
                {
                    _hardwareSetting = value;
                    // The gate depends on whether a setting is present. Going from null to a
                    // setting on a hardware action unlocks the trigger settings, and clearing it
                    // locks them again.
                    _SetStepsEnableStateAccess(Facets.ReadWriteSerialize);
                    RaisePropertyChangedEvent("HardwareSetting");
                }
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Clears the cached specification and notifies that the trigger condition info has changed
        /// </summary>
        /// <param name="obj"></param>

        private void _HandleActionSettingsChange<T>(T obj)
        {
            // Dropping the cache forces IsTriggeredAt to rebuild its specification from the
            // current values on its next call. The generic argument lets this method act as the
            // handler for parameters of any type.
            _ClearSpecification();
            RaisePropertyChangedEvent("TriggerConditionInfo");
        }

        /// <summary>
        /// Changes the values of <see cref="IsTimeConditionUsed"/>, <see cref="IsChannelConditionUsed"/>, <see cref="IsStageConditionUsed"/>,<see cref="IsZConditionUsed"/> based on <see cref="TriggerType"/>.
        /// If <see cref="TriggerType"/> is set to Time, only IsTimeConditionUsed is set. If it's set to Channel, only IsChannelConditionUsed is set. If it's None, none are set.
        /// </summary>
        /// <param name="facet"></param>
        private void _HandleTriggerTypeChanged(Facets facet)
        {
            // Only the ReadWriteSerialize facet rewrites the flags. Notifications for other facets
            // are ignored entirely and leave the cache intact.
            if (facet == Facets.ReadWriteSerialize)
            {
                // ForceSetValue is used so the flags can be rewritten even when they are not
                // modifiable. For example, switching to Channel leaves only IsChannelConditionUsed
                // true.
                switch (TriggerType.EnumValue)
                {
                    case AcquisitionTriggerType.Time:
                        IsTimeConditionUsed.ForceSetValue(true);
                        IsChannelConditionUsed.ForceSetValue(false);
                        IsStageConditionUsed.ForceSetValue(false);
                        IsZConditionUsed.ForceSetValue(false);
                        break;

                    case AcquisitionTriggerType.Channel:
                        IsChannelConditionUsed.ForceSetValue(true);
                        IsTimeConditionUsed.ForceSetValue(false);
                        IsStageConditionUsed.ForceSetValue(false);
                        IsZConditionUsed.ForceSetValue(false);
                        break;

                    // With None the flags all start false, and the user then turns individual
                    // conditions on. IsTriggeredAt combines whichever flags are set.
                    case AcquisitionTriggerType.None:
                        IsTimeConditionUsed.ForceSetValue(false);
                        IsChannelConditionUsed.ForceSetValue(false);
                        IsStageConditionUsed.ForceSetValue(false);
                        IsZConditionUsed.ForceSetValue(false);
                        break;
                }
                // This runs for every trigger type, including values no case matches, so any
                // trigger type change invalidates the cached specification.
                _HandleActionSettingsChange(TriggerType);
            }
        }

        /// <summary>
        /// Changes the values of <see cref="InitialTimeStep"/>, <see cref="TimeInterval"/>, <see cref="TimeFrequency"/>, <see cref="StageStep"/>, <see cref="ChannelStep"/>, <see cref="ZStep"/> based on <see cref="IsTimeConditionUsed"/>, <see cref="IsChannelConditionUsed"/>, <see cref="IsStageConditionUsed"/>, <see cref="IsZConditionUsed"/>.
        /// </summary>
        /// <param name="facets"></param>
        private void _ConditionUsedChanged(Facets facets)
        {
            // Acts on either a full ReadWriteSerialize notification or a plain Value change of a
            // flag or of TimeFrequency.
            if ((facets == Facets.ReadWriteSerialize ) ||
                (facets == Facets.Value))
            {
                InitialTimeStep.SetIsModifiable(IsTimeConditionUsed.GetValue());
                TimeFrequency.SetIsModifiable(IsTimeConditionUsed.GetValue());
                // For example, with the time flag true and TimeFrequency Once, InitialTimeStep and
                // TimeFrequency are editable but TimeInterval is not. Switching to Frequent makes
                // TimeInterval editable too.
                TimeInterval.SetIsModifiable(IsTimeConditionUsed.GetValue() && (TimeFrequency.GetValueAsEnum() ==
                                                                                AcquisitionActionTimeFrequency.Frequent));
                ChannelStep.SetIsModifiable(IsChannelConditionUsed.GetValue());
                StageStep.SetIsModifiable(IsStageConditionUsed.GetValue());
                ZStep.SetIsModifiable(IsZConditionUsed.GetValue());
            }
        }

        /// <summary>
        /// EnableStateParameter for setting values
        /// </summary>
        /// <param name="obj"></param>
        private void _SetStepsEnableStateAccess(Facets obj)
        {
            // The argument is ignored, and the result comes only from ActionType and
            // HardwareSetting. Any non-hardware action is always editable, while a hardware action
            // is editable only once it has a setting.
            _StepsEnableStateAccess.SetIsModifiable(ActionType.GetValueAsEnum() != AcquisitionActionType.Hardware ||
                                                    HardwareSetting != null);
        }

        #endregion Event Handler

        #region Public Methods

        /// <summary>
        /// Copies from another parameter.
        /// </summary>
        /// <param name="sourceItem"></param>
        ///
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            // The base copies the parameter values. The hardware setting is a plain object
            // reference, so it is copied separately, and only when the source is also an
            // AcquisitionAction.
            base.CopyValuesFrom(sourceItem);

            var sourceAction = sourceItem as AcquisitionAction;

            if (sourceAction != null)
            {
                // The setting object is shared with the source rather than duplicated. This
                // assignment throws if this action's ActionType is not modifiable.
                HardwareSetting = sourceAction.HardwareSetting;
            }

            // Recomputes the gate and the step modifiability from the copied values, so the
            // editing state matches the copied settings.
            _SetStepsEnableStateAccess(Facets.ReadWriteSerialize);
            _ConditionUsedChanged(Facets.ReadWriteSerialize);
        }

        /// <summary>
        /// This method runs the action.
        /// </summary>
        public virtual void RunAction()
        {
            // Only a hardware action with a setting does anything. Any other combination returns
            // immediately.
            if (ActionType.GetValueAsEnum() == AcquisitionActionType.Hardware && HardwareSetting != null)
            {
                // The wait operation is queued before the hardware setting's own operations, and
                // the call then blocks until the device queue is idle or the wait timeout runs
                // out.
                DeviceQueueManager.PushWaitForAllPeripheralOperations();
                HardwareSetting.AddToQueue();
                DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the specification object for <see cref="IsTriggeredAt"/>
        /// </summary>
        private void _ClearSpecification()
        {
            // Called by _HandleActionSettingsChange, which every trigger-related parameter reaches
            // through its handler.
            _specification = null;
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Returns true if the action is triggered by the specification object, false otherwise.
        /// </summary>
        /// <param name="triggerStep">Step of the experiment</param>
        /// <param name="location">The PlaneLocation object</param>
        /// <returns></returns>
        internal bool IsTriggeredAt(AcquisitionActionTriggerStep triggerStep, PlaneLocation location)
        {
            // The specification is built lazily and reused across calls until a settings change
            // clears it. If no case below assigns one, it stays null and the method keeps
            // returning false.
            if (_specification == null)
            {
                switch (TriggerType.GetValueAsEnum())
                {
                    // A Channel trigger always fires at OnCapture with the channel number,
                    // ignoring the TriggerStep setting.
                    case AcquisitionTriggerType.Channel:
                        _specification = new SpecificChannelSpecification(AcquisitionActionTriggerStep.OnCapture, ChannelStep.GetValue());
                        break;

                    // A Time trigger always fires at AllCaptureFinished at InitialTimeStep. It
                    // uses neither TriggerStep, TimeFrequency nor TimeInterval.
                    case AcquisitionTriggerType.Time:
                        _specification = new SpecificTimeSpecification(AcquisitionActionTriggerStep.AllCaptureFinished, InitialTimeStep.GetValue());
                        break;

                    // With None, each enabled condition is wrapped around the previous one with
                    // And. The channel condition is innermost, then Z, then stage, with time
                    // outermost. All of them use the user-selected TriggerStep.
                    case AcquisitionTriggerType.None:
                        if (IsChannelConditionUsed.GetValue())
                        {
                            _specification = new SpecificChannelSpecification(TriggerStep.GetValueAsEnum(),
                                                                              ChannelStep.GetValue());
                        }

                        if (IsZConditionUsed.GetValue())
                        {
                            _specification = new SpecificZSpecification(TriggerStep.GetValueAsEnum(), ZStep.GetValue()).And(_specification);
                        }

                        if (IsStageConditionUsed.GetValue())
                        {
                            _specification = new SpecificStageSpecification(TriggerStep.GetValueAsEnum(), StageStep.GetValue()).And(_specification);

                        }

                        if (IsTimeConditionUsed.GetValue())
                        {
                            // Once matches only InitialTimeStep. Otherwise the repeating form also
                            // takes TimeInterval, for example a start of 2 with an interval of 3.
                            if (TimeFrequency.GetValueAsEnum()==AcquisitionActionTimeFrequency.Once)
                            {
                              _specification = new SpecificTimeSpecification(TriggerStep.GetValueAsEnum(),InitialTimeStep.GetValue()).And(_specification);
                            }
                            else
                            {
                               _specification = new RepeatingTimeSpecification(TriggerStep.GetValueAsEnum(), InitialTimeStep.GetValue(), TimeInterval.GetValue()).And(_specification);
                            }
                        }

                        // Reached when all four flags are false, so the action fires at every
                        // occurrence of the chosen trigger step regardless of location.
                        if (_specification == null)
                        {
                            // If no other conditions are tied, trigger the action at the specified trigger step. 
                            _specification = new TriggerSpecification(TriggerStep.GetValueAsEnum());
                        }

                        break;
                }
            }
            // The cached specification makes the decision, so results reflect the settings as they
            // stood when it was built.
            return _specification != null && _specification.IsTriggeredAt(triggerStep, location);
        }

        /// <summary>
        /// Private object to return the specification(IActionSpecification) object which returns a new <see cref="SpecificChannelSpecification"/>,<see cref="SpecificZSpecification"/>,<see cref="SpecificTimeSpecification"/>,<see cref="SpecificStageSpecification"/> or <see cref="TriggerSpecification"/>object at <see cref="IsTriggeredAt" /> based on the <see cref="TriggerType"/>, <see cref="IsChannelConditionUsed"/>, <see cref="IsTimeConditionUsed"/>, <see cref="IsStageConditionUsed"/>, <see cref="IsZConditionUsed"/> values.
        /// </summary>
        private IActionSpecification<AcquisitionActionTriggerStep, PlaneLocation> _specification;

        #endregion

        #region Xml Support

        /// <summary>
        /// Writes the object to xml
        /// </summary>
        /// <param name="xmlWriter"></param>
        public override void ToXml(XmlWriter xmlWriter)
        {
            // The name must be stored before the base writes the parameters, so that the
            // serialized HardwareSettingID holds the current selection. Having no setting writes
            // an empty name.
            _HardwareSettingName.SetValue(_hardwareSetting != null ? _hardwareSetting.Name.GetValue() : string.Empty);

            base.ToXml(xmlWriter);
        }

        /// <summary>
        /// Reads the object from xml
        /// </summary>
        /// <param name="xmlElement"></param>
        public override void FromXml(XElement xmlElement)
        {
            // The base restores the parameter values, including the stored name. The name is then
            // resolved through the acquisition manager, and the result is assigned through the
            // setter.
            base.FromXml(xmlElement);
            HardwareSetting = AcquisitionManager.Manager.GetHardwareSettingByName(_HardwareSettingName.GetValue());
            // Re-derives the gate and the step modifiability from the loaded values, after the
            // hardware setting has been restored.
            _SetStepsEnableStateAccess(Facets.ReadWriteSerialize);
            _ConditionUsedChanged(Facets.ReadWriteSerialize);
        }

        #endregion

        /// <summary>
        /// The Trigger Condition Info String to display in Designer
        /// </summary>
        /// <returns>String containing prettified user-friendly information about the form</returns>
        public string TriggerConditionInfo
        {
            // Text is produced only for the None trigger type. Time and Channel triggers, which
            // ignore the flags, show an empty string.
            get
            {
                // The first line shows the trigger step, for example "<step display name> :
                // OnCapture". Each enabled condition then adds a line, in the order time, stage,
                // Z, channel.
                if (TriggerType.GetValueAsEnum() == AcquisitionTriggerType.None)
                {
                    var initialString = String.Format(
                        CultureInfo.CurrentCulture, TriggerStep.DisplayName + " : " +
                        TriggerStep.GetValueAsEnum());

                    if (IsTimeConditionUsed.GetValue())
                    {
                        // The initial step's display name is joined to its value with no
                        // separator, while the frequency and interval use "=".
                        initialString += String.Format(CultureInfo.CurrentCulture, 
                                                       "\r\n" + InitialTimeStep.DisplayName +
                                                       InitialTimeStep.GetValue()
                                                       + " , " + TimeFrequency.DisplayName + "=" +
                                                       TimeFrequency.GetValueAsEnum());
                        // The interval is listed only for Frequent, matching the rule that makes
                        // TimeInterval editable only in that case.
                        if (TimeFrequency.GetValueAsEnum() == AcquisitionActionTimeFrequency.Frequent)
                        {
                            initialString+= String.Format(CultureInfo.CurrentCulture, ", " + TimeInterval.DisplayName +
                                                          "=" + TimeInterval.GetValue());
                        }
                    }

                    if (IsStageConditionUsed.GetValue())
                        {
                            initialString += String.Format(CultureInfo.CurrentCulture, "\r\n" + StageStep.DisplayName +
                                                                                   StageStep.GetValue());
                        }

                    if (IsZConditionUsed.GetValue())
                        {
                            initialString += String.Format(CultureInfo.CurrentCulture, "\r\n" + ZStep.DisplayName +
                                                                                   ZStep.GetValue());
                        }

                    if (IsChannelConditionUsed.GetValue())
                        {
                            initialString += String.Format(CultureInfo.CurrentCulture, "\r\n" + ChannelStep.DisplayName +
                                                                                   ChannelStep.GetValue());

                        }

                    return initialString;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
