/*
 * Keeps an unrecognised license type string as its status, is always in warning, and shows a
 * warning message from resources.
 */
namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
    using GALRARIX.Licensing.Hasp.Properties;

    internal class UnknownType : ILicenseType
    {
        public UnknownType(string type)
        {
            Status = type;
        }

        public string Status { get; private set; }
        public bool IsInWarning => true;
        public string WarningMessage => Resources.UnknownState_WarningMessage;

        public int CompareTo(ILicenseType other)
        {
            // we're unknown, so we go last, unless we are compared with another unknown
            if (other is UnknownType)
            {
                return 0;
            }

            if (other is PerpetualLicenseType)
            {
                return -1;
            }

            if (other is TimeBasedLicenseType)
            {
                return -1;
            }

            // Null and every other type, such as not-found or null types, compare smaller than
            // unknown. Only perpetual and time-based types compare larger.
            return 1;
        }
    }
}
