/*
 * Integer ids for licensed entitlements; code casts them to int to log in and to match against ids
 * reported by the licensing service, so each value must stay as it is.
 */
namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    /// <summary>
    /// All known entitlement identifications.
    /// </summary>
    public enum EnumSoftMaxProLicensedFeature
    {
        None = 0,
        LegacySmp60 = 1,
        Core7X = 12,
        SmpGxPOnly7X = 13,
        SmpGxPConfigurable = 14,
        LegacyMaintenance = 15,
        SmpExportXml = 21,
        Core = 22,
        SmpGxPOnly = 23,
        GxPMaintenance = 24,
        SmpMaintenance = 25,
        GXPMaintenancePrioritySupport = 26,
    }
}
