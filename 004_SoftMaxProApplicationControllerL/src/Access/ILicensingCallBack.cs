namespace SoftMaxPro.ApplicationController.Licensing.Access
{
    using System.Collections.Generic;
    using GALRARIX.Licensing;
    using SoftMaxPro.ViewController.ViewModel.Licensing;

    /// <summary>
    /// Callback for Smp licensing
    /// </summary>
    public interface ILicensingCallBack
    {
        /// <summary>
        /// Configurable license decision callback
        /// </summary>
        /// <param name="choices">The choices.</param>
        /// <returns></returns>
        string ConfigurableLicenseDecision(IEnumerable<string> choices);

        /// <summary>
        /// Executes when the gxp plugin is not loaded into core
        /// </summary>
        void GxPPluginNotLoaded();

        /// <summary>
        /// To call when all gxp sessions have been loggedoff
        /// </summary>
        void CoreSessionLoggedOff();

        /// <summary>
        /// To call when core feature is missing
        /// </summary>
        void OnCoreFeatureMissing(ILicensing licensing, ILicenseLogProvider licenseLog,
            IEnumerable<SmpLicensingMetadata> metadata);

        /// <summary>
        /// Called when a licensing system error is encountered
        /// </summary>
        void OnLicensingSystemError();

        /// <summary>
        /// Called when the application closes
        /// </summary>
        void ExitApplication();

        /// <summary>
        /// Called when license warning is detected
        /// </summary>
        void LicenseWarningDetected(ILicensing licensing, ILicenseLogProvider licenseLog,
            IEnumerable<SmpLicensingMetadata> metadata);
    }
}
