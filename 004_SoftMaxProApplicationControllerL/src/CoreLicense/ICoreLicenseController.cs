namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    /// <summary>
    /// Core License controller
    /// </summary>
    internal interface ICoreLicenseController
    {
        /// <summary>
        /// Logs the in.
        /// </summary>
        void LogIntoCore();

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the core license key.
        /// </summary>
        /// <returns></returns>
        string GetCoreLicenseKey();

        /// <summary>
        /// Determines whether this instance is loged in.
        /// </summary>
        /// <returns></returns>
        bool IsLogedIn();
    }
}
