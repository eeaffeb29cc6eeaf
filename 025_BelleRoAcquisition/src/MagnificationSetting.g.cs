using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
      /// <summary>
      /// Magnification and optical behavior settings.
      /// </summary>

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
      public class MagnificationSetting : DeviceSetting<MagnificationSettingItem>
      {
          private const String _IsManualParameterID = "IsInManualMode";
          private const String _XOffsetParameterID = "XOffset";
          private const String _YOffsetParameterID = "YOffset";
          private const String _ZOffsetParameterID = "ZOffset";
          private const String _CalibrationValueParameterID = "CalibrationValue";
          private const String _CalibrationUnitsParameterID = "CalibrationUnits";
          private const String _MagnificationParameterID = "Magnification";
          private const String _ZEscapeDistanceParameterID = "ZEscapeDistance";
          private const String _ManualNumericalApertureParameterID = "ManualNumericalAperture";
          private const String _ManualRefractionIndexParameterID = "ManualRefractionIndex";
          private const String _WaterRefractionIndexParameterID = "WaterRefractionIndex";
          private const String _AirRefractionIndexParameterID = "AirRefractionIndex";
          private const String _EffectiveNumericalApertureParameterID = "EffectiveNumericalAperture";
          private const String _EffectiveRefractionIndexParameterID = "EffectiveRefractionIndex";
          private const String _ObjectiveRefractionIndexMediaTypeParameterID = "ObjectiveRefractionIndexMediaType";
          private const String _ShouldDisplayManualMessageParameterID = "ShouldDisplayManualMessage";
          private const double _AirRefractionIndex = 1.0;
          private const double _WaterRefractionIndex = 1.33;

          public MagnificationSetting(
              String id
              ) :
              base(id)
          {
              IsInManualMode = ValueParameter<bool>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _IsManualParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingIsManualDisplayName,
                  /* description           */ UserStrings.MagnificationSettingIsManualDescription,
                  /* defaultValue          */ defaultValue: false);

              XOffset = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _XOffsetParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingXOffsetDisplayName,
                  /* description           */ UserStrings.MagnificationSettingXOffsetDescription,
                  /* defaultValue          */ defaultValue: 0);

              YOffset = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _YOffsetParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingYOffsetDisplayName,
                  /* description           */ UserStrings.MagnificationSettingYOffsetDescription,
                  /* defaultValue          */ defaultValue: 0);

              ZOffset = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ZOffsetParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingZOffsetDisplayName,
                  /* description           */ UserStrings.MagnificationSettingZOffsetDescription,
                  /* defaultValue          */ defaultValue: 0);

              CalibrationValue = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _CalibrationValueParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingCalibrationValueDisplayName,
                  /* description           */ UserStrings.MagnificationSettingCalibrationValueDescription,
                  /* defaultValue          */ defaultValue: 1);

              CalibrationUnits = ValueParameter<string>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _CalibrationUnitsParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingCalibrationUnitsDisplayName,
                  /* description           */ UserStrings.MagnificationSettingCalibrationUnitsDescription,
                  /* defaultValue          */ defaultValue: UserStrings.MagnificationSettingDefaultCalibrationUnitsLabel);

              Magnification = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _MagnificationParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingMagnificationDisplayName,
                  /* description           */ UserStrings.MagnificationSettingMagnificationDescription,
                  /* defaultValue          */ defaultValue: 1);
  
              ZEscapeDistance = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ZEscapeDistanceParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingZEscapeDistanceDisplayName,
                  /* description           */ UserStrings.MagnificationSettingZEscapeDistanceDescription,
                  /* defaultValue          */ defaultValue: 0);

              ManualNumericalAperture = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ManualNumericalApertureParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveNumericalApertureDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveNumericalApertureDescription,
                  /* defaultValue          */ defaultValue: 0.0);

              ManualRefractionIndex = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ManualRefractionIndexParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDescription,
                  /* defaultValue          */ defaultValue: 0.0);

              WaterRefractionIndex = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _WaterRefractionIndexParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDescription,
                  /* defaultValue          */ defaultValue: _WaterRefractionIndex);

              WaterRefractionIndex.SetIsModifiable(false);
              
              AirRefractionIndex = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _AirRefractionIndexParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDescription,
                  /* defaultValue          */ defaultValue: _AirRefractionIndex);

              AirRefractionIndex.SetIsModifiable(false);

              EffectiveNumericalAperture = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _EffectiveNumericalApertureParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveNumericalApertureDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveNumericalApertureDescription,
                  /* defaultValue          */ defaultValue: 0.0);

                   EffectiveNumericalAperture.AddDependencyOn(
                      IsInManualMode,
                      _UpdateEffectiveNumericalAperture);
  
                   EffectiveNumericalAperture.AddDependencyOn(
                      ManualNumericalAperture,
                      _UpdateEffectiveNumericalAperture);

              EffectiveRefractionIndex = ValueParameter<double>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _EffectiveRefractionIndexParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveRefractionIndexDescription,
                  /* defaultValue          */ defaultValue: 0.0);

              ObjectiveRefractionIndexMediaType = FixedEnumParameter<ObjectiveImmersionMediaType>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ObjectiveRefractionIndexMediaTypeParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingObjectiveRefractionIndexMediaTypeDisplayName,
                  /* description           */ UserStrings.MagnificationSettingObjectiveRefractionIndexMediaTypeDescription,
                  /* defaultValue          */ defaultValue: (int)ObjectiveImmersionMediaType.Air);

              EffectiveRefractionIndex.AddDependencyOn(
                  IsInManualMode,
                  _UpdateEffectiveRefractiveIndex);

              EffectiveRefractionIndex.AddDependencyOn(
                  ObjectiveRefractionIndexMediaType,
                  _UpdateEffectiveRefractiveIndex);

              EffectiveRefractionIndex.AddDependencyOn(
                  ManualRefractionIndex,
                  _UpdateEffectiveRefractiveIndex);

              DisplayPromptMessageWhenSelected = ValueParameter<bool>.Create(
                  /* parameterSuite        */ this,
                  /* parameterID           */ _ShouldDisplayManualMessageParameterID,
                  /* displayName           */ UserStrings.MagnificationSettingShouldDisplayManualMessageName,
                  /* description           */ UserStrings.MagnificationSettingShouldDisplayManualMessageDescription,
                  /* defaultValue          */ defaultValue: false);
              
              _UpdateEffectiveRefractiveIndex(Facets.Value);
              _UpdateEffectiveNumericalAperture(Facets.Value);
          }
  
          public MagnificationSetting() :
              this(Guid.NewGuid().ToString())
          {
          }


          public ValueParameter<bool> IsInManualMode { get; private set; }
          public ValueParameter<double> XOffset { get; private set; }
          public ValueParameter<double> YOffset { get; private set; }
          public ValueParameter<double> ZOffset { get; private set; }

          public ValueParameter<double> ManualNumericalAperture { get; private set; }
          public ValueParameter<double> ManualRefractionIndex { get; private set; }

          public ValueParameter<double> WaterRefractionIndex { get; private set; }
          public ValueParameter<double> AirRefractionIndex { get; private set; }
          public ValueParameter<double> EffectiveNumericalAperture { get; private set; }
          public ValueParameter<double> EffectiveRefractionIndex { get; private set; }
          public FixedEnumParameter<ObjectiveImmersionMediaType> ObjectiveRefractionIndexMediaType { get; private set; }
          public ValueParameter<double> CalibrationValue { get; private set; }
          public ValueParameter<String> CalibrationUnits { get; private set; }

          /// <summary>
          /// Should a dialog box be displayed to tell the user to manually move the stage prior to applying offsets when
          /// this setting is selected at the beginning of an acquisition.
          /// </summary>
          public ValueParameter<bool> DisplayPromptMessageWhenSelected { get; private set; }

          public ValueParameter<double> Magnification { get; private set; }
          public ValueParameter<double> ZEscapeDistance { get; private set; }

          internal Func<string, double> GetDeviceOffset { get; set; }
          internal Action<string, double> SetDeviceOffset { get; set; }

          public override void AddToQueue()
          {
              double zEscapeDistance = _EscapeZMotor();

              //Has the user requested a message to be displayed explaining this setting will offset the stage
              if (DisplayPromptMessageWhenSelected.GetValue())
              {
                  var promptMessage = new StringBuilder();
                  promptMessage.AppendFormat(
                      CultureInfo.CurrentCulture,
                      UserStrings.MagnificationSettingManualMoveMessage,
                      this.Name.GetValue());
                  QueryUser.DisplayOkDialog(promptMessage.ToString());
              }

              foreach (var item in AvailableItems.Where(
                  item =>
                      item.Usage.GetValueAsEnum() != DeviceUsage.MagnificationObjectiveControlDeviceXPosition &&
                      item.Usage.GetValueAsEnum() != DeviceUsage.MagnificationObjectiveControlDeviceYPosition &&
                      item.Usage.GetValueAsEnum() != DeviceUsage.MagnificationObjectiveControlDeviceZPosition))
              {
                  item.AddToQueue();
              }

              DeviceQueueManager.PushWaitForAllPeripheralOperations();

              _AdjustXAndYOffset();

              _RestoreZMotor(zEscapeDistance);
          }

          private MagnificationSettingItem _FindDeviceSetting(DeviceUsage usage)
          {
              var item = AvailableItems.FirstOrDefault(candidate => { return candidate.Usage.GetValueAsEnum() == usage; });
              return item;
          }

          private double _EscapeZMotor()
          {
              double zPosition = 0;
              var traveloffsetZMotor = AcquisitionManager.Manager.TravelOffsetZMotor;
              if (traveloffsetZMotor.IsConnected)
              {
                  double zEscapeDistance = ZEscapeDistance.GetValue();
                  if (zEscapeDistance != 0)
                  {
                      zPosition = (double)traveloffsetZMotor.Value - zEscapeDistance;
                      traveloffsetZMotor.Value = zPosition;
                      DeviceQueueManager.PushWaitForAllPeripheralOperations();
                  }
              }
              return zPosition;
          }

          private void _AdjustXAndYOffset()
          {
              MagnificationSettingItem xPositioner = _FindDeviceSetting(DeviceUsage.MagnificationObjectiveControlDeviceXPosition);
              if (xPositioner != null)
              {
                  var originalValue = xPositioner.Value.GetValueAsObject();
                  double driverOffset = 0;
                  if (GetDeviceOffset != null)
                  {
                      driverOffset = GetDeviceOffset(xPositioner.DeviceName.GetValue());
                  }

                  double offset = (double)this.XOffset.Value - driverOffset;
                  var temp = (double)originalValue + offset;
                  xPositioner.Value.Value = temp;
                  xPositioner.AddToQueue();
                  xPositioner.Value.SetValueAsObject(originalValue);
                  if (SetDeviceOffset != null)
                  {
                      SetDeviceOffset(xPositioner.DeviceName.GetValue(), (double)this.XOffset.Value);
                  }
              }

              ClientParameterHolder<double> activeXPosition = AcquisitionManager.Manager.ActiveXPosition;
              if (activeXPosition.IsConnected)
              {
                  if (xPositioner == null || xPositioner.DeviceName.GetValue() != activeXPosition.DeviceName)
                  {
                      double driverOffset = 0;
                      if (GetDeviceOffset != null)
                      {
                          driverOffset = GetDeviceOffset(activeXPosition.DeviceName);
                      }

                      double offset = (double)this.XOffset.Value - driverOffset;
                      double temp = (double)activeXPosition.Value + offset;
                      activeXPosition.Value = temp;
                      if(SetDeviceOffset != null)
                      {
                          SetDeviceOffset(activeXPosition.DeviceName, (double)this.XOffset.Value);
                      }
                  }
              }

              MagnificationSettingItem yPositioner = _FindDeviceSetting(DeviceUsage.MagnificationObjectiveControlDeviceYPosition);
              if (yPositioner != null)
              {
                  var originalValue = yPositioner.Value.GetValueAsObject();
                  double driverOffset = 0;
                  if (GetDeviceOffset != null)
                  {
                      driverOffset = GetDeviceOffset(yPositioner.DeviceName.GetValue());
                  }

                  double offset = (double)this.YOffset.Value - driverOffset;
                  var temp = (double)originalValue + offset;
                  yPositioner.Value.Value = temp;
                  yPositioner.AddToQueue();
                  yPositioner.Value.SetValueAsObject(originalValue);
                  if (SetDeviceOffset != null)
                  {
                      SetDeviceOffset(yPositioner.DeviceName.GetValue(), (double)this.YOffset.Value);
                  }
              }

              ClientParameterHolder<double> activeYPosition = AcquisitionManager.Manager.ActiveYPosition;
              if (activeYPosition.IsConnected)
              {
                  if (yPositioner == null || yPositioner.DeviceName.GetValue() != activeYPosition.DeviceName)
                  {
                      double driverOffset = 0;
                      if (GetDeviceOffset != null)
                      {
                          driverOffset = GetDeviceOffset(activeYPosition.DeviceName);
                      }

                      double offset = (double)this.YOffset.Value - driverOffset;
                      double temp = (double)activeYPosition.Value + offset;
                      activeYPosition.Value = temp;
                      if (SetDeviceOffset != null)
                      {
                          SetDeviceOffset(activeYPosition.DeviceName, (double)this.YOffset.Value);
                      }
                  }
              }

              DeviceQueueManager.PushWaitForAllPeripheralOperations();
          }

          void _RestoreZMotor(double escapedZPosition)
          {
              var processedDevices = new List<String>();

              MagnificationSettingItem zFocuser = _FindDeviceSetting(DeviceUsage.MagnificationObjectiveControlDeviceZPosition);
              if (zFocuser != null)
              {
                  var originalValue = zFocuser.Value.GetValueAsObject();
                  double driverOffset = 0;
                  if (GetDeviceOffset != null)
                  {
                      driverOffset = GetDeviceOffset(zFocuser.DeviceName.GetValue());
                  }

                  double offset = (double)this.ZOffset.Value - driverOffset;
                  var temp = (double)originalValue + offset;
                  zFocuser.Value.Value = temp;
                  zFocuser.AddToQueue();
                  zFocuser.Value.SetValueAsObject(originalValue);
                  processedDevices.Add(zFocuser.DeviceName.GetValue());
                  if (SetDeviceOffset != null)
                  {
                      SetDeviceOffset(zFocuser.DeviceName.GetValue(), (double)this.ZOffset.Value);
                  }
              }

              ClientParameterHolder<double> activeZPosition = AcquisitionManager.Manager.ActiveZPosition;
              ClientParameterHolder<double> traveloffsetZMotor = AcquisitionManager.Manager.TravelOffsetZMotor;
              if (traveloffsetZMotor.IsConnected && !processedDevices.Contains(traveloffsetZMotor.DeviceName))
              {
                  double zEscapeDistance = ZEscapeDistance.GetValue();
                  if (zEscapeDistance != 0)
                  {
                      double zOffset = 0;
                      if (activeZPosition.IsConnected && traveloffsetZMotor.DeviceName == activeZPosition.DeviceName)
                      {
                          double driverOffset = 0;
                          if (GetDeviceOffset != null)
                          {
                              driverOffset = GetDeviceOffset(activeZPosition.DeviceName);
                          }
                          double offset = (double)this.ZOffset.Value - driverOffset;
                          zOffset = offset;
                          if (SetDeviceOffset != null)
                          {
                              SetDeviceOffset(activeZPosition.DeviceName, (double)this.ZOffset.Value);
                          }
                      }

                      double temp = zOffset + escapedZPosition + zEscapeDistance;
                      traveloffsetZMotor.Value = temp;
                      processedDevices.Add(traveloffsetZMotor.DeviceName);
                  }
              }

              if (activeZPosition.IsConnected && !processedDevices.Contains(activeZPosition.DeviceName))
              {
                  double driverOffset = 0;
                  if (GetDeviceOffset != null)
                  {
                      driverOffset = GetDeviceOffset(activeZPosition.DeviceName);
                  }

                  double offset = (double)this.ZOffset.Value - driverOffset;
                  double temp = (double)activeZPosition.Value + offset;
                  activeZPosition.Value = temp;
                  processedDevices.Add(activeZPosition.DeviceName);
                  if (SetDeviceOffset != null)
                  {
                      SetDeviceOffset(activeZPosition.DeviceName, (double)this.ZOffset.Value);
                  }
              }

              if (processedDevices.Count > 0)
              {
                  DeviceQueueManager.PushWaitForAllPeripheralOperations();
              }
          }

          private double _GetDeviceRefractiveIndex()
          {
              MagnificationSettingItem itemToCheck = _FindDeviceSetting(DeviceUsage.MagnificationObjectiveControlDeviceRevolver);

              double refractiveIndex = 0;
              if (itemToCheck != null)
              {
                  var genericPositionName = DeviceSettingItem.GenerateItemName(itemToCheck.DeviceName.GetValue(), "position");                 
                  var positionItem = AvailableItems.FirstOrDefault(item => item.ID == genericPositionName);

                  if (positionItem != null)
                  {
                      refractiveIndex =
                          itemToCheck.GetRefractiveIndexForObjective(
                              Convert.ToInt32(positionItem.Value.Value, CultureInfo.InvariantCulture));
                  }
              }

              return refractiveIndex;
          }

          private double _GetDeviceNumericalAperture()
          {
              MagnificationSettingItem itemToCheck = _FindDeviceSetting(DeviceUsage.MagnificationObjectiveControlDeviceRevolver);

              double numericalAperture = 0;
              if (itemToCheck != null)
              {
                  var genericPositionName = DeviceSettingItem.GenerateItemName(itemToCheck.DeviceName.GetValue(), "position");
                  var positionItem = AvailableItems.FirstOrDefault(item => item.ID == genericPositionName);

                  if (positionItem != null)
                  {
                      numericalAperture = itemToCheck.GetNumericalApertureForObjective(Convert.ToInt32(positionItem.Value.Value, CultureInfo.InvariantCulture));
                  }
              }

              return numericalAperture;
          }

          void _UpdateEffectiveRefractiveIndex(BelleRo.Utilities.Parameters.Facets facets)
          {
              if (facets == Facets.Value)
              {
                  if (this.IsInManualMode.GetValue())
                  {
                      switch (ObjectiveRefractionIndexMediaType.GetValueAsEnum())
                      {
                          case ObjectiveImmersionMediaType.Air:
                              this.EffectiveRefractionIndex.SetValue(_AirRefractionIndex);

                              this.EffectiveRefractionIndex.SetIsVisible(false);
                              this.AirRefractionIndex.SetIsVisible(true);
                              this.WaterRefractionIndex.SetIsVisible(false);
                              this.ManualRefractionIndex.SetIsVisible(false);

                              break;
                          case ObjectiveImmersionMediaType.Water:
                              this.EffectiveRefractionIndex.SetValue(_WaterRefractionIndex);

                              this.EffectiveRefractionIndex.SetIsVisible(false);
                              this.AirRefractionIndex.SetIsVisible(false);
                              this.WaterRefractionIndex.SetIsVisible(true);
                              this.ManualRefractionIndex.SetIsVisible(false);
                              break;
                          case ObjectiveImmersionMediaType.Oil:
                              this.EffectiveRefractionIndex.SetValue(this.ManualRefractionIndex.GetValue());

                              this.EffectiveRefractionIndex.SetIsVisible(false);
                              this.AirRefractionIndex.SetIsVisible(false);
                              this.WaterRefractionIndex.SetIsVisible(false);
                              this.ManualRefractionIndex.SetIsVisible(true);
                              break;
                      }

                      this.ObjectiveRefractionIndexMediaType.SetIsVisible(true);
                  }
                  else
                  {
                      this.EffectiveRefractionIndex.SetValue(_GetDeviceRefractiveIndex());

                      this.EffectiveRefractionIndex.SetIsVisible(true);
                      this.AirRefractionIndex.SetIsVisible(false);
                      this.WaterRefractionIndex.SetIsVisible(false);
                      this.ManualRefractionIndex.SetIsVisible(false);

                      this.ObjectiveRefractionIndexMediaType.SetIsVisible(false);

                  }
              }
          }

          void _UpdateEffectiveNumericalAperture(BelleRo.Utilities.Parameters.Facets facets)
          {
              if (facets == Facets.Value)
              {
                  if (this.IsInManualMode.GetValue())
                  {

                      this.EffectiveNumericalAperture.SetValue(ManualNumericalAperture.GetValue());

                      this.EffectiveNumericalAperture.SetIsVisible(false);
                      this.ManualNumericalAperture.SetIsVisible(true);
                  }
                  else
                  {
                      this.EffectiveNumericalAperture.SetValue(_GetDeviceNumericalAperture());

                      this.EffectiveNumericalAperture.SetIsVisible(true);
                      this.ManualNumericalAperture.SetIsVisible(false);
                  }
              }
          }

          public void CopyValuesFrom(MagnificationSetting sourceSetting)
          {
              IsInManualMode.Value = sourceSetting.IsInManualMode.Value;
              XOffset.Value = sourceSetting.XOffset.Value;
              YOffset.Value = sourceSetting.YOffset.Value;
              ZOffset.Value = sourceSetting.ZOffset.Value;
              ManualNumericalAperture.Value = sourceSetting.ManualNumericalAperture.Value;
              ManualRefractionIndex.Value = sourceSetting.ManualRefractionIndex.Value;
              EffectiveNumericalAperture.Value = sourceSetting.EffectiveNumericalAperture.Value;
              EffectiveRefractionIndex.Value = sourceSetting.EffectiveRefractionIndex.Value;
              ObjectiveRefractionIndexMediaType.Value = sourceSetting.ObjectiveRefractionIndexMediaType.Value;
              CalibrationValue.Value = sourceSetting.CalibrationValue.Value;
              CalibrationUnits.Value = sourceSetting.CalibrationUnits.Value;
              DisplayPromptMessageWhenSelected.Value = sourceSetting.DisplayPromptMessageWhenSelected.Value;
              Magnification.Value = sourceSetting.Magnification.Value;
              ZEscapeDistance.Value = sourceSetting.ZEscapeDistance.Value;
          }
      }
}
