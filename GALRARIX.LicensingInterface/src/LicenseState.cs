namespace GALRARIX.LicensingInterface
{
    /// <summary>
    /// Licence state of one feature.
    /// </summary>
    public enum LicenseState
    {
        Unknown,
        NoLicense,
        AcquiredLicense,
        Expired,
        Error
    }
}
