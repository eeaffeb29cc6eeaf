/*
 * Represents a position setting bound to a named device, and reads optics values for an objective
 * from that device. Create builds the item and links the device; Duplicate goes through Create and
 * then copies the value and SerializeMoves. The two lookup methods look up the device by name on
 * every call.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Hardware;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MagnificationSettingItem : PositionSettingItem
    {
        /// <summary>
        /// Private, so named construction goes through Create, which also links the device; the
        /// item name is built from the device name and "position".
        /// </summary>
        private MagnificationSettingItem(string deviceName)
            : base(DeviceSettingItem.GenerateItemName(deviceName, "position"),
                   deviceName)
        {
        }

        public static MagnificationSettingItem Create(string deviceName)
        {
            var msi = new MagnificationSettingItem(deviceName);
            //To support old logic with DeviceName vs. Reject/Use flag
            msi.LinkDevice(deviceName);
            return msi;
        }

        public MagnificationSettingItem()
        {
        }

        /// <summary>
        /// Built with Create rather than the constructor, so the copy is linked to the same device;
        /// only Value and SerializeMoves are copied.
        /// </summary>
        public override DeviceSettingItem Duplicate()
        {
            var duplicate = MagnificationSettingItem.Create(DeviceName.GetValue());
            duplicate.Value.SetValueAsObject(Value.GetValueAsObject());
            duplicate.SerializeMoves.SetValueAsObject(SerializeMoves.GetValueAsObject());

            return duplicate;
        }

        /// <summary>
        /// Returns 0 when no loaded device or camera has this name or when it is not a
        /// DiscreteDevice, so callers cannot tell that case from a reported 0.
        /// </summary>
        public double GetNumericalApertureForObjective(int objectiveIndex)
        {
            double numericalAperture = 0;
            var device = DeviceSettingItem.LocateLoadedDeviceOrCamera(DeviceName.GetValue()) as DiscreteDevice;
            if (device != null)
            {
                numericalAperture = device.GetObjectiveNumericalAperture(objectiveIndex);
            }

            return numericalAperture;
        }
        
		/// <summary>
		/// Same lookup and 0 fallback as above, but for the refractive index.
		/// </summary>
		public double GetRefractiveIndexForObjective(int objectiveIndex)
        {
            double refractiveIndex = 0;
            var device = DeviceSettingItem.LocateLoadedDeviceOrCamera(DeviceName.GetValue()) as DiscreteDevice;
            if (device != null)
            {
                refractiveIndex = device.GetObjectiveRefractiveIndex(objectiveIndex);
            }

            return refractiveIndex;
        }
    }
}
