using System;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.LicensingInterface
{
    /// <summary>
    /// Feature licensing service: licence state, feature log-on and log-off, product-key
    /// activation online and offline and the machine fingerprint. Failures are reported through
    /// the error handling.
    /// </summary>
    public interface ILicensingWithErrorHandling : IErrorHandling, IDisposable
    {
        LicenseState GetLicenseState(int feature);

        ILicensingCommands LogOn(int feature);

        /// <summary>
        /// Returns true and clears commands when the feature was logged off.
        /// </summary>
        bool LogOff(ref ILicensingCommands commands);

        void Activate(string productKey);

        void ActivateOffline(string productKey, string activationString);

        string GetFingerprint();

        bool IsLicensingError(IComponentError error);

        bool IsLicensingError(IComponentException errorException);
    }
}
