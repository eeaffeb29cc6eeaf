/*
 * Represents a perpetual license with resource status text, no warning and no message.
 */
namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
    using GALRARIX.Licensing.Hasp.Properties;

    internal class PerpetualLicenseType : ILicenseType
    {
        public string Status => Resources.PerpetualLicenseState_Status_Perpetual;
        public bool IsInWarning => false;
        public string WarningMessage => string.Empty;

        public int CompareTo(ILicenseType other)
        {
            if (other == null)
            {
                return 1;
            }

            if (other is PerpetualLicenseType)
            {
                return 0;
            }

            // Any non-null type that is not perpetual compares smaller, so a perpetual license
            // sorts after it; null also compares smaller.
            return 1;
        }
    }
}
