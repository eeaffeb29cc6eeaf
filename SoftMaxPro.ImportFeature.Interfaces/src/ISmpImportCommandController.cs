namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// The application's import command state and per-feature licence check.
    /// </summary>
    public interface ISmpImportCommandController
    {
        bool IsImportCommandEnabled();

        bool IsImportLicensed(int importFeatureId);
    }
}
