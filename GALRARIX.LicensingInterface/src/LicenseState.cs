namespace GALRARIX.LicensingInterface
{
    /// <summary>
    /// Licence state of one feature. Ok is the same state as AcquiredLicense.
    /// </summary>
    public enum LicenseState
    {
        Unknown,
        NoLicense,
        AcquiredLicense,
        Expired,
        Error,
        Ok = AcquiredLicense
    }
}
