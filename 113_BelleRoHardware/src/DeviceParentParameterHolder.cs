using System;
using BelleRo.DeviceWrapper;

// ReSharper disable CheckNamespace
namespace BelleRo.Hardware
    // ReSharper restore CheckNamespace
{
    /// <summary>
    /// Wrapper for the specified parent device parameter instance
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceParentParameterHolder
    {
        private readonly SyledorComponentClass _syledorComponent;
        private readonly bool _isReadOnly;

        /// <summary>
        /// Gets the peripheral device parameter instance
        /// </summary>
        public IDeviceParameter DeviceParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceParentParameterHolder"/> class.
        /// </summary>
        /// <param name="component">The parent component object</param>
        /// <param name="id">The device id for the parameter</param>
        /// <param name="type">The parameter type</param>
        /// <param name="name">The name for the parameter</param>
        /// <param name="isReadOnly"> </param>
        private DeviceParentParameterHolder(SyledorComponentClass component, DeviceParameterId id, Type type, string name, bool isReadOnly)
        {
            _syledorComponent = component;
            _isReadOnly = isReadOnly;

            // Only IntPtr and bool are supported, and every other type throws. Neither parameter
            // is polled, because both use polling mode None.
            if (type == typeof(IntPtr))
            {
                DeviceParameter = new PeripheralDeviceParameter<DeviceIntPtr>(name, name, name, _SetIntPtrValue, _GetIntPtrValue, id, Globals.DeviceParameterPollingMode.NeverPoll);
            }
            else if (type == typeof(bool))
            {
                DeviceParameter = new PeripheralDeviceParameter<bool>(name, name, name, _SetParentBooleanValue, _GetParentBooleanValue, id, Globals.DeviceParameterPollingMode.NeverPoll);
            }
            else
            {
                throw new NotImplementedException("The only parent parameter type supported at this time is IntPtr.");
            }
        }

        /// <summary>
        /// Sets a parent Intptr value
        /// </summary>
        /// <param name="id">parameter id</param>
        /// <param name="value">IntPtr value</param>
        private void _SetIntPtrValue(DeviceParameterId id, DeviceIntPtr value)
        {
            // A read-only holder ignores writes without raising an error. A write to a parent
            // parameter that is not available is also dropped.
            if (!_isReadOnly && _syledorComponent.IsParentParameterAvailable(id))
            {
                _syledorComponent.SetParentIntPtrParameter(id, value.Pointer);
            }
        }

        /// <summary>
        /// Gets a parent intptr value
        /// </summary>
        /// <param name="id"> parameter id </param>
        /// <returns>intptr value</returns>
        private DeviceIntPtr _GetIntPtrValue(DeviceParameterId id)
        {
            if (_syledorComponent.IsParentParameterAvailable(id))
            {
                return new DeviceIntPtr 
                { 
                    Pointer = _syledorComponent.GetParentIntPtrParameter(id) 
                };
            }

            // If the parent parameter is not available, a default DeviceIntPtr is returned instead
            // of an error.
            return new DeviceIntPtr();
        }

        /// <summary>
        /// Sets the parent boolean value
        /// </summary>
        /// <param name="id">parameter id</param>
        /// <param name="value">parameter value</param>
        private void _SetParentBooleanValue(DeviceParameterId id, bool value)
        {
            if (!_isReadOnly && _syledorComponent.IsParentParameterAvailable(id))
            {
                _syledorComponent.SetParentBooleanParameter(id, value);
            }
        }

        /// <summary>
        /// Gets the parent boolean parameter
        /// </summary>
        /// <param name="id">The parameter id</param>
        /// <returns>parameter value</returns>
        private bool _GetParentBooleanValue(DeviceParameterId id)
        {
            // Evaluation short-circuits, so a parameter that is not available reads as false
            // without querying the parent.
            return _syledorComponent.IsParentParameterAvailable(id) && _syledorComponent.GetParentBooleanParameter(id);
        }

        /// <summary>
        /// Create a new member of DeviceParentParameterHolder (if the specified parent parameter exists).
        /// </summary>
        /// <param name="syledorComponent">The syledor component</param>
        /// <param name="id">The device id for the parameter</param>
        /// <param name="parameterType">The parameter type</param>
        /// <param name="name">The name for the parameter</param>
        /// <param name="isReadOnly"> </param>
        /// <returns>The parent parameter wrapper, or null if the parent parameter is not available</returns>
        public static DeviceParentParameterHolder Create(SyledorComponentClass syledorComponent, DeviceParameterId id, Type parameterType, string name, bool isReadOnly)
        {
            // Availability is checked once here, and the setter and getters check it again on
            // every access because it can change.
            if (!syledorComponent.IsParentParameterAvailable(id))
            {
                return null;
            }

            return new DeviceParentParameterHolder(syledorComponent, id, parameterType, name, isReadOnly);
        }
    }
}
