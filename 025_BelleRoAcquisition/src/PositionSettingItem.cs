/*
 * Holds a target position for a named device and pushes it onto the device queue. The base item
 * turns the device's "position" parameter into its Value and carries a hidden SerializeMoves flag
 * that goes with each queued move. The per-channel subclass keeps Value and the acquisition
 * client's parameter in step, but only after SubscribeToParameterPropertyChanged(true). From then
 * on, a local Value change that differs from the device queues a move followed by a wait for all
 * peripheral operations. A device-side change is copied into Value, except the first report that
 * matches the position read at subscription.
 */
using System;
using System.Xml.Linq;
using BelleRo.Utilities.Parameters;
using BelleRo.Hardware;

namespace BelleRo.Acquisition
{
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class PositionSettingItem : DeviceSettingItem
   {
      /// <summary>
      /// Identifier under which the SerializeMoves parameter is registered on this item.
      /// </summary>
      private const String _SerializeMovesId = "SerializeMoves";

      #region ctor
      /// <summary>
      /// Gives a fresh GUID id and an empty device name and links no device; Create is the path
      /// that yields a linked item.
      /// </summary>
      public PositionSettingItem() : this(Guid.NewGuid().ToString(), string.Empty)
      {
      }

      protected PositionSettingItem(String id, String deviceName) : base(id, deviceName, "position")
      {
         // Defaults to false, is invisible and can only be changed internally; AddToQueue passes
         // its value with every queued move.
         SerializeMoves = ValueParameter<Boolean>.Create(this, _SerializeMovesId, UserStrings.SerializeMovesDisplayName,
                                                         UserStrings.SerializeMovesDescription,
                                                         Facets.Invisible | Facets.Available | Facets.ModifiableInternally, false);
      }

      public static PositionSettingItem Create(String deviceName)
      {
         // The item name is generated from the device name and "position", so the same device
         // always yields the same name.
         var settingItem = new PositionSettingItem(DeviceSettingItem.GenerateItemName(deviceName, "position"), deviceName);
         // Linking must follow construction, because Value and DeviceParameter only exist once the
         // device's position parameter is linked.
         settingItem.LinkDevice(deviceName, "position");
         return settingItem;
      }
      #endregion ctor

      #region Internal stuff
      protected void LinkDevice(String deviceName)
      {
         LinkDevice(deviceName, "position");
      }

      protected override void LinkValueParameterToDevice(IDeviceParameter parameter, BelleRo.Globals.DeviceUsage usage)
      {
         // Each device parameter bound through LinkDevice becomes this item's value parameter for
         // the given usage.
         CreateValueParameter(parameter, usage);
      }

      internal Object CurrentDeviceValue
      {
         // Reads the device parameter's current value, which can differ from the requested
         // position held in Value.
         get { return DeviceParameter.GetValueAsObject(); }
      }

      internal virtual void AddToQueue()
      {
         // An unavailable item queues nothing.
         if (IsAvailable)
         {
            var device = LocateLoadedDeviceOrCamera(DeviceName.GetValue());
            // Queues a move of the device or camera found by name to the current Value, serialized
            // or not according to SerializeMoves.
            DeviceQueueManager.PushSetPosition(device, Value.GetValueAsObject(), SerializeMoves.GetValue(), null);
         }
      }

      /// <summary>
      /// Allow the derived class to instantiate a copy of itself.
      /// </summary>
      /// <returns></returns>
      public virtual DeviceSettingItem Duplicate()
      {
         // Create links a new item to the same device so it gets its own Value, and only the
         // values are copied over; the result is always a plain PositionSettingItem.
         var copy  = Create(DeviceName.GetValue());
         
         copy.Value.SetValueAsObject(Value.GetValueAsObject());
         copy.SerializeMoves.SetValueAsObject(SerializeMoves.GetValueAsObject());
         
         return copy;
      }
      #endregion Internal stuff

      public ValueParameter<Boolean> SerializeMoves { get; private set; }
   }

   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class ProtocolPerChannelDeviceSetting : PositionSettingItem
   {
      /// <summary>
      /// Upper limit, 10 seconds, for reading the device position when subscribing.
      /// </summary>
      private const Int32 _WaitForDevicesTimeoutInMilliseconds = 10000;
      /// <summary>
      /// Keeps the two handlers from being attached twice or detached when they were never
      /// attached.
      /// </summary>
      private Boolean    _isSubscribed;
      /// <summary>
      /// Device position read at subscription; it suppresses one matching device notification and
      /// is cleared after the first copy into Value.
      /// </summary>
      private Object     _devicePosition;

      #region ctor
      private ProtocolPerChannelDeviceSetting(String id, String deviceName ) : base(id, deviceName)
      {
      }

      public ProtocolPerChannelDeviceSetting()
      {
      }

      #endregion ctor

      /// <summary>
      /// Null while no device parameter is linked; otherwise the client parameter is looked up by
      /// device and parameter name each time it is read.
      /// </summary>
      private AcquisitionClientParameter _ClientParameter
      {
         get
         {
            if (DeviceParameter!=null)
            {return AcquisitionManager.Manager.TryGetDeviceParameter(DeviceName.GetValue(), ParameterName.GetValue());}
            return null;
         }
      }

      private void _ValuePropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "Value")
         {
            // Comparing against the device value stops a loop: when the device handler copies the
            // device value into Value, the two are equal and nothing is queued again.
            if (_ClientParameter != null && !Value.Value.Equals(_ClientParameter.Value))
            {
               AddToQueue();
               // The wait is queued after the move, so later queue entries start only after the
               // peripherals finish.
               DeviceQueueManager.PushWaitForAllPeripheralOperations();
            }
         }
      }

      public static ProtocolPerChannelDeviceSetting Create(String deviceName)
      {
         var settingItem = new ProtocolPerChannelDeviceSetting(DeviceSettingItem.GenerateItemName(deviceName, "position"), deviceName);
         settingItem.LinkDevice(deviceName, "position");
         return settingItem;
      }

      private void _HandleClientParameterPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // A Value that is not modifiable is never overwritten by device updates.
         if (_ClientParameter != null && e.PropertyName == "Value" && Value.GetIsModifiable())
         {
            if (!Value.GetValueAsObject().Equals(_ClientParameter.Value))
            {
               // Example: subscribed with the device at 5, so the stored position is 5; a report
               // of 5 is skipped; a report of 7 sets Value to 7 and clears the stored position, so
               // a later report of 5 is copied too.
               if (_devicePosition == null || !_devicePosition.Equals(_ClientParameter.Value))
               {
                  Value.SetValueAsObject(_ClientParameter.Value);
                  _devicePosition = null;
               }
            }
         }
      }

      public override DeviceSettingItem Duplicate()
      {
         var copy = Create(DeviceName.GetValue());
         if (Value != null)
         {
            // If the copy's Value was not created by linking, a copy of this Value owned by the
            // new item is attached before the value is set.
            if (copy.Value == null)
            {
               copy.Value = Value.CreateCopy(copy);
            }
            copy.Value.SetValueAsObject(Value.GetValueAsObject());
         }
         copy.SerializeMoves.SetValueAsObject(SerializeMoves.GetValueAsObject());
         return copy;
      }

      internal void SubscribeToParameterPropertyChanged(Boolean shouldSubscribe)
      {
         if (_ClientParameter == null)
         {return;}
         if (shouldSubscribe && !_isSubscribed)
         {
            // The device position is read before the handlers are attached, so the first
            // notification can be compared against it.
            _devicePosition = _ClientParameter.SynchronousGetValue(_WaitForDevicesTimeoutInMilliseconds);
            _isSubscribed = true;
            _ClientParameter.PropertyChanged += _HandleClientParameterPropertyChanged;
            Value.PropertyChanged += _ValuePropertyChanged;
         }
         // Detaches both handlers so neither the device nor local edits drive the other any
         // longer.
         if (!shouldSubscribe && _isSubscribed)
         {
            _ClientParameter.PropertyChanged -= _HandleClientParameterPropertyChanged;
            Value.PropertyChanged -= _ValuePropertyChanged;
            _isSubscribed = false;
         }
      }

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design"
       , "CA1031:DoNotCatchGeneralExceptionTypes"
       , Justification = " we want catch them all.")]
      public override void FromXml(XElement xmlElement)
      {
         // Only an ArgumentException from loading is reported and swallowed; other exception types
         // reach the caller.
         try
         {
            base.FromXml(xmlElement);
         }
         catch (ArgumentException exception)
         {
            BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(exception);
         }
      }
   }
}
