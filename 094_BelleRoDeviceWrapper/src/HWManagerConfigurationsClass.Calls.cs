using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// HW Manager configurations class: the calls into the native object.
    /// </summary>
    public unsafe partial class HWManagerConfigurationsClass
    {
        /// <summary>
        /// Releases the native object created by the constructor.
        /// </summary>
        private void Destroy()
        {
            Module1.ReleaseInterface(config);
            config = null;
        }

        /// <summary>Sets the location (full path) of the master instance list.</summary>
        public void SetMasterListConfigurationLocation(string location)
        {
            using (WrappedBSTR text = new WrappedBSTR(location))
            {
                Module1.HwConfigSetMasterListLocation(config, text.GetBSTR());
            }
        }

        /// <summary>Sets the name of the hardware profile in a slot.</summary>
        public void SetHardwareProfileName(int index, string name)
        {
            using (WrappedBSTR text = new WrappedBSTR(name))
            {
                Module1.HwConfigSetProfileName(config, index, text.GetBSTR());
            }
        }

        /// <summary>Sets the location (full path) of the hardware profile in a slot.</summary>
        public void SetHardwareProfileConfigurationLocation(int index, string location)
        {
            using (WrappedBSTR text = new WrappedBSTR(location))
            {
                Module1.HwConfigSetProfileLocation(config, index, text.GetBSTR());
            }
        }
    }
}
