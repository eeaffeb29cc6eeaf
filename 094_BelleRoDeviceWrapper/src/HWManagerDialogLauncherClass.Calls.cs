using System;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// HW Manager Dialog Launcher Class: the calls into the native launcher.
    /// </summary>
    public unsafe partial class HWManagerDialogLauncherClass
    {
        /// <summary>
        /// Releases the native launcher created by the constructor.
        /// </summary>
        private void Destroy()
        {
            Module1.ReleaseInterface(dlgLauncher);
            dlgLauncher = null;
        }

        /// <summary>
        /// Hands the device callback to the launcher, so the drivers it loads call back into this
        /// module.
        /// </summary>
        internal void SetApplicationCallback(DeviceCallback* callback)
        {
            Module1.HwDialogSetApplicationCallback(dlgLauncher, callback);
        }

        /// <summary>Shows the hardware install dialog for the configurations.</summary>
        public void StartInstallDialog(HWManagerConfigurationsClass configurations)
        {
            Module1.HwDialogStartInstall(dlgLauncher, configurations.Interface, Module1.GetActiveWindow());
        }

        /// <summary>Shows the user settings dialog for the configurations.</summary>
        public void StartUserSettingsDialog(HWManagerConfigurationsClass configurations)
        {
            Module1.HwDialogStartUserSettings(dlgLauncher, configurations.Interface, Module1.GetActiveWindow());
        }
    }
}
