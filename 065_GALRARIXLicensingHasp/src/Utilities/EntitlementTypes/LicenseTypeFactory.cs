/*
 * Turns a Hasp feature's license element into a license type object, chosen by the text of its
 * license_type child: trial gets a time-based type given the warning threshold in days, perpetual
 * gets a fixed type, and any other value gets an unknown type holding that value.
 */
namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
    using System.Xml.Linq;

    internal class LicenseTypeFactory
    {
        #region Setup/Teardown

        public LicenseTypeFactory(double timeBasedLicenseDaysBeforeWarning)
        {
            TimeBasedLicenseTypeDaysWarning = timeBasedLicenseDaysBeforeWarning;
        }

        #endregion

        #region Properties

        public double TimeBasedLicenseTypeDaysWarning { get; private set; }

        #endregion

        #region Instance Methods

        public ILicenseType GetLicenseState(XElement element)
        {
            const string PerpetualLicenseType = "perpetual";
            const string TrialLicenseType = "trial";

            // A missing license_type child casts to null, which falls through to the default case.
            string licenseType = (string)element.Element("license_type");

            switch (licenseType)
            {
                case TrialLicenseType:
                    // time_start and total_time are passed as raw strings, so absent children
                    // arrive as null.
                    return new TimeBasedLicenseType((string)element.Element("time_start"), (string)element.Element("total_time"), TimeBasedLicenseTypeDaysWarning);
                case PerpetualLicenseType:
                    return new PerpetualLicenseType();
                default:
                    return new UnknownType(licenseType);
            }
        }
        #endregion
    }
}
