namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Licence feature ids passed to IDocumentLicense.IsFeatureLoggedIn; the value is the
    /// application controller's EnumSoftMaxProLicensedFeature.SmpExportXml ("Export Signed XML").
    /// </summary>
    public static class Features
    {
        public const int ElectronicRecord = LoggedInFeatures.ElectronicSignatures;
    }
}
