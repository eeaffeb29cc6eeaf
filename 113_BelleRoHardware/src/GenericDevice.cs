/*
 * Generic-category peripheral whose only specifics are its wrapper, taken from the component
 * through ToGeneric, and an empty parameter suite.
 */
using System.Threading;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
    internal class GenericDevice : PeripheralDeviceBase
    {
        private SyledorCmpGenericClass _wrapper = null;

        public GenericDevice(SynchronizationContext context, DmsSession dmsSession, string name, int componentID)
            : base(context, dmsSession, name, componentID, DeviceCategory.Generic) { }

        protected override ICmpClassInterface Wrapper
        {
            get { return _wrapper; }
        }

        protected override void SetWrapper(SyledorComponentClass device)
        {
            // A null component leaves the wrapper null, so Wrapper then returns null.
            _wrapper = device?.ToGeneric();
        }

        protected override void CreateParameters()
        {
            // The suite holds no parameters, only the device name and unique ID.
            Parameters = new DeviceParameterSuite(Name, UniqueID, new IDeviceParameter[0]);
        }
    }
}
