/*
 * Licensing commands bound to one feature ID, which LicensingHasp looks up by that ID and logs
 * out.
 */
using GALRARIX.LicensingInterface;
using GALRARIX.LicensingHASP.ErrorHandling;

namespace GALRARIX.LicensingHASP
{
    internal interface IFeatureLicensingCommands : ILicensingCommands
    {
        int FeatureID { get; }
        IResult Logout();
    }
}
