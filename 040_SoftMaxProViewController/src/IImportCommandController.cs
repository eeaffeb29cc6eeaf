namespace SoftMaxPro.ViewController
{
  using SoftMaxPro.AuditTrail;

  /// <summary>
  /// Controller that manages known commands for an plate
  /// </summary>
  public interface IImportCommandController
  {
    /// <summary>
    /// Gets a
    /// value indicating if import button should be active or not.
    /// </summary>
    bool IsImportCommandEnabled { get; }

    /// <summary>
    /// Gets a
    /// flag indicating if the user has access to the "ManageReader:CreateData" privilege
    /// </summary>
    bool UserHasPermissionToReadEmptyPlateOrCuvette { get; }

    /// <summary>
    /// Gets a
    /// flag indicating if the user has access to the "ModifyReadings:OverwriteData" privilege
    /// </summary>
    bool HasUserPermissionToOverwritePlateCuvetteData { get; }

    /// <summary>
    /// Gets the audit object identifier of selected section to import to
    /// </summary>
    /// <returns>IAuditObjectIdentifier</returns>
    IAuditObjectIdentifier GetAuditObjectIdentifier();

    /// <summary>
    /// True if the import feature with the given id is licensed.
    /// </summary>
    bool IsImportLicensed(int importFeatureId);

  }
}
