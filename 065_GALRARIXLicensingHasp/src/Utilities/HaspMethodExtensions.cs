namespace GALRARIX.Licensing.Hasp.Utilities
{
    using Aladdin.HASP;
    using GALRARIX.Licensing.Hasp.Properties;

    /// <summary>
    /// Convenience extension methods for HaspStatus
    /// </summary>
    internal static class HaspMethodExtensions
    {
        /// <summary>
        /// Validates the return status of execution of a Hasp method.
        /// </summary>
        /// <param name="status">Status of the Hasp method</param>
        /// <param name="whileDoingSomethingMessage">Message to display if non-OK status is returned.</param>
        public static void Validate( this HaspStatus status, string whileDoingSomethingMessage = null)
        {
            // Any non-OK status always throws; these four get a resource message, all others use
            // the caller's message, which may be null.
            switch (status)
            {
                // This is entered when the key has not been activated yet.  This is an exceptional case
                case HaspStatus.FeatureNotFound:
                    throw new HaspLicensingException(status, Resources.HaspLicensing_LogonInternal_ErrorEntitlementHasNotBeenActivatedYet);
                // This is entered when the key has been activated and expired.
                case HaspStatus.FeatureExpired:
                    throw new HaspLicensingException(status, Resources.HaspLicensing_LogonInternal_ErrorExpiredEntitlement);
                case HaspStatus.HaspNotFound:
                    throw new HaspLicensingException(status, Resources.HaspLicensing_LogonInternal_ErrorFailedToCommunicateWithLicensingManager);
                case HaspStatus.TerminalServiceDetected:
                    throw new HaspLicensingException(status, Resources.HaspLicensing_LogonInternal_ErrorDetectedRemoteConnectionProtectionOn);
                default:
                    if (HaspStatus.StatusOk != status)
                    {
                        throw new HaspLicensingException(status, whileDoingSomethingMessage);
                    }

                    break;
            }
        }
    }
}
