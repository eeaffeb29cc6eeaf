/*
 * A placeholder license type with empty texts and no warning.
 */
namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
    internal class NullLicenseType : ILicenseType
    {
        public string Status => string.Empty;
        public bool IsInWarning => false;
        public string WarningMessage => string.Empty;

        public int CompareTo(ILicenseType other)
        {
            if (other == null)
            {
                return 1;
            }

            if (other is NullLicenseType)
            {
                return 0;
            }

            // Ranks after null, equal to another null type, and before every other type.
            return -1;
        }
    }
}
