/*
 * Represents an entitlement not found on the server. It is always in warning and takes its status
 * and message text from resources.
 */
namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
    using GALRARIX.Licensing.Hasp.Properties;

    internal class EntitlementNotFoundType : ILicenseType
    {
        public string Status => Resources.EntitlementNotFoundState_Status_NotFoundOnServer;
        public bool IsInWarning => true;
        public string WarningMessage => Resources.EntitlementNotFoundState_WarningMessage;

        public int CompareTo(ILicenseType other)
        {
            if (other == null)
            {
                return 1;
            }

            if (other is EntitlementNotFoundType)
            {
                return 0;
            }

            // Ranks before every other non-null type, after null, and equal only to another
            // not-found type.
            return -1;
        }
    }
}
