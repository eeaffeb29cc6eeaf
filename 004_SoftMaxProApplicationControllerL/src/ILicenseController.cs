namespace SoftMaxPro.ApplicationController.Licensing
{
    using System.Collections.Generic;
    using GALRARIX.Licensing;
    using SoftMaxPro.ViewController;
    using SoftMaxPro.ViewController.ViewModel.Licensing;

    /// <summary>
    /// Licensing controller interface - user interface for the licensing controller
    /// </summary>
    public interface ILicenseController : IDocumentLicense
    {
        /// <summary>
        /// Gets the licensing service.
        /// </summary>
        /// <returns></returns>
        ILicensing GetLicensingService();

        /// <summary>
        /// Performs validation.
        /// </summary>
        /// <param name="skipCheckForWarning">if set to <c>true</c> [skip check for warning].</param>
        void ValidateLicenses(bool skipCheckForWarning = false);

        /// <summary>
        /// Property to access Licensing log provider
        /// </summary>
        ILicenseLogProvider LicenseLog { get; }

        /// <summary>
        /// Initialize the license controller
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <returns></returns>
        IEnumerable<SmpLicensingMetadata> GetMetadata();

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        void Disconnect();
    }
}
