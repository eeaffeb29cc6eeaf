using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Hardware;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// Defines an encapsulation of an Illuminator device with its settings inside the dialog.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class IlluminationSettingItem : PositionSettingItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IlluminationSettingItem"/> class.
        /// </summary>
        /// <param name="deviceName">The name of the device which this parameter suite will work with.</param>
        private IlluminationSettingItem(string deviceName)
            : base(GenerateItemName(deviceName, "position"), deviceName)
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="IlluminationSettingItem"/> class.
        /// </summary>
        /// <param name="deviceName">The name of the device which this parameter suite will work with.</param>
        /// <returns>An <see cref="IlluminationSettingItem"/> object.</returns>
        public static IlluminationSettingItem Create(string deviceName)
        {
            // The private constructor only names the item, and LinkDevice then binds it to the
            // device, so Create is the one path that gives a usable, linked item.
            IlluminationSettingItem deviceSettingItem = new IlluminationSettingItem(deviceName);
            deviceSettingItem.LinkDevice(deviceName);
            return deviceSettingItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IlluminationSettingItem"/> class.
        /// </summary>
        /// <remarks>Used by the TypeProxy to create instances.</remarks>
        /// <seealso cref="Create"/>
        /// <seealso cref="TypeProxy"/>
        public IlluminationSettingItem()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Overriding this to duplicate the SerializeMoves check box state property along with the Value state.
        /// </summary>
        /// <returns>Duplicated DeviceSettingItem</returns>
        public override DeviceSettingItem Duplicate()
        {
            // Create relinks the copy to the same device, and only the shutter value and
            // SerializeMoves are copied over, so other state on the source is not carried into the
            // copy.
            IlluminationSettingItem illuminationSettingItem = Create(DeviceName.GetValue());
            illuminationSettingItem.Value.SetValueAsObject(Value.GetValueAsObject());
            illuminationSettingItem.SerializeMoves.SetValueAsObject(SerializeMoves.GetValueAsObject());
            return illuminationSettingItem;
        }

        protected override void CreateValueParameter(IDeviceParameter parameter, DeviceUsage usage)
        {
            // Shutter positions get an enum parameter so the value reads as a ShutterState, and
            // every other usage keeps the base value parameter.
            if(usage == DeviceUsage.Shutter)
            {
                Value = FixedEnumParameter<ShutterState>.Create(this,
                                                                parameter.Name,
                                                                parameter.DisplayName,
                                                                parameter.Description,
                                                                Facets.Value | Facets.Visible,
                                                                (int)parameter.GetValueAsObject());
            }
            else
            {
                base.CreateValueParameter(parameter, usage);
            }
        }

        /// <summary>
        /// For shutters the enum value is turned into an in or out move, and other usages are
        /// queued by the base class.
        /// </summary>
        internal override void AddToQueue()
        {
            if(Usage.GetValueAsEnum() == DeviceUsage.Shutter)
            {
                IDevice device = LocateLoadedDeviceOrCamera(DeviceName.GetValue());
                switch((ShutterState)Value.Value)
                {
                    // Active is not a fixed position, so queuing it is treated as a caller error
                    // and throws instead of being skipped.
                    case ShutterState.Active:
                        throw new NotSupportedException("Active Shutters should not be added to Queue");
                    case ShutterState.Open:
                        DeviceQueueManager.PushSetPosition(device, Z1PositionValue.InPosition, SerializeMoves.GetValue());
                        break;
                    case ShutterState.Close:
                        DeviceQueueManager.PushSetPosition(device, Z1PositionValue.OutPosition, SerializeMoves.GetValue());
                        break;
                    // Any other value pushes nothing and does not throw.
                    default:
                        break;
                }
            }
            else
            {
                base.AddToQueue();
            }
        }
        #endregion Methods
    }
}
