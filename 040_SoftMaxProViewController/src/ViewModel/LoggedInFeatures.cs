namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Licence feature ids passed to IDocumentLicense.IsFeatureLoggedIn; the value is the
    /// application controller's EnumSoftMaxProLicensedFeature.SmpExportXml ("Export Signed XML").
    /// </summary>
    public static class LoggedInFeatures
    {
        public const int ElectronicSignatures = 21;
    }
}
