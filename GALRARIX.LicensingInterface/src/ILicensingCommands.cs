namespace GALRARIX.LicensingInterface
{
    /// <summary>
    /// Commands on one logged-on feature.
    /// </summary>
    public interface ILicensingCommands
    {
        bool IsLoggedIn();

        /// <summary>
        /// True when the feature's licence is not locked to a key.
        /// </summary>
        bool IsDemo();

        /// <summary>
        /// Days left on the feature's licence.
        /// </summary>
        long LicenseExpirationDays();

        string GetProductKey();

        void UpdateProductKey(string productKey);
    }
}
