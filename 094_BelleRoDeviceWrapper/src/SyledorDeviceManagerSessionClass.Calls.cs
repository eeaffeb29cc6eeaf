using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Device Manager Session Class: the calls into the native session.
    /// </summary>
    public unsafe partial class SyledorDeviceManagerSessionClass
    {
        /// <summary>
        /// Releases the native session created by the constructor.
        /// </summary>
        private void Destroy()
        {
            Module1.ReleaseInterface(session);
            session = null;
        }

        /// <summary>
        /// Hands the device callback to the session, so its drivers call back into this module.
        /// </summary>
        internal void SetApplicationCallback(DeviceCallback* callback)
        {
            Module1.DmsSetApplicationCallback(session, callback);
        }

        /// <summary>Gets the key of this session, used to lock and initialize components.</summary>
        public int GetDmsID()
        {
            return Module1.DmsGetID(session);
        }

        /// <summary>Loads a hardware profile (full path).</summary>
        public void LoadHardwareProfile(string hardwareProfilePath)
        {
            using (WrappedBSTR path = new WrappedBSTR(hardwareProfilePath))
            {
                Module1.DmsLoadHardwareProfile(session, path.GetBSTR());
            }
        }

        public void ServicePositionUpdateTimers()
        {
            Module1.DmsServicePositionUpdateTimers(session);
        }

        public void ResolveDeferredComponentPositions()
        {
            Module1.DmsResolveDeferredComponentPositions(session);
        }

        public void DmsShutdown()
        {
            Module1.DmsShutdown(session);
        }

        public int GetNumberOfAvailableComponents()
        {
            return Module1.DmsGetNumberOfAvailableComponents(session);
        }

        /// <summary>Gets the ID of the available component at an index.</summary>
        public int MapIndexToAvailableComponent(int index)
        {
            return Module1.DmsMapIndexToAvailableComponent(session, index);
        }

        /// <summary>
        /// Gets the component with an ID, or null when there is none; the caller disposes it.
        /// </summary>
        public SyledorComponentClass RequestComponentInterfaceByID(int componentId)
        {
            IUIC_Component* component = Module1.DmsRequestComponentInterfaceByID(session, componentId);
            return null == component ? null : new SyledorComponentClass(component);
        }
    }
}
