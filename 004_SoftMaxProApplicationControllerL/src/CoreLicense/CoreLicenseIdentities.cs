namespace SoftMaxPro.ApplicationController.Licensing.CoreLicense
{
    using GALRARIX.Licensing;
    using SoftMaxPro.ViewController.ViewModel.Licensing;

    /// <summary>
    /// Standard Licensing entitlement identities
    /// </summary>
    internal static class CoreLicenseIdentities
    {
        /// <summary>
        /// All entitlement id's that qualify for standard smp core license features
        /// </summary>
        public static readonly EntitlementIdentification[] SmpCoreEntitlements =
        {
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.LegacySmp60,
                "SoftMax Pro 6.0"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.LegacyMaintenance,
                "SoftMax Pro 7.x Maintenance"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.GxPMaintenance,
                "SoftMax Pro 7.1.2 GxP - Care Essential"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport,
                "SoftMax Pro 7.1.2 GxP - Care Preferred"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.SmpGxPOnly,
                "SoftMax Pro 7.1.2 GxP"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.SmpGxPOnly7X,
                "SoftMax Pro 7.0-7.1.1 GxP"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.SmpGxPConfigurable,
                "SoftMax Pro 7.x GxP - Configurable"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.Core7X,
                "SoftMax Pro 7.x"),
            new EntitlementIdentification(
                (int) EnumSoftMaxProLicensedFeature.SmpExportXml,
                "SoftMax Pro Export Signed XML")
        };

        /// <summary>
        /// Standard Licensing entitlement identity metadata
        /// </summary>
        public static readonly SmpLicensingMetadata[] CoreLicenseMetadata =
        {
            new SmpLicensingMetadata(
                "SoftMax Pro 7.1.2 Standard",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/SMPAppImage.png",
                new[] {(int) EnumSoftMaxProLicensedFeature.Core}) {IsVisible = false},
            new SmpLicensingMetadata(
                "SoftMax Pro 7.x Standard",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/SMPAppImage.png",
                new[] {(int) EnumSoftMaxProLicensedFeature.Core7X}),
            new SmpLicensingMetadata(
                "SoftMax Pro 7.1.2 GxP",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/ViewStatements.png",
                new[]
                {
                    (int) EnumSoftMaxProLicensedFeature.SmpGxPOnly,
                    (int) EnumSoftMaxProLicensedFeature.SmpGxPConfigurable
                }),
            new SmpLicensingMetadata(
                "SoftMax Pro <= 7.1.1 GxP",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/ViewStatements.png",
                new[] {(int) EnumSoftMaxProLicensedFeature.SmpGxPOnly7X}) {IsVisible = false},
            new SmpLicensingMetadata(
                "SoftMax Pro 7.x GxP Care",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/SMPMaintenance.png",
                new[]
                {
                    (int) EnumSoftMaxProLicensedFeature.GxPMaintenance,
                    (int) EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport
                }),
            new SmpLicensingMetadata(
                "Legacy SoftMax Pro",
                "",
                new[]
                {
                    (int) EnumSoftMaxProLicensedFeature.LegacySmp60,
                    (int) EnumSoftMaxProLicensedFeature.LegacyMaintenance
                }) {IsVisible = false}
        };

        /// <summary>
        /// Additional Licensing entitlement identity metadata
        /// </summary>
        public static readonly SmpLicensingMetadata[] AdditionalLicenseMetadata =
        {
            new SmpLicensingMetadata(
                "SoftMax Pro Export Signed XML",
                "pack://application:,,,/SoftMaxPro.ApplicationController;component/Resources/signedIcon.png",
                new[] {(int) EnumSoftMaxProLicensedFeature.SmpExportXml})
        };
    }
}
