using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Super Device Manager Session Class: the calls into the native session.
    /// </summary>
    public unsafe partial class SyledorSuperDeviceManagerSessionClass
    {
        /// <summary>
        /// Releases the native session created by the constructor.
        /// </summary>
        private void Destroy()
        {
            Module1.ReleaseInterface(superDMS);
            superDMS = null;
        }

        /// <summary>Registers this super session with the device manager session of the key.</summary>
        public void RegisterSuperDeviceManagerSession(int dmsKey)
        {
            Module1.SuperDmsRegister(superDMS, dmsKey);
        }

        public void UnregisterSuperDeviceManagerSession(int dmsKey)
        {
            Module1.SuperDmsUnregister(superDMS, dmsKey);
        }

        /// <summary>Loads the master instance list (full path).</summary>
        public void LoadMasterInstanceList(string masterInstanceListPath)
        {
            using (WrappedBSTR path = new WrappedBSTR(masterInstanceListPath))
            {
                Module1.SuperDmsLoadMasterInstanceList(superDMS, path.GetBSTR());
            }
        }
    }
}
