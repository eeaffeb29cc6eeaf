using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Gets a device parameter from a peripheral device.
    /// </summary>
    public class PeripheralDeviceEnumParameter : PeripheralDeviceParameter<int>, IEnumParameter
    {
        // A stored value of enumerated names.
        private readonly List<string> _enumValues = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheralDeviceEnumParameter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="description">The description.</param>
        /// <param name="pollingMode">The polling Mode</param>
        /// <param name="enumValues">The enums values.</param>
        /// <param name="deviceSetValue">The device set value.</param>
        /// <param name="deviceGetValue">The device get value.</param>
        public PeripheralDeviceEnumParameter(
            string name,
            string displayName,
            string description,
            DeviceParameterPollingMode pollingMode,
            ICollection<string> enumValues,
            Action<DeviceParameterId, int> deviceSetValue,
            Func<DeviceParameterId, int> deviceGetValue)
            : base(name, displayName, description, deviceSetValue, deviceGetValue, 0, pollingMode)
        {
            // Save this list of enum values for this enumeration parameter.
            SetEnumNames(enumValues);
        }

        /// <summary>
        /// Gets the number of enumerated values.
        /// </summary>
        public int Count
        {
            // This count bounds the valid range for Index: 0 through Count - 1.
            get { return _enumValues.Count; }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        public string this[int position]
        {
            get { return _enumValues[position]; }
        }

        /// <summary>
        /// Gets the name of the index of the enumerated list from the name value.
        /// </summary>
        /// <param name="lookupName">The lookup name.</param>
        public int this[string lookupName]
        {
            // Returns -1 when the name is not in the list. A null lookupName matches a null entry.
            get { return _enumValues.FindIndex(str => lookupName == str); }
        }

        /// <summary>
        /// Gets the value of the enumerations based upon the Enum Names.  I.e. pass in the value of the enumerated type.
        /// </summary>
        public IList<string> EnumNames
        {
            get
            {
                // A fresh copy each call, so callers cannot change the internal list through it.
                return new List<string>(_enumValues);
            }
        }

        /// <summary>
        /// Gets the value of the enumerations based upon DISPLAY Names. i.e. pass in the value of the enumerated type.
        /// </summary>
        public IList<string> EnumDisplayNames
        {
            get
            {
                // For now display names are the same as enum names.
                return EnumNames;
            }
        }

        /// <summary>
        /// Gets or sets the index of this enum.  You can also use GetValue or SetValue which behave the same way.
        /// </summary>
        public int Index
        {
            get
            {
                return GetValue();
            }

            set
            {
                // Out-of-range indexes are silently ignored, unlike SetValue(string), which
                // throws.
                if (value >= 0 && value < Count)
                {
                    SetValue(value);
                }
            }
        }

        /// <summary>
        /// Gets the value as a string as defined in the enumerations.
        /// </summary>
        /// <returns>The enumerated name.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetValueAsString()
        {
            // Throws ArgumentOutOfRangeException if the device reports an index outside 0 to Count
            // - 1.
            return _enumValues[GetValue()];
        }

        /// <summary>
        /// Sets the value based on the string.
        /// </summary>
        /// <param name="value">The string that is one of the choices for this value.</param>
        public void SetValue(string value)
        {
            int index = _enumValues.IndexOf(value);

            // The name must match exactly, including case, because IndexOf uses the default string
            // equality.
            if (index == -1)
            {
                throw new ArgumentOutOfRangeException("value", "The supplied string is not part of this enumeration.");
            }

            // Goes through the integer SetValue, so the device write, link and activation steps
            // all apply.
            SetValue(index);
        }

        /// <summary>
        /// Sets the enum names.
        /// </summary>
        /// <param name="enumValues">The enum values.</param>
        public void SetEnumNames(ICollection<string> enumValues)
        {
            if (enumValues == null)
            {
                // Both checks run before Clear, so an invalid argument leaves the existing names
                // untouched.
                throw new ArgumentNullException("enumValues", "The enumValues must have at least one element");
            }
            else if (enumValues.Count == 0)
            {
                throw new ArgumentException("The enumValues must have at least one element", "enumValues");
            }

            // Replaces the whole list. An index already on the device is not checked against the
            // new names.
            _enumValues.Clear();

            foreach (string enumValue in enumValues)
            {
                _enumValues.Add(enumValue);
            }
        }
    }
}
